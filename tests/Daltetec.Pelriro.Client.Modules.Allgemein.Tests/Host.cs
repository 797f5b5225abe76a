using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using AppServer;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Tests
{
    /// <summary>
    /// What the shell does for the module (inside the client domain): the application server stand-in on this machine,
    /// the application container with the shell's services and the WCF channels, and the module initialized.
    /// </summary>
    internal sealed class Host
    {
        private static Host _Current;

        private Host()
        {
            Server = new AppServerHost(AppServerHost.ConfiguredAddress());
            Server.Open();
            Container = new UnityContainer();
            Locator = new UnityServiceLocator(Container);
            Container.RegisterInstance<IServiceLocator>(Locator);
            Container.RegisterInstance<ILocalizedResourceProvider>(new LocalizedResourceProvider());
            Container.RegisterInstance<INavigationContextProvider>(new NoNavigationContext());
            Container.RegisterType<IChannelFactoryWrapper, ChannelFactoryWrapper>(new ContainerControlledLifetimeManager());
            ViewManager = new ViewManager(Container);
            Container.RegisterInstance<IViewManager>(ViewManager);
            Container.RegisterInstance<IExceptionManager>(new ExceptionManager(ViewManager));
            Container.RegisterInstance<IBusyItemManager>(new Shell.BusyItemManager(Container.Resolve<ILocalizedResourceProvider>()));
            Container.RegisterInstance<ILicensingCmc>(new Licensing.LicensingCmc());
            Container.RegisterInstance<IPrincipalCmc>(new Licensing.PrincipalCmc());
            Container.RegisterType<IViewModel, FileSystemBrowserViewModel>(FileSystemBrowserViewModel.ViewName);
            new MonoAllgemeinModule(Container).Initialize();
        }

        /// <summary>The host of the client domain, started on first use.</summary>
        public static Host Current
        {
            get { return _Current ?? (_Current = new Host()); }
        }

        public AppServerHost Server { get; private set; }

        public IUnityContainer Container { get; private set; }

        public IServiceLocator Locator { get; private set; }

        public ViewManager ViewManager { get; private set; }

        /// <summary>The module without the product-information pane, whose view model needs PresentationFramework (not in Mono).</summary>
        private sealed class MonoAllgemeinModule : AllgemeinModule
        {
            public MonoAllgemeinModule(IUnityContainer container)
                : base(container)
            {
            }

            protected override void RegisterProductInfo()
            {
            }
        }

        private sealed class NoNavigationContext : INavigationContextProvider
        {
            public INavigationContext Context
            {
                get { return null; }
            }
        }
    }
}
