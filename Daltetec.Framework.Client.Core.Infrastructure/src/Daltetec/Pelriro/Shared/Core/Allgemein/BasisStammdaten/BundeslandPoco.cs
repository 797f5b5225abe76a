/*
 * Data contract with a single name, nested in OrtPoco.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten
{
    [DataContract]
    public class BundeslandPoco
    {
        [DataMember] public string Bul_Name { get; set; }
    }
}
