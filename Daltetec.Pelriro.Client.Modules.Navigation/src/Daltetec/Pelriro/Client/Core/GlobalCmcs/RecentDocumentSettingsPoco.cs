/*
 * Serializable entry for one recent document, holding its company and its document. The pin flag
 * comes from the base class and decides whether trimming may drop it.
 */
using System.Runtime.Serialization;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Ein zuletzt geöffnetes Dokument eines Mandanten.
    /// </summary>
    [DataContract]
    public class RecentDocumentSettingsPoco : RecentSettingsItemPocoBase
    {
        [DataMember] public CompanyPoco Company { get; set; }
        [DataMember] public DocumentPoco Document { get; set; }
    }
}
