/*
 * Data contract for one country, as returned by GetAllLaender and nested in OrtPoco. All six
 * members are plain strings and any may be null.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten
{
    /// <summary>Ein Land (Tabelle Land).</summary>
    [DataContract]
    public class LandPoco
    {
        [DataMember] public string La_Kurz { get; set; }
        [DataMember] public string dcKurzbez { get; set; }
        [DataMember] public string La_Name { get; set; }
        [DataMember] public string dcISO2 { get; set; }
        [DataMember] public string La_WaehrungBez { get; set; }
        [DataMember] public string La_WaehrungKz { get; set; }
    }
}
