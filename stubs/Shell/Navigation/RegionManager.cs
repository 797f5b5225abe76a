// Stand-in for the shell's Prism region manager: named regions holding views. A window's region manager owns the
// regions registered in it and finds the application's regions (WindowRegion, RibbonWindowRegion, DocumentRegion)
// through the manager it was created under. As the shell does when it makes a region, the region behaviour that a
// module registered under the region's name (IRegionBehavior) is attached to it, hosted by a control that carries
// the shell's service locator.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Regions.Behaviors;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class RegionManager : IRegionManager, IRegionCollection
    {
        private readonly IRegionManager _Parent;
        private readonly Dictionary<string, IRegion> _Regions = new Dictionary<string, IRegion>();

        /// <param name="container">The container whose region behaviours are attached to the regions (null: none).</param>
        public RegionManager(IUnityContainer container, IRegionManager parent, params string[] regionNames)
        {
            _Parent = parent;
            foreach (string regionName in regionNames)
            {
                var region = new Region { RegionManager = this };
                _Regions[regionName] = region;
                if (container != null && container.IsRegistered<IRegionBehavior>(regionName))
                {
                    AttachBehavior(container, container.Resolve<IRegionBehavior>(regionName), region);
                }
            }
        }

        private static void AttachBehavior(IUnityContainer container, IRegionBehavior behavior, IRegion region)
        {
            behavior.Region = region;
            var hostAware = behavior as IHostAwareRegionBehavior;
            if (hostAware != null)
            {
                var host = new DependencyObject();
                host.SetValue(WindowRegionBehaviorBase.ServiceLocatorProperty, container.Resolve<IServiceLocator>());
                hostAware.HostControl = host;
            }

            behavior.Attach();
        }

        public IRegionCollection Regions
        {
            get { return this; }
        }

        public IRegion this[string regionName]
        {
            get
            {
                IRegion region;
                if (_Regions.TryGetValue(regionName, out region))
                {
                    return region;
                }

                if (_Parent != null && _Parent.Regions.ContainsRegionWithName(regionName))
                {
                    return _Parent.Regions[regionName];
                }

                throw new KeyNotFoundException("Die Region " + regionName + " gibt es nicht.");
            }
        }

        public bool ContainsRegionWithName(string regionName)
        {
            return _Regions.ContainsKey(regionName) || (_Parent != null && _Parent.Regions.ContainsRegionWithName(regionName));
        }

        /// <summary>A region: its views, the active one, and Added when a view comes in.</summary>
        private sealed class Region : IDaltetecRegion
        {
            private readonly List<object> _Views = new List<object>();
            private readonly List<object> _ActiveViews = new List<object>();

            public IEnumerable<object> Views
            {
                get { return _Views; }
            }

            public IEnumerable<object> ActiveViews
            {
                get { return _ActiveViews; }
            }

            public IRegionManager RegionManager { get; set; }

            public void Activate(object view)
            {
                if (!_Views.Contains(view))
                {
                    _Views.Add(view);
                    Added?.Invoke(this, new ViewsCollectionChangedEventArgs(view));
                }

                _ActiveViews.Clear();
                _ActiveViews.Add(view);
            }

            public event EventHandler<ViewsCollectionChangedEventArgs> Added;

            // The rest of the region's surface: nothing in the parts raises or calls it here (the shell never detaches
            // a region).
#pragma warning disable 67
            public event EventHandler RegionAttached, RegionDetached;
            public event PropertyChangedEventHandler PropertyChanged;
            public event EventHandler<ViewsCollectionChangingEventArgs> Adding, Removing, Activating, Deactivating, Showing, Hiding;
            public event EventHandler<ViewsCollectionChangedEventArgs> Removed, Activated, Deactivated, Shown, Hidden;
#pragma warning restore 67

            public bool IsAttached
            {
                get { throw new NotSupportedException(); }
            }

            public void Attach()
            {
                throw new NotSupportedException();
            }

            public void Detach()
            {
                throw new NotSupportedException();
            }

            public ViewDisplayState GetDisplayState(object view)
            {
                throw new NotSupportedException();
            }

            public void Hide(object view)
            {
                throw new NotSupportedException();
            }

            public void Show(object view)
            {
                throw new NotSupportedException();
            }

            public IView GetView(Tuple<string, string, Guid, bool> viewKey)
            {
                throw new NotSupportedException();
            }

            public Tuple<string, string, Guid, bool> GetViewKey(IView view)
            {
                throw new NotSupportedException();
            }

            public void Register(IView view, Tuple<string, string, Guid, bool> viewKey)
            {
                throw new NotSupportedException();
            }

            public void UnRegister(IView view)
            {
                throw new NotSupportedException();
            }
        }
    }
}
