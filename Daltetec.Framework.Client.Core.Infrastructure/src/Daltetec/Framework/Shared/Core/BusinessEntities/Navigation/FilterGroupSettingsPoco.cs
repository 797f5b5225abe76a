/*
 * Display settings for one filter group: which group, its position in the order and whether it is
 * shown.
 */
using System;
using System.Runtime.Serialization;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [DataContract]
    public class FilterGroupSettingsPoco
    {
        [DataMember] public Guid FilterGroupId { get; set; }
        [DataMember] public int OrderId { get; set; }
        [DataMember] public bool Visibility { get; set; }
    }
}
