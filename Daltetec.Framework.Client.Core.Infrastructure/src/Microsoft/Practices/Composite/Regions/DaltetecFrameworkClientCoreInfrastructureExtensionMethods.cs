/*
 * Registers a view under a name with a Prism region, wrapping both in one ViewWithName created at
 * call time.
 */
using Microsoft.Practices.Composite.Regions;
using Daltetec.Framework.Client.Core.Infrastructure;

#nullable enable
namespace Microsoft.Practices.Composite.Regions
{
    /// <summary>
    /// Active region extentions.
    /// </summary>
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Registers the view with region.
        /// </summary>
        /// <param name="registry">The registry.</param>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="view">The view.</param>
        /// <param name="viewName">Name of the view.</param>
        public static void RegisterViewWithRegion(
            this IRegionViewRegistry registry,
            string regionName,
            object view,
            string viewName)
        {
            ViewWithName viewWithName = new ViewWithName(view, viewName);
            // The factory returns that same instance on every call, so the region never receives a
            // new view object.
            registry.RegisterViewWithRegion(regionName, () => viewWithName);
        }
    }
}
