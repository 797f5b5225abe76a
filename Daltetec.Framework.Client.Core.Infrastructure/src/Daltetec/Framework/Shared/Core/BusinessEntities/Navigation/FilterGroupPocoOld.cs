/*
 * Serializable filter group of the navigation, with its id, default register, display order, a
 * user-defined flag and resource keys for a localized title and image.
 */
using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class FilterGroupPocoOld : INavigationItem
    {
        [DataMember] public Guid IdFilterGroup { get; set; }
        [DataMember] public Guid IdDefaultRegister { get; set; }
        [DataMember] public string DisplayName { get; set; }
        [DataMember] public bool IsUserDefined { get; set; }
        [DataMember] public int OrderId { get; set; }
        [DataMember] public string ResxKeyTitle { get; set; }
        [DataMember] public string ResxNameTitle { get; set; }
        [DataMember] public string ResxKeyImage { get; set; }
        [DataMember] public string ResxNameImage { get; set; }

    }
}
