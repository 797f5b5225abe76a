using System;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    /// <summary>
    /// EventArgs-Klasse für die Übernahme eines Belegs.
    /// </summary>
    public class BelegUebernehmenEventArgs : EventArgs
    {
        /// <summary>
        /// Gibt an, ob der Beleg gerade markiert (oder die Markierung aufgehoben) worden ist.
        /// </summary>
        public bool IstMarkiert { get; private set; }

        /// <summary>
        /// Name der Beleg-XML-Datei.
        /// </summary>
        public string XmlDateiname { get; private set; }

        /// <summary>
        /// Initialisiert eine neue Instanz der BelegUebernehmenEventArgs-Klasse.
        /// </summary>
        /// <param name="istMarkiert">Gibt an, ob der Beleg markiert ist.</param>
        /// <param name="xmlDateiname">Name der Beleg-XML-Datei.</param>
        public BelegUebernehmenEventArgs(bool istMarkiert, string xmlDateiname)
        {
            IstMarkiert = istMarkiert;
            XmlDateiname = xmlDateiname;
        }
    }
}
