/*
 * Client data for the recapitulative statement: number, responsible office, name, address, contact
 * data, VAT id, personal designation and country code. NameZM picks the name used in the report.
 */
namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    public class ZMMandantObjekt
    {
        public int MandantNr { get; set; }
        public int ZustKanzlei { get; set; }

        public string Name { get; set; }

        public string StrasseHausnummer { get; set; }

        public string PLZ { get; set; }

        public string Ort { get; set; }

        public string Art { get; set; }

        public string Telefon { get; set; }

        public string Mail { get; set; }

        public string UStIdNr { get; set; }

        public string PersonalieBez { get; set; }

        public string LandKzl { get; set; }

        /// <summary>
        /// Returns PersonalieBez unless it equals string.Empty, in which case Name is returned. A
        /// null PersonalieBez is not equal to string.Empty, so null is returned then.
        /// </summary>
        public string NameZM
        {
            get
            {
                if (PersonalieBez != string.Empty)
                {
                    return PersonalieBez;
                }
                else
                {
                    return Name;
                }
            }
        }

        public bool IstKanzlei { get; set; }
    }
}
