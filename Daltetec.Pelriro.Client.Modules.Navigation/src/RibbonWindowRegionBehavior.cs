/*
 * Creates the ribbon main window for the region and ties two one-shot hooks to its lifecycle. The
 * splash-screen counter goes up when the window is created and down on its first ContentRendered,
 * so the two calls must stay balanced. On SourceInitialized the window gets a position-tracking id
 * derived from the current company. That happens at once if a company is already set, or otherwise
 * on the first CurrentCompanyChanged.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System;
using System.Windows;
using System.Windows.Interop;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class RibbonWindowRegionBehavior : WindowRegionBehaviorBase
    {
        protected override IWindow CreateWindow(IServiceLocator serviceLocator)
        {
            //veranlassen, dass der viewbase in der initialisierung befindlich ist, bis das Fenster geöffnet ist
            serviceLocator.GetInstance<ISplashScreen>().Increment();

            IWindow window = new WindowWrapper(serviceLocator.GetInstance<Window>("RibbonWindow"));

            EventHandler onSourceInitialized = null;
            onSourceInitialized = (s, e) =>
            {
                // Detaches at once, so the setup runs only for the first initialization.
                window.SourceInitialized -= onSourceInitialized;

                INavigationCmc navigationCmc = serviceLocator.GetInstance<INavigationCmc>();

                EventHandler currentCompanyChanged = null;
                currentCompanyChanged = (s2, e2) =>
                {
                    // The tracking id is assigned only once; later company switches keep the first
                    // id.
                    navigationCmc.CurrentCompanyChanged -= currentCompanyChanged;

                    // Example: a company with PersonId 7 yields "NavigationWindow7", so each
                    // company has its own stored window position.
                    string trackingid = "NavigationWindow" + navigationCmc.CurrentCompany.PersonId.ToString();
                    serviceLocator.GetInstance<WindowPositionService>().AssignTrackingId(window, trackingid);
                };
                navigationCmc.CurrentCompanyChanged += currentCompanyChanged;

                if (navigationCmc.CurrentCompany != null)
                {
                    currentCompanyChanged.SafeInvoke(this, EventArgs.Empty);
                }
            };
            window.SourceInitialized += onSourceInitialized;

            window.ContentRendered += OnContentRendered;

            return window;
        }

        private void OnContentRendered(object sender, EventArgs e)
        {
            IWindow window = (IWindow)sender;
            // Detaching limits the decrement to one per window, matching the single increment in
            // CreateWindow.
            window.ContentRendered -= OnContentRendered;

            IServiceLocator serviceLocator = base.HostControl.GetServiceLocator();
            serviceLocator.GetInstance<ISplashScreen>().Decrement();
        }
    }
}
