/*
 * Data contract for one communication means, as listed by IBasisStammdatenService.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten
{
    /// <summary>Ein Kommunikationsmittel (Telefon, E-Mail, ...); Kom_Mitt_Typ ist ein KommunikationsTypen.</summary>
    [DataContract]
    public class KommunikationsmittelPoco
    {
        [DataMember] public int Kom_Mitt_Id { get; set; }
        /// <summary>
        /// Holds a KommunikationsTypen value as an int, so it serializes as a number. For example,
        /// 1 means EMail.
        /// </summary>
        [DataMember] public int Kom_Mitt_Typ { get; set; }
        [DataMember] public string Kom_Mitt_Bezeichnung { get; set; }
    }
}
