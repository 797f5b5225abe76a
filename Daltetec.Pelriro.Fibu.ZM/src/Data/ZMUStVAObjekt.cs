/*
 * Sets a ZM field total against its UStVA counterpart. SummeDifferenz is SummeZM minus SummeUStVA,
 * e.g. 100 - 80 = 20.
 */
namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    class ZMUStVAObjekt
    {
        public string FeldnameZM { get; set; }

        public string FeldnameUStVA { get; set; }

        public decimal SummeZM { get; set; }

        public decimal SummeUStVA { get; set; }

        public decimal SummeDifferenz
        {
            get
            {
                return SummeZM - SummeUStVA;
            }
        }
    }
}
