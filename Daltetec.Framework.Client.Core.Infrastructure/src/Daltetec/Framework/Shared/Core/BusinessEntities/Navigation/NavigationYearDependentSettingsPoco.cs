/*
 * Data contract for the navigation state under one year key: the chosen filter group, the selected
 * and expanded tree items, the settings of each filter group and the number of visible groups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>
    /// Einstellungen der Navigation für ein Jahr (oder für mehrere gewählte Jahre unter 0).
    /// </summary>
    [DataContract]
    public class NavigationYearDependentSettingsPoco
    {
        [DataMember] public Guid SelectedFilterGroupId { get; set; }
        [DataMember] public string SelectedTreeItemKey { get; set; }
        [DataMember] public List<string> ExpandedTreeItems { get; set; } = new List<string>();
        [DataMember] public Dictionary<Guid, FilterGroupSettingsPoco> FilterGroupSettings { get; set; } = new Dictionary<Guid, FilterGroupSettingsPoco>();
        /// <summary>
        /// A new instance starts with 5 visible groups.
        /// </summary>
        [DataMember] public int VisibleGroups { get; set; } = 5;
    }
}
