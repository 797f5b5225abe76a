/*
 * Holds the navigation settings as a data contract: the selected year, the selected years and the
 * settings kept per year key.
 */
using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class NavigationSettingsPoco
    {
        [DataMember] public int SelectedYear { get; set; }
        /// <summary>
        /// Starts empty for a new instance, so callers can add items to it without a null check.
        /// </summary>
        [DataMember] public System.Collections.Generic.List<int> SelectedYears { get; set; } = new System.Collections.Generic.List<int>();
        [DataMember] public YearDependentSettingsDictionary YearDependentSettings { get; set; } = new YearDependentSettingsDictionary();

    }
}
