// Stand-in for the application server's database: the sections of an XML data file, each read once
// into a list that all services share in memory (changes are not written back to the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace AppServer
{
    public class SeedData
    {
        private readonly Dictionary<string, object> _Lists = new Dictionary<string, object>();

        public SeedData(string dataFile)
        {
            DataFile = dataFile;
            Root = XDocument.Load(dataFile).Root;
        }

        public string DataFile { get; private set; }

        /// <summary>Das Wurzelelement der Datendatei.</summary>
        public XElement Root { get; private set; }

        /// <summary>
        /// Die Einträge des Abschnitts name (Elemente vom Typ T, wie XmlSerializer sie schreibt); ein fehlender
        /// Abschnitt gibt eine leere Liste. Jeder Aufruf liefert dieselbe Liste.
        /// </summary>
        public List<T> List<T>(string name)
        {
            lock (_Lists)
            {
                object list;
                if (!_Lists.TryGetValue(name, out list))
                {
                    XElement section = Root.Element(name);
                    list = section == null
                        ? new List<T>()
                        : (List<T>)new XmlSerializer(typeof(List<T>), new XmlRootAttribute(name)).Deserialize(section.CreateReader());
                    _Lists[name] = list;
                }

                return (List<T>)list;
            }
        }

        /// <summary>Der volle Pfad einer Datei, die die Datendatei (relativ zu sich) nennt.</summary>
        public string GetFilePath(string relativePath)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(DataFile)), relativePath);
        }
    }
}
