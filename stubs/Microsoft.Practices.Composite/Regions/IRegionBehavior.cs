// Stand-in for Prism 2: Microsoft.Practices.Composite.Regions.IRegionBehavior.
namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }
}
