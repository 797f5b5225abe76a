using System;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Kennzeichnet das Ergebnis einer Querprüfung.
    /// </summary>
    [Flags]
    internal enum ValidationResult
    {
        /// <summary>
        /// Kennzeichnet, dass die Querprüfung erfolgreich abgeschlossen wurde.
        /// </summary>
        Ok = 0x0001,

        /// <summary>
        /// Kennzeichnet das keine Berechtigung exitiert das auszuführende Command außzuführen.
        /// </summary>
        NoPermission = 0x0002,

        /// <summary>
        /// Kennzeichnet dass es sich hierbei um ein Jahrgangsabweichendes Dokument handelt.
        /// </summary>
        WrongYear = 0x0004,

        /// <summary>
        /// Kennzeichnet dass die Anzahl an erlaubten Instanzen überschritten wurde.
        /// </summary>
        SingleInstance = 0x0008,

        /// <summary>
        /// Kennzeichnet dass das DokumentParent an dieser Position nicht zulässig ist.
        /// </summary>
        WrongParent = 0x0010
    }
}
