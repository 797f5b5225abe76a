/*
 * Holds the recent-settings data of one company: the company itself, when it was opened, an
 * address and its recent documents. Only members marked DataMember take part in data contract
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Ein zuletzt geöffneter Mandant mit seinen zuletzt geöffneten Dokumenten.
    /// </summary>
    [DataContract]
    public class RecentCompanySettingsPoco : RecentSettingsItemPocoBase
    {
        [DataMember] public CompanyPoco Company { get; set; }
        [DataMember] public DateTime OpenedAt { get; set; }
        [DataMember] public AddressPoco AddressPoco { get; set; }
        /// <summary>
        /// Starts empty for objects built with new; a data contract serializer skips initializers,
        /// so the list can be null after reading data that lacks it.
        /// </summary>
        [DataMember] public List<RecentDocumentSettingsPoco> RecentDocuments { get; set; } = new List<RecentDocumentSettingsPoco>();
    }

    [DataContract]
    public class AddressPoco
    {
        [DataMember] public string Street { get; set; }
        [DataMember] public string Postcode { get; set; }
        [DataMember] public string Village { get; set; }
    }
}
