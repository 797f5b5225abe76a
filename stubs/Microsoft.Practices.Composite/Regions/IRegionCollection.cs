// Stand-in for Prism 2: Microsoft.Practices.Composite.Regions.IRegionCollection, the named regions of a region
// manager.
namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }
}
