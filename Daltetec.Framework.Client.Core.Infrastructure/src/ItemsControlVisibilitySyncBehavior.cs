/*
 * Keeps an ItemsControl's item containers in step with a region's Shown and Hidden events. A
 * hidden view's container is collapsed and a shown view's container is made visible again, so a
 * hidden view stays in the region but takes no layout space. Subscriptions start after the base
 * attach has set DaltetecRegion and end when the region is detached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Region behavior that synchronizes the view visibility with the IsVisible state of ItemsControl items.
    /// </summary>
    public class ItemsControlVisibilitySyncBehavior : RegionBehaviorBase<ItemsControl>
    {
        /// <summary>
        /// Name uses as a key for behavior registration.
        /// </summary>
        public static readonly string BehaviorKey = "ItemsControlVisibilitySyncBehavior";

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
            // ContainerFromItem gives null when no container has been generated for the view yet,
            // and the event is then ignored.
            UIElement itemContainer = (UIElement)Host.ItemContainerGenerator.ContainerFromItem(e.View);
            if (itemContainer != null)
                itemContainer.Visibility = Visibility.Collapsed;
        }

        private void OnShown(object sender, ViewsCollectionChangedEventArgs e)
        {
            UIElement itemContainer = (UIElement)Host.ItemContainerGenerator.ContainerFromItem(e.View);
            if (itemContainer != null)
                itemContainer.Visibility = Visibility.Visible;
        }
    }
}
