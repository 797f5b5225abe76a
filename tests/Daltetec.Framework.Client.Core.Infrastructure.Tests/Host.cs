using System.Windows.Threading;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Shell;
using Daltetec.Pelriro.Client.Core.Infrastructure;

namespace Daltetec.Framework.Client.Core.Infrastructure.Tests
{
    /// <summary>
    /// What the shell registers for the framework: a Unity container behind the service locator, the
    /// UI dispatcher (the test's thread), the resource provider and the shell's services.
    /// </summary>
    internal sealed class Host
    {
        public Host()
        {
            Container = new UnityContainer();
            Locator = new UnityServiceLocator(Container);
            Resources = new LocalizedResourceProvider();
            ViewManager = new ViewManager(Container);
            BusyItemManager = new BusyItemManager(Resources);
            Container.RegisterInstance(Dispatcher.CurrentDispatcher);
            Container.RegisterInstance<ILocalizedResourceProvider>(Resources);
            Container.RegisterInstance<IViewManager>(ViewManager);
            Container.RegisterInstance<IBusyItemManager>(BusyItemManager);
        }

        public IUnityContainer Container { get; private set; }

        public IServiceLocator Locator { get; private set; }

        public LocalizedResourceProvider Resources { get; private set; }

        public ViewManager ViewManager { get; private set; }

        public BusyItemManager BusyItemManager { get; private set; }
    }
}
