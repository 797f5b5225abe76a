using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  public enum ViewerType
  {
    /// <summary>
    /// GDViewer (KODAK ANNO AXVW.ocx) dll
    /// </summary>
    [XmlEnum("0")]
    GdViewer = 0,
    /// <summary>
    /// Internet Browser ohne KOfax.  Nur für Archivierung interessant
    /// </summary>
    [XmlEnum("1")]
    WebBrowser = 1,
    /// <summary>
    /// Sbahnstarke Anzeige EDMS Viewer dll
    /// </summary>
    [XmlEnum("2")]
    StarkeViewer = 2,
    /// <summary>
    /// SBA_Viewer_Accessory_Tampa dll
    /// </summary>
    [XmlEnum("3")]
    SBAViewer = 3,
    /// <summary>
    /// Dokumentenwesen Anzeige DaltetecViewerSpezialversion dll
    /// </summary>
    [XmlEnum("4")]
    DwViewer = 4,
    /// <summary>
    /// Viewer von Portable Sumatra
    /// </summary>
    [XmlEnum("5")]
    ElectronViewer = 5,
    /// <summary>
    /// XRechnungs Anzeige (XR)er
    /// </summary>
    [XmlEnum("6")]
    XRechnung = 6,
    /// <summary>
    /// E-Rechnung (XRechnung-XML oder ZUGFeRD-PDF) im Record-Viewer
    /// </summary>
    [XmlEnum("7")]
    XInvoiceViewer = 7,
    /// <summary>
    /// Kanzlei-Rechnungsdokument im Xenon-Viewer
    /// </summary>
    [XmlEnum("8")]
    XInvoiceViewerXenon = 8,
    /// <summary>
    /// SmartConnect-Dokument im XML-Viewer
    /// </summary>
    [XmlEnum("9")]
    XmlViewer = 9,
  }
}
