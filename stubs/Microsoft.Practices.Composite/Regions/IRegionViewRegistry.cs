// Stand-in for Prism 2: Microsoft.Practices.Composite.Regions.IRegionViewRegistry (views registered by
// region name, created when the region appears).
using System;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegionViewRegistry
    {
        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }
}
