/*
 * One row of the plausibility check shown by ZMElsterPlausi: ELSTER field name, report line and
 * error message, each a plain string property backed by its own field.
 */
namespace Daltetec.Pelriro.Fibu.ZM.Elster
{
    public class ZMElsterPlausiObjekt
    {
        private string _Feldname;

        /// <summary>
        /// Feldname in Elster
        /// </summary>
        public string Feldname
        {
            get { return _Feldname; }
            set { _Feldname = value; }
        }
        private string _Meldezeile;

        public string Meldezeile
        {
            get { return _Meldezeile; }
            set { _Meldezeile = value; }
        }
        private string _Fehlermeldung;

        public string Fehlermeldung
        {
            get { return _Fehlermeldung; }
            set { _Fehlermeldung = value; }
        }
    }
}
