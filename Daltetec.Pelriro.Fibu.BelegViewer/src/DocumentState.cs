using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  public enum DocumentState
  {
    /// <summary>
    /// Nicht verarbeitet
    /// </summary>
    [XmlEnum("0")]
    NichtVerarbeitet = 0,
    /// <summary>
    /// Merken
    /// </summary>
    [XmlEnum("1")]
    Merken = 1,
    /// <summary>
    /// Zugeordnet
    /// </summary>
    [XmlEnum("5")]
    Zugeordnet = 5
  }
}
