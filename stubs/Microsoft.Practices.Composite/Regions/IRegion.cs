// Stand-in for Prism 2 (Composite Application Guidance for WPF): Microsoft.Practices.Composite.Regions.IRegion,
// with the members the parts call.
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegion
    {
        /// <summary>All views added to the region.</summary>
        IEnumerable<object> Views { get; }

        /// <summary>The views that are active in the region.</summary>
        IEnumerable<object> ActiveViews { get; }

        void Activate(object view);

        /// <summary>The region manager that holds the region.</summary>
        IRegionManager RegionManager { get; set; }
    }
}
