/*
 * Data contract wrapping one AdressePoco as a bank's address.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    [DataContract]
    public class BankAdressePoco
    {
        [DataMember] public AdressePoco Adresse { get; set; }
    }
}
