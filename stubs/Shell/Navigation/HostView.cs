// Stand-in for the WPF shell: a view of the host's view manager, a ViewBase2 whose DataContext is its view model. It
// knows the region, module and id it was opened for, and carries the service locator of its child container
// (WindowRegionBehaviorBase.ServiceLocatorProperty) for the window a region behaviour opens for it.
using System;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class HostView : ViewBase2
    {
        public HostView(string regionName, string moduleName, Guid viewId, IUnityContainer container)
        {
            RegionName = regionName;
            ModuleName = moduleName;
            ViewId = viewId;
            Container = container;
            SetValue(WindowRegionBehaviorBase.ServiceLocatorProperty, container.Resolve<IServiceLocator>());
        }

        public string RegionName { get; private set; }

        public string ModuleName { get; private set; }

        public Guid ViewId { get; private set; }

        /// <summary>Der Unterkontainer der Ansicht.</summary>
        public IUnityContainer Container { get; private set; }
    }
}
