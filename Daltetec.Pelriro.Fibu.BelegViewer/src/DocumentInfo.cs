/*
 * Holds one entry of the receipt list: file data, list index and display position, processing
 * state, whether it was assigned, and which viewer shows it. Lists of these entries are stored as
 * XML, so renaming a property or an element name would stop earlier stored lists from being read
 * back.
 */
using System;
using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer 
{
    [Serializable()]
    [XmlType("BelegInfo")]
    public class DocumentInfo
    {
        private DocumentState _Status;

        public DocumentInfo()
        {
            Dateisize = 0;
            Erstelldatum = DateTime.MinValue;
            Extension = string.Empty;
            FullName = string.Empty;
            Name = string.Empty;
            ListIndex = 0;
            Status = DocumentState.NichtVerarbeitet;
            Position = 0;
            Zugeordnet = false;
            ViewStatus = ViewerType.GdViewer;
        }

        public long Dateisize { get; set; }

        public DateTime Erstelldatum { get; set; }

        public string Extension { get; set; }

        public string FullName { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The XML element name differs from the property: ListIndex is written as Position, and
        /// Position is written as SubPos.
        /// </summary>
        [XmlElement(ElementName = "Position")]
        public int ListIndex { get; set; }

        public DocumentState Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        [XmlElement(ElementName = "SubPos")]
        public int Position { get; set; }

        public bool Zugeordnet { get; set; }

        public ViewerType ViewStatus { get; set; }
    }
}
