using System.Linq;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    public static class DaltetecPelriroClientModulesNavigationExtensionMethods
    {
        /// <summary>True, wenn der Wert einem der angegebenen gleicht.</summary>
        public static bool EqualsAny<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }
    }
}
