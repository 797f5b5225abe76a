using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  public enum ZoomType
  {
    /// <summary>
    /// Default
    /// </summary>
    [XmlEnum("0")]
    Default = 0,
    /// <summary>
    /// Dokumenthöhe
    /// </summary>
    [XmlEnum("1")]
    DocumentHeight = 1,  // Dokument Höhe
    /// <summary>
    /// Dokumentbreite
    /// </summary>
    [XmlEnum("2")]
    DocumentWidth = 2,  // Dokument Breite
  };
}
