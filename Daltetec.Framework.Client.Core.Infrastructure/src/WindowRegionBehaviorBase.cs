using System.Linq;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Regionsverhalten, das jede Ansicht der Region in einem eigenen Fenster zeigt: die beim Anhängen vorhandenen
    /// und jede später hinzugefügte. Die Unterklasse erzeugt das Fenster; die Ansicht trägt den ServiceLocator ihres
    /// Fensters als angehängte Eigenschaft.
    /// </summary>
    public abstract class WindowRegionBehaviorBase : RegionBehaviorBase<DependencyObject>
    {
        public static readonly DependencyProperty ServiceLocatorProperty =
            DependencyProperty.RegisterAttached("ServiceLocator", typeof(IServiceLocator), typeof(WindowRegionBehaviorBase), new PropertyMetadata(null));

        protected abstract IWindow CreateWindow(IServiceLocator serviceLocator);

        protected override void OnAttach()
        {
            base.OnAttach();
            foreach (object view in Region.Views.ToList())
            {
                ShowInWindow(view);
            }

            DaltetecRegion.Added += OnViewAdded;
        }

        protected override void OnDetach()
        {
            DaltetecRegion.Added -= OnViewAdded;
        }

        private void OnViewAdded(object sender, ViewsCollectionChangedEventArgs e)
        {
            ShowInWindow(e.View);
        }

        private void ShowInWindow(object view)
        {
            var element = view as DependencyObject;
            IServiceLocator serviceLocator = element == null ? null : element.GetServiceLocator();
            if (serviceLocator != null)
            {
                IWindow window = CreateWindow(serviceLocator);
                window.Content = view;
                window.Show();
            }
        }
    }
}
