// Stand-in for the shell's Prism region manager: named regions holding views. A window's region manager owns the
// regions registered in it and finds the application's regions (WindowRegion, RibbonWindowRegion, DocumentRegion)
// through the manager it was created under.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Composite.Regions;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class RegionManager : IRegionManager, IRegionCollection
    {
        private readonly IRegionManager _Parent;
        private readonly Dictionary<string, IRegion> _Regions = new Dictionary<string, IRegion>();

        public RegionManager(IRegionManager parent, params string[] regionNames)
        {
            _Parent = parent;
            foreach (string regionName in regionNames)
            {
                _Regions[regionName] = new Region { RegionManager = this };
            }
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

        private sealed class Region : IRegion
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
                }

                _ActiveViews.Clear();
                _ActiveViews.Add(view);
            }
        }
    }
}
