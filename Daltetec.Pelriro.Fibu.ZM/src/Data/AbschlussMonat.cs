/*
 * Plain data holder pairing a closing-month number with a fiscal-year id.
 */
namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    class AbschlussMonat
    {

        public int Abschlussmonat { get; set; }

        public int WirtschaftsjahrId { get; set; }

    }
}
