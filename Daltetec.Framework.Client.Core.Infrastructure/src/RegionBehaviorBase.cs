/*
 * Base for region behaviors that need a typed host control. On attach it casts the region to
 * IDaltetecRegion and stores the host once. When the region raises RegionDetached, it lets the
 * subclass unhook through OnDetach and then clears the host.
 */
using System;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Presentation.Regions.Behaviors;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Base class for behaviors that have defined the type of the host control.
    /// </summary>
    /// <typeparam name="T">Type of the host control expected by this behavior.</typeparam>
    public abstract class RegionBehaviorBase<T> : RegionBehavior, IHostAwareRegionBehavior 
        where T : DependencyObject
    {
        protected IDaltetecRegion DaltetecRegion
        {
            get;
            private set;
        }

        protected override void OnAttach()
        {
            // Subclasses must call base.OnAttach before they use DaltetecRegion. A region that does
            // not implement IDaltetecRegion throws InvalidCastException here.
            this.DaltetecRegion = (IDaltetecRegion)this.Region;

            this.DaltetecRegion.RegionDetached += OnRegionDetached;
        }

        private void OnRegionDetached(object sender, EventArgs e)
        {
            this.DaltetecRegion.RegionDetached -= OnRegionDetached;

            // OnDetach runs before Host is reset, so a subclass can still reach the host while it
            // unhooks.
            OnDetach();

            Host = default(T);
        }

        protected abstract void OnDetach();

        /// <summary>
        /// Gets the control hosting the region to extend.
        /// </summary>
        /// <value>The object hosting the region to extend. The host is normally
        /// a control (a FrameworkElement).</value>
        public T Host
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets the control hosting the region to extend.
        /// </summary>
        /// <value>The object hosting the region to extend. The host is normally
        /// a control (a FrameworkElement).</value>
        /// <exception cref="InvalidOperationException">Setting this value 
        /// after calling <see cref="Attach"/> throws an InvalidOperationException.</exception>
        public DependencyObject HostControl
        {
            get { return Host; }
            set
            {
                // The host can be set only once: a second set throws, and so does any set after
                // attach. A null value leaves Host unset, and a value not of type T throws
                // InvalidCastException at the cast.
                if (Host != null)
                {
                    throw new InvalidOperationException("HostControl kann nicht nachträglich geändert werden");
                }

                if (IsAttached)
                {
                    throw new InvalidOperationException("HostControlCannotBeSetAfterAttach");
                }

                Host = (T)value;
            }
        }
    }
}
