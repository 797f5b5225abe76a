using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  /// <summary>
  /// Wie wird der Beleg verarbeitet ==> entscheidet die Struktur für die Ermittlung des Beleg-Beleg
  /// </summary>
  public enum BelegVerarbeitung
  {
    /// <summary>
    /// Kopieren
    /// </summary>
    [XmlEnum("0")]
    Copy = 0,
    /// <summary>
    /// Verlinken
    /// </summary>
    [XmlEnum("1")]
    Link = 1,
    /// <summary>
    /// Verschieben
    /// </summary>
    [XmlEnum("2")]
    Move = 2,
    /// <summary>
    /// In Archiv ablegen
    /// </summary>
    [XmlEnum("3")]
    Archiv = 3,
  }
}
