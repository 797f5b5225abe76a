/*
 * Data contract for one place as returned by GetAllOrte. It nests its BundeslandPoco and LandPoco
 * as whole objects rather than by key.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten
{
    [DataContract]
    public class OrtPoco
    {
        [DataMember] public string dcPLZ { get; set; }
        [DataMember] public string dcOrt { get; set; }
        [DataMember] public BundeslandPoco Bundesland { get; set; }
        [DataMember] public LandPoco Land { get; set; }
    }
}
