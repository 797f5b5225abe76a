using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>Eine Bankverbindung.</summary>
    [DataContract]
    public class BankkontoPoco
    {
        /// <summary>Der vom Kontoinhaber abweichende Inhaber.</summary>
        [DataMember] public string Bk_Abw_Inhaber { get; set; }
        /// <summary>-1: das bevorzugte Konto, 0: sonst.</summary>
        [DataMember] public short Bk_VorzugKz { get; set; }
        [DataMember] public string Bk_KtoNr { get; set; }
        [DataMember] public string dcIBAN { get; set; }
        [DataMember] public BankPoco Bank { get; set; }
    }
}
