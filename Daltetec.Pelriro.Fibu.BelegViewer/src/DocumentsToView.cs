using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  public enum DocumentsToView
  {
    /// <summary>
    /// Nur neue Belege anzeigen
    /// </summary>
    [XmlEnum("0")]
    OnlyNew = 0,
    /// <summary>
    /// Alle Belege anzeigen
    /// </summary>
    [XmlEnum("1")]
    All = 1,
    /// <summary>
    /// Nur erledigte Belege anzeigen
    /// </summary>
    [XmlEnum("2")]
    OnlyDedicated = 2
  }
}
