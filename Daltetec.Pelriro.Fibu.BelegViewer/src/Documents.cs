/*
 * A serializable list of DocumentInfo entries, written to XML under the type name
 * ArrayOfBelegInfo, with lookups by each entry's Position.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    [Serializable()]
    [XmlType("ArrayOfBelegInfo")]
    public class Documents : List<DocumentInfo>
    {
        public DocumentInfo GetDocumentByPosition(int position)
        {
            foreach (DocumentInfo doc in this)
            {
                if (doc.Position == position)
                {
                    return doc;
                }
            }

            // Returns the first match in list order, or null if no entry has that position.
            return null;
        }

        public int GetFirstPosition()
        {
            return 1;
        }

        public int GetLastPosition()
        {
            // Scans backward past entries whose Position is 0; an empty list or all-zero positions
            // gives 0.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].Position != 0)
                {
                    return this[i].Position;
                }
            }
            return 0;
        }
    }
}
