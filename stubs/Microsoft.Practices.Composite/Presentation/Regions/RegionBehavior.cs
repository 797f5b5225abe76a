// Stand-in for Prism 2: Microsoft.Practices.Composite.Presentation.Regions.RegionBehavior, the base of
// region behaviours: a region is set once, then Attach calls OnAttach.
using System;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    public abstract class RegionBehavior : IRegionBehavior
    {
        private IRegion _Region;

        public IRegion Region
        {
            get { return _Region; }
            set
            {
                if (IsAttached)
                {
                    throw new InvalidOperationException("Region kann nach Attach nicht geändert werden");
                }

                _Region = value;
            }
        }

        public bool IsAttached { get; private set; }

        public void Attach()
        {
            if (_Region == null)
            {
                throw new InvalidOperationException("Region ist nicht gesetzt");
            }

            IsAttached = true;
            OnAttach();
        }

        protected abstract void OnAttach();
    }
}
