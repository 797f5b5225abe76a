// Example host for parts 002 and 004: what the WPF shell does at its start for the two Prism modules, up to the
// first step that needs a WPF window. It starts the application server stand-in at the address of the .config,
// registers the shell's services, initializes the navigation and Allgemein modules and opens the navigation of
// the company whose number is given, as a company window does: the window's child container, its NavigationCmc,
// the company's years and the folder structure of its structure years, then prints the tree that was loaded.
// Its module catalog holds the document applications (stand-ins) under the module names of the server's templates.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.Unity;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using AppServer;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Client.Modules.OemResources.Views;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Client.Core.Infrastructure;
using Daltetec.Pelriro.Client.Legacy.Common.Helpers;
using Daltetec.Pelriro.Client.Modules.Allgemein;
using Daltetec.Pelriro.Client.Modules.Allgemein.YearForward;
using Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo;
using Daltetec.Pelriro.Client.Modules.Navigation;
using Daltetec.Pelriro.Client.Modules.Startup.Navigation;

[assembly: AssemblyVersion("26.310.0")]

namespace ClientShell
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Mono's WCF finds a configured contract by asking the loaded assemblies in load order and fails at the
            // first one whose types need PresentationFramework: the contracts' assembly is loaded first.
            typeof(IFrameworkSvc).Assembly.GetName();
            // The shell carries the OEM resources; the resource provider finds them among the loaded assemblies.
            typeof(OemResources).Assembly.GetName();
            int companyNumber;
            if (args.Length != 1 || !int.TryParse(args[0], out companyNumber))
            {
                Console.WriteLine("Aufruf: ClientShell.exe <Mandantennummer>");
                return 2;
            }

            return Run(companyNumber);
        }

        private static int Run(int companyNumber)
        {
            using (var server = new AppServerHost(AppServerHost.ConfiguredAddress()))
            {
                server.Open();
                IUnityContainer container = Bootstrap();
                container.RegisterInstance<ICompanyBrowser>(new CompanyBrowser(companyNumber));

                // Ein Mandantenfenster: sein Unterkontainer mit dem NavigationCmc des Fensters.
                IUnityContainer window = container.CreateChildContainer();
                window.RegisterInstance<IServiceLocator>(new UnityServiceLocator(window), new ExternallyControlledLifetimeManager());
                var cmc = (NavigationCmc)window.Resolve<INavigationCmc>();
                CompanyPoco company = cmc.ServiceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(s => s.GetCompany(companyNumber, CompanyType.Company));
                if (company == null)
                {
                    Console.WriteLine("Der Anwendungsserver kennt den Mandanten " + companyNumber + " nicht.");
                    return 1;
                }

                cmc.SetCurrentCompany(company);
                cmc.LoadCompany(CancellationToken.None);
                cmc.SelectedYears = new ReadOnlyCollection<int>(cmc.CurrentCompany.StructureYears.ToList());
                cmc.NavigationContainer.FillFolderStructure(CancellationToken.None, cmc.CompleteCompanyStructure);

                Console.WriteLine("Mandant " + company.CompanyNumber + " " + cmc.CurrentCompany.Name + ", Jahre " + string.Join(", ", cmc.CurrentCompany.CompanyYears) + ", geladen: " + string.Join(", ", cmc.SelectedYears));
                Print(cmc.NavigationContainer.Root, 0);
                Console.WriteLine("Filtergruppen: " + string.Join(", ", cmc.NavigationContainer.Groups.Select(g => g.Title)));
                return 0;
            }
        }

        /// <summary>
        /// Der Kontainer der Anwendung mit den Diensten der Shell, die die Module erwarten, und beide Module initialisiert.
        /// </summary>
        private static IUnityContainer Bootstrap()
        {
            IUnityContainer container = new UnityContainer();
            container.AddNewExtension<ReaderWriterLockExtension>();
            var locator = new UnityServiceLocator(container);
            container.RegisterInstance<IServiceLocator>(locator);
            ServiceLocator.SetLocatorProvider(() => locator);
            container.RegisterInstance(Dispatcher.CurrentDispatcher);
            container.RegisterInstance(new BackgroundDispatcherService(Dispatcher.CurrentDispatcher));
            container.RegisterInstance(new ViewManagerExtensionMappings());
            container.RegisterType<IChannelFactoryWrapper, ChannelFactoryWrapper>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<INavigationContextProvider>(new NoNavigationContext());
            container.RegisterInstance<ILocalizedResourceProvider>(new LocalizedResourceProvider());
            var viewManager = new ViewManager(container);
            container.RegisterInstance<IViewManager>(viewManager);
            container.RegisterInstance(viewManager);
            container.RegisterInstance<IExceptionManager>(new ExceptionManager(viewManager));
            container.RegisterInstance<IBusyItemManager>(new Shell.BusyItemManager(container.Resolve<ILocalizedResourceProvider>()));
            container.RegisterInstance<IHelpProvider>(new Shell.HelpProvider());
            container.RegisterType<IRibbon, Ribbon>(new HierarchicalLifetimeManager());
            container.RegisterInstance<ISplashScreen>(new SplashScreen());
            container.RegisterInstance(new WindowPositionService());
            container.RegisterType<INavigationWindowManager, NavigationWindowManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<INavigationWindowInitializer, NavigationWindowInitializer>();
            container.RegisterType<IAccessControlCmc, AccessControlCmcClient>(new ContainerControlledLifetimeManager());
            container.RegisterType<ISettingCmc, SettingCmcClient>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<ILicensingCmc>(new Licensing.LicensingCmc());
            container.RegisterInstance<IPrincipalCmc>(new Licensing.PrincipalCmc());
            container.RegisterInstance<IClipboardManager>(new ClipboardManager());
            container.RegisterType<IActiveDocumentService, ActiveDocumentService>(new ContainerControlledLifetimeManager());
            container.RegisterInstance(new LegacySrpConfiguration());
            Version version = typeof(Program).Assembly.GetName().Version;
            container.RegisterInstance(new VersionPoco { Jahr = version.Major, Version = version.Minor, Build = version.Build });
            var modules = new ModuleManager();
            modules.AddModule(LegacyVbModule.ModuleName, () => new LegacyVbModule(container));
            foreach (string moduleName in DocumentApplications)
            {
                modules.AddModule(moduleName, () => new DocumentApplicationModule(container, moduleName));
            }

            container.RegisterInstance<Microsoft.Practices.Composite.Modularity.IModuleManager>(modules);
            container.RegisterType<IViewModel, FileSystemBrowserViewModel>(FileSystemBrowserViewModel.ViewName);
            ShellWindows.Register(container);

            new NavigationModule(container).Initialize();
            new AllgemeinModuleWithoutWpfOnMono(container).Initialize();
            container.RegisterType<IViewModel, YearForwardViewModel>("Daltetec.Pelriro.Shared.Core.Allgemein.YearForward");
            // The shell's regions, made once the modules have registered their region behaviours.
            container.RegisterInstance<Microsoft.Practices.Composite.Regions.IRegionManager>(new RegionManager(container, null, "WindowRegion", "RibbonWindowRegion", "DocumentRegion"));
            return container;
        }

        /// <summary>The document applications of the module catalog: the modules the server's document templates name.</summary>
        private static readonly string[] DocumentApplications =
        {
            "Daltetec.Pelriro.Client.Modules.Bilanz", "Daltetec.Pelriro.Client.Modules.Kontenblatt", "Daltetec.Pelriro.Client.Modules.Umsatzsteuer",
            "Daltetec.Pelriro.Client.Modules.Freigabe", "Daltetec.Pelriro.Client.Modules.Datenschutz"
        };

        private static void Print(NavigationItemViewModelBase item, int depth)
        {
            var register = item as RegisterViewModelBase;
            Console.WriteLine(new string(' ', 2 * depth) + (register != null ? "+ " : "- ") + item.Title);
            if (register != null)
            {
                foreach (NavigationItemViewModelBase child in register.Items)
                {
                    Print(child, depth + 1);
                }
            }
        }

        /// <summary>
        /// The module as it is; on Mono without the product-information pane, whose view model needs PresentationFramework.
        /// </summary>
        private sealed class AllgemeinModuleWithoutWpfOnMono : AllgemeinModule
        {
            public AllgemeinModuleWithoutWpfOnMono(IUnityContainer container)
                : base(container)
            {
            }

            protected override void RegisterProductInfo()
            {
                if (Type.GetType("Mono.Runtime") == null)
                {
                    base.RegisterProductInfo();
                    InstallProductInformation();
                }
            }

            /// <summary>
            /// As the host's setup does: the release notes the shell ships (Produktinformation beside the program) go into
            /// the product-information folder that the OEM resources name.
            /// </summary>
            private static void InstallProductInformation()
            {
                string folder = ProductInfoViewModel.GetProgramDataFolder(OemResources.ResourceManager.GetString("ProduktinformationPfad"));
                Directory.CreateDirectory(folder);
                foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Produktinformation")))
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
                }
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
