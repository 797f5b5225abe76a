/*
 * Data contract grouping a contact's person, personal details, standard flag and communication
 * list, all serialized together.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>
    /// Ein Ansprechpartner: die Person, ihre Personalien und ihre Kommunikationsverbindungen.
    /// </summary>
    [DataContract]
    public class AnsprechpartnerPoco
    {
        [DataMember] public PersonPoco Person { get; set; }
        [DataMember] public PersonaliePoco Personalie { get; set; }
        /// <summary>
        /// True marks the standard contact. The spelling is the serialized member name.
        /// </summary>
        [DataMember] public bool IsStandartAnsprechspartner { get; set; }
        /// <summary>
        /// Stays null unless set; the class creates no list itself.
        /// </summary>
        [DataMember] public List<PersonKommunikationPoco> PersonKommunikations { get; set; }
    }
}
