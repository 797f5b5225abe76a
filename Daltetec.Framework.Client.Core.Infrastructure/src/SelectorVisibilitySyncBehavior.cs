/*
 * Collapses and restores Selector item containers as the region hides and shows views, like the
 * ItemsControl variant. When a view is hidden, it also moves activation to another visible view.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Region behavior that synchronizes the view visibility with the IsSelected state of Selector items.
    /// </summary>
    public class SelectorVisibilitySyncBehavior : RegionBehaviorBase<Selector>
    {
        /// <summary>
        /// Name uses as a key for behavior registration.
        /// </summary>
        public static readonly string BehaviorKey = "SelectorVisibilitySyncBehavior";

        protected override void OnAttach()
        {
            base.OnAttach();

            this.DaltetecRegion.Shown += OnShown;
            this.DaltetecRegion.Hidden += OnHidden;
        }

        protected override void OnDetach()
        {
            this.DaltetecRegion.Shown -= OnShown;
            this.DaltetecRegion.Hidden -= OnHidden;
        }

        private void OnHidden(object sender, ViewsCollectionChangedEventArgs e)
        {
            UIElement itemContainer = (UIElement)Host.ItemContainerGenerator.ContainerFromItem(e.View);
            if (itemContainer != null)
                itemContainer.Visibility = Visibility.Collapsed;

            // This runs after the collapse above, so the visibility check in NextViewToActivate
            // already skips the hidden view's own container.
            object viewToActivate = NextViewToActivate(e.View);

            if (viewToActivate != null)
                Region.Activate(viewToActivate);
        }

        private void OnShown(object sender, ViewsCollectionChangedEventArgs e)
        {
            UIElement itemContainer = (UIElement)Host.ItemContainerGenerator.ContainerFromItem(e.View);
            if (itemContainer != null)
                itemContainer.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// A replacement is picked only when no view is active or the hidden view is the active
        /// one. It is the first view in Region.Views whose container is visible. For example, with
        /// views A, B and C and A active, hiding A returns B. Hiding C while A is active returns
        /// null, and activation is left alone. Views without a generated container are passed over.
        /// </summary>
        private object NextViewToActivate(object view)
        {
            object selectedItem = Region.ActiveViews.FirstOrDefault();
            if (selectedItem == null || view == selectedItem)
            {
                foreach (object currentView in Region.Views)
                {
                    UIElement itemContainer = (UIElement)Host.ItemContainerGenerator.ContainerFromItem(currentView);
                    if (itemContainer != null && itemContainer.Visibility == Visibility.Visible)
                        return currentView;
                }
            }

            return null;
        }
    }
}
