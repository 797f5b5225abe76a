/*
 * Plain data holder for an office's number, name, street, postal code, town, kind, phone and mail,
 * with no logic of its own.
 */
namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    public class ZMKanzleiObjekt
    {
        public int KanzleiNr { get; set; }

        public string Name { get; set; }

        public string StrasseHausnummer { get; set; }

        public string PLZ { get; set; }

        public string Ort { get; set; }

        public string Art { get; set; }

        public string Telefon { get; set; }

        public string Mail { get; set; }       
    }
}
