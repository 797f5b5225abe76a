/*
 * Stores a column width for XML serialization, with the numeric width as element text and its unit
 * as an integer attribute.
 */
using System;
using System.Xml.Serialization;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    [Serializable]
    public class ColumnWidth
    {
        [XmlAttribute("unitType")]
        public int UnitType { get; set; }

        [XmlText]
        public double Value { get; set; }
    }
}
