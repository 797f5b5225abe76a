/*
 * Maps a year key to its navigation settings and is serialized as a collection data contract;
 * GetOrCreate adds missing entries on demand.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>
    /// Die jahresabhängigen Einstellungen der Navigation je Jahr (0 für mehrere gewählte Jahre).
    /// </summary>
    [CollectionDataContract]
    public class YearDependentSettingsDictionary : Dictionary<int, NavigationYearDependentSettingsPoco>
    {
        public NavigationYearDependentSettingsPoco GetOrCreate(int year)
        {
            NavigationYearDependentSettingsPoco settings;
            // An unknown year gets fresh default settings stored under it, so later calls for the
            // same year return that same instance instead of creating another one.
            if (!TryGetValue(year, out settings))
            {
                settings = new NavigationYearDependentSettingsPoco();
                this[year] = settings;
            }

            return settings;
        }
    }
}
