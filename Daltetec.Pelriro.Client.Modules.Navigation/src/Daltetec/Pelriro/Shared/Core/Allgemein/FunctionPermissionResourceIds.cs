using System;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>
    /// Ids der Funktionsberechtigungen.
    /// </summary>
    public static class FunctionPermissionResourceIds
    {
        /// <summary>Aktenstruktur ändern (Register und Dokumente anlegen, verschieben, löschen).</summary>
        public static readonly Guid Aktenstruktur_aendern = new Guid("7d4c5a52-2f0e-4b8e-9a51-3c1e0f6a2b01");
    }
}
