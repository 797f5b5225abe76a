using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  public enum ViewMode
  {
    /// <summary>
    /// Nur Anzeige der Belege
    /// </summary>
    [XmlEnum("0")]
    ViewOnly = 0,
    /// <summary>
    /// Nur Anzeige des Belegs von der Buchung
    /// </summary>
    [XmlEnum("1")]
    DocumentsFromFolder = 1
  }
}
