/*
 * Data contract wrapping one KommunikationPoco; AnsprechpartnerPoco keeps a list of these.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>Eine Kommunikationsverbindung einer Person.</summary>
    [DataContract]
    public class PersonKommunikationPoco
    {
        [DataMember] public KommunikationPoco Kommunikation { get; set; }
    }
}
