/*
 * Carries one row of ZM data as plain mutable properties: the row and period IDs, a VAT ID, an
 * amount, and a type pair. The type pair has the same key and text shape as the entries of
 * Dictionaries.ZMTypeDictionary, such as 1 with sonstige Leistungen.
 */
using System;
using System.Collections.Generic;

namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    /// <summary>
    /// Eine Zeile der manuell erfassten bzw. importierten ZM (RE_ZM_Daten).
    /// </summary>
    public class ZMDataObject
    {
        public ZMDataObject(Int32 id, Int32 idZeitraum, String ustId, Decimal betrag, KeyValuePair<Int32, String> type)
        {
            ID = id;
            ID_Zeitraum = idZeitraum;
            UmsatzsteuerID = ustId;
            Betrag = betrag;
            Type = type;
        }

        public Int32 ID { get; set; }

        public Int32 ID_Zeitraum { get; set; }

        public String UmsatzsteuerID { get; set; }

        public Decimal Betrag { get; set; }

        public KeyValuePair<Int32, String> Type { get; set; }
    }
}
