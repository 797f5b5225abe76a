using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using AppServer;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Modules.Navigation.Tests
{
    /// <summary>
    /// What the shell does for the navigation module (inside the client domain): the application server stand-in on this
    /// machine with its seed data, the application container with the shell's services and the WCF channels, and the
    /// module initialized.
    /// </summary>
    internal sealed class Host : IDisposable
    {
        public Host()
        {
            Server = new AppServerHost(AppServerHost.ConfiguredAddress());
            Server.Open();
            Container = new UnityContainer();
            // The locator wraps this same container, so code that resolves through IServiceLocator
            // sees every registration below.
            Container.RegisterInstance<IServiceLocator>(new UnityServiceLocator(Container));
            // The dispatcher of the thread running the test body is registered as the UI
            // dispatcher.
            Container.RegisterInstance(Dispatcher.CurrentDispatcher);
            Container.RegisterType<IChannelFactoryWrapper, ChannelFactoryWrapper>(new ContainerControlledLifetimeManager());
            Container.RegisterInstance<INavigationContextProvider>(new NoNavigationContext());
            Container.RegisterInstance<ILocalizedResourceProvider>(new LocalizedResourceProvider());
            ViewManager = new ViewManager(Container);
            Container.RegisterInstance<IViewManager>(ViewManager);
            // The view manager is registered under both its interface and its concrete type, so
            // either request yields this one instance, whose Messages and DialogHandler the tests
            // use.
            Container.RegisterInstance(ViewManager);
            Container.RegisterInstance<IExceptionManager>(new ExceptionManager(ViewManager));
            Container.RegisterType<IAccessControlCmc, AccessControlCmcClient>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ISettingCmc, SettingCmcClient>(new ContainerControlledLifetimeManager());
            Container.RegisterInstance<ILicensingCmc>(new Licensing.LicensingCmc());
            Container.RegisterInstance<IClipboardManager>(new ClipboardManager());
            Container.RegisterType<IActiveDocumentService, ActiveDocumentService>(new ContainerControlledLifetimeManager());
            // The busy item manager is built after the resource provider is registered, because it
            // is given the resolved provider.
            Container.RegisterInstance<IBusyItemManager>(new Shell.BusyItemManager(Container.Resolve<ILocalizedResourceProvider>()));
            var modules = new ModuleManager();
            // The module is added as a factory, so it is built only when the manager calls it.
            modules.AddModule(LegacyVbModule.ModuleName, () => new LegacyVbModule(Container));
            Container.RegisterInstance<Microsoft.Practices.Composite.Modularity.IModuleManager>(modules);
            // The navigation module is initialized after all the services above are in the
            // container.
            new NavigationModule(Container).Initialize();
        }

        public AppServerHost Server { get; private set; }

        public IUnityContainer Container { get; private set; }

        public ViewManager ViewManager { get; private set; }

        /// <summary>
        /// What a company window does on Mono (its views need PresentationFramework): a child container of the window
        /// with its NavigationCmc for the company, loaded with the folder structure of the years as the year picker does.
        /// </summary>
        public NavigationCmc Open(int companyNumber, params int[] years)
        {
            // A child container per window keeps the window's NavigationCmc and locator apart from
            // other windows, while the shell's services are still found through the parent.
            IUnityContainer window = Container.CreateChildContainer();
            // The child's own locator is registered with an externally controlled lifetime, so the
            // child container does not own it.
            window.RegisterInstance<IServiceLocator>(new UnityServiceLocator(window), new ExternallyControlledLifetimeManager());
            var cmc = (NavigationCmc)window.Resolve<INavigationCmc>();
            // The company is fetched by number over the WCF channel and made current before
            // LoadCompany, which then loads that company.
            cmc.SetCurrentCompany(cmc.ServiceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(s => s.GetCompany(companyNumber, CompanyType.Company)));
            cmc.LoadCompany(CancellationToken.None);
            // The years must be set before FillFolderStructure, which builds the tree for the
            // selected years from the complete company structure.
            cmc.SelectedYears = new ReadOnlyCollection<int>(years);
            cmc.NavigationContainer.FillFolderStructure(CancellationToken.None, cmc.CompleteCompanyStructure);
            return cmc;
        }

        /// <summary>The tree node under the path of titles, e.g. "2024/Buchhaltung/Bilanz 2024".</summary>
        public static T Node<T>(NavigationCmc cmc, string path) where T : NavigationItemViewModelBase
        {
            // Starts at the root; each title in the path must match exactly one child, or Single
            // throws, so a wrong path fails the test. Every node on the way except the last must
            // be a register, or the cast throws.
            NavigationItemViewModelBase node = cmc.NavigationContainer.Root;
            foreach (string title in path.Split('/'))
            {
                node = ((RegisterViewModelBase)node).Items.Single(i => i.Title == title);
            }

            // The cast throws if the node is of another type, for example when a RegisterViewModel
            // is asked for at a document.
            return (T)node;
        }

        public void Dispose()
        {
            // Only the server is disposed; the container and view manager go with the Host.
            Server.Dispose();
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
