/*
 * One row of the recapitulative statement: country code, VAT id, amount, turnover kind in letter
 * and numeric form, and report type.
 */
using System;

namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    public class ZMExportObjekt
    {
        private string _UstId;

        public string LaenderKennz { get; set; }

        public string USTIdNr
        {
            get
            {
                return _UstId;
            }
            // The stored id is trimmed. A null value throws NullReferenceException from Trim.
            set
            {
                _UstId = value.Trim();
            }
        }

        public decimal Betrag{ get; set; }

        public string UmsatzArt_Alpha { get; set; }

        public byte UmsatzArt_Num { get; set; }

        public byte MeldeTyp { get; set; }
    }
}
