// Stand-in for Prism 2: Microsoft.Practices.Composite.Regions.IRegionManager (the region container
// a host hands to views and modules); members are added as callers need them.
namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }
}
