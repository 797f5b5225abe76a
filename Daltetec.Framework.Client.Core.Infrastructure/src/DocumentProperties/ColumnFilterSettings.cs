/*
 * Holds one column filter for XML serialization, with the filter text as element content and the
 * case-sensitivity flag and integer operator code as attributes.
 */
using System;
using System.Xml.Serialization;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    [Serializable]
    public class ColumnFilterSettings
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute("isCaseSensitive")]
        public bool IsCaseSensitive { get; set; }

        [XmlAttribute("operator")]
        public int Operator { get; set; }
    }
}
