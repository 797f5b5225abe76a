/*
 * Data contract holding an address as three strings; it reaches clients inside BankAdressePoco.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    [DataContract]
    public class AdressePoco
    {
        [DataMember] public string Adr_PLZ { get; set; }
        [DataMember] public string Adr_Ort { get; set; }
        [DataMember] public string Adr_StrNr { get; set; }
    }
}
