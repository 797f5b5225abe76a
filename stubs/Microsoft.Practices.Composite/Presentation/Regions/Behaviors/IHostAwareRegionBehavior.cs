// Stand-in for Prism 2: Microsoft.Practices.Composite.Presentation.Regions.Behaviors.IHostAwareRegionBehavior
// (a behaviour that is told the control hosting its region).
using System.Windows;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions.Behaviors
{
    public interface IHostAwareRegionBehavior : IRegionBehavior
    {
        DependencyObject HostControl { get; set; }
    }
}
