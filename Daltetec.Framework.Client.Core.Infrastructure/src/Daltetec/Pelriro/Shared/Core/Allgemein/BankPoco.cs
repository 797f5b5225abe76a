/*
 * Data contract for one bank entry as returned by IBankService.GetAllBanken, with names, codes and
 * an address in HausAddresse.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>Eine Bank (Haupt- oder Zweigstelle) des Bankenverzeichnisses.</summary>
    [DataContract]
    public class BankPoco
    {
        [DataMember] public string dcBezeichnung { get; set; }
        [DataMember] public string dcKurzbezeichnung { get; set; }
        [DataMember] public string dcSWIFTCode { get; set; }
        [DataMember] public string dcBLZ { get; set; }
        /// <summary>
        /// True for a main office.
        /// </summary>
        [DataMember] public bool dbIstHauptstelle { get; set; }
        [DataMember] public BankAdressePoco HausAddresse { get; set; }
    }
}
