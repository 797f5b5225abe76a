using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>Eine Kommunikationsverbindung (Nummer oder Adresse) über ein Kommunikationsmittel.</summary>
    [DataContract]
    public class KommunikationPoco
    {
        [DataMember] public string Km_Nummer { get; set; }
        [DataMember] public string Km_Bemerkung { get; set; }
        /// <summary>-1: die Hauptverbindung, 0: sonst.</summary>
        [DataMember] public short Km_Hauptflag { get; set; }
        [DataMember] public int Kom_Mitt_Id { get; set; }
    }
}
