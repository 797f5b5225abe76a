using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  public enum ArchivStatus
  {
    /// <summary>
    /// noch zu verarbeiten ("openPosten")
    /// </summary>
    [XmlEnum("0")]
    Outstanding = 0,
    /// <summary>
    /// verarbeitet, ist in Buchung vorhanden ("taggedPosten")
    /// </summary>
    [XmlEnum("1")]
    Tagged = 1,
    /// <summary>
    /// verarbeitet und wurde abgeschlossen ("bookedPosten")
    /// </summary>
    [XmlEnum("2")]
    Booked = 2,
  };
}
