/*
 * Extends the inherited sort settings with a member name, serialized as the "member" XML
 * attribute.
 */
using System;
using System.Xml.Serialization;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    [Serializable]
    public class DataSortSettings : SortSettings
    {
        [XmlAttribute("member")]
        public string Member { get; set; }
    }
}
