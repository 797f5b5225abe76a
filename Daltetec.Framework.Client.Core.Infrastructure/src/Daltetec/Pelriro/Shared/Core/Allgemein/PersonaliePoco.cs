/*
 * Data contract with two name strings, paired with PersonPoco in AnsprechpartnerPoco.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    [DataContract]
    public class PersonaliePoco
    {
        [DataMember] public string Pl_Vorname { get; set; }
        [DataMember] public string Pl_Name { get; set; }
    }
}
