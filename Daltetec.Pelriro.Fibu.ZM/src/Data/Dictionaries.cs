using System;
using System.Collections.Generic;

namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    internal static class Dictionaries
    {
        /// <summary>
        /// Umsatzarten der ZM (Meldetyp der manuellen Erfassung).
        /// </summary>
        public static readonly Dictionary<Int32, String> ZMTypeDictionary = new Dictionary<Int32, String>()
        {
            { 0, "Lieferungen" },
            { 1, "sonstige Leistungen" },
            { 2, "Dreiecksgeschäft" }
        };
    }
}
