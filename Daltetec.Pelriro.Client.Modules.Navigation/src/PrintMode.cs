namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Specifies in which form to transmit an information object.
    /// </summary>
    public enum PrintMode
    {
        /// <summary>
        /// Ausgabe auf einem Drucker
        /// </summary>
        Print = 0,

        /// <summary>
        /// Ausgabe als E-Mail
        /// </summary>
        EMail,

        /// <summary>
        /// Ausgabe als Pdf-Datei
        /// </summary>
        Pdf,

        /// <summary>
        /// Ausgabe als Pdf in das AOC Archiv
        /// </summary>
        Archive,

        /// <summary>
        /// Ausgabe als DOCX in zentrales AOC-Documents Archiv
        /// </summary>
        AocDocs,

        /// <summary>
        /// Druckvorschau
        /// </summary>
        PrintPreview
    }
}
