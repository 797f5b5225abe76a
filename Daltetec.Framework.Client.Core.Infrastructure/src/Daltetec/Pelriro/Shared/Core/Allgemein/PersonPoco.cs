/*
 * Data contract for a person whose one serialized member is the sex code diGeschlecht.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    [DataContract]
    public class PersonPoco
    {
        /// <summary>Das Geschlecht: 1 männlich, 2 weiblich.</summary>
        [DataMember] public short diGeschlecht { get; set; }
    }
}
