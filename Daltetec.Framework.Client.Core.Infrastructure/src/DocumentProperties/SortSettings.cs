using System;
using System.Xml.Serialization;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    /// <summary>
    /// Sortierung einer Spalte in den gespeicherten Dokumenteigenschaften.
    /// </summary>
    [Serializable]
    public class SortSettings
    {
        [XmlAttribute("direction")]
        public int Direction { get; set; }
    }
}
