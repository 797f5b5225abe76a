namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    internal static class DaltetecPelriroClientModulesNavigationExtensionMethods
    {
        /// <summary>True für null und den leeren Text.</summary>
        internal static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
