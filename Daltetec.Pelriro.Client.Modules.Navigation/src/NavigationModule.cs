/*
 * Registers the navigation module's types with the Unity container when Prism initializes the
 * module. Container-controlled registrations give one shared instance for the whole application.
 * Hierarchical registrations give one instance per child container, so each company window has its
 * own navigation state, managers, command and events. Registrations with no lifetime manager
 * create a new object on every resolve. Named registrations let views and region behaviours be
 * found by key, so nothing here can be resolved before Initialize has run.
 */
using System.Windows.Input;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Client.Modules.Navigation.RecentDocuments;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Das Prism-Modul der Navigation. Anwendungsweit gibt es ein CompaniesCmc und die Liste der zuletzt verwendeten
    /// Einträge; alles übrige gilt je Mandantenfenster: der Host gibt jedem Fenster einen Unterkontainer, in dem
    /// NavigationCmc, Navigationsbereich, Such- und Einfügeregeln und die Ereignisse einmal existieren.
    /// </summary>
    public class NavigationModule : IModule
    {
        /// <summary>
        /// The container Prism injects into the module, into which every registration below is
        /// written.
        /// </summary>
        private readonly IUnityContainer _Container;

        public NavigationModule(IUnityContainer container)
        {
            _Container = container;
        }

        public void Initialize()
        {
            // Container-controlled lifetime keeps one companies cache and one recent-documents
            // cache, shared by every company window.
            _Container.RegisterType<ICompaniesCmc, CompaniesCmc>(new ContainerControlledLifetimeManager());
            _Container.RegisterType<IRecentDocumentItemCmc, RecentDocumentItemCmcClient>(new ContainerControlledLifetimeManager());

            // je Mandantenfenster
            _Container.RegisterType<INavigationCmc, NavigationCmc>(new HierarchicalLifetimeManager());
            // With hierarchical lifetime, resolving from a window's child container yields that
            // window's own placement manager rather than a shared one.
            _Container.RegisterType<INavigationItemPlacementManager, NavigationPlacementManager>(new HierarchicalLifetimeManager());
            _Container.RegisterType<NavigationSearchManager>(new HierarchicalLifetimeManager());
            _Container.RegisterType<NavigationContainerViewModel, LegacyNavigationContainerViewModel>(new HierarchicalLifetimeManager());
            _Container.RegisterType<RecentUsedViewModel>(new HierarchicalLifetimeManager());
            _Container.RegisterType<ICommand, DatenschutzCommand>("DatenschutzCommand", new HierarchicalLifetimeManager());
            // Each child container holds its own event instances, so subscribers in one company
            // window do not receive events published in another.
            _Container.RegisterType<FolderStructureChangedEvent>(new HierarchicalLifetimeManager());
            _Container.RegisterType<FolderStructureInitializedEvent>(new HierarchicalLifetimeManager());
            _Container.RegisterType<SelectedYearChangedEvent>(new HierarchicalLifetimeManager());
            _Container.RegisterType<DocumentClosedEvent>(new HierarchicalLifetimeManager());
            _Container.RegisterType<NavigationWindowClosingEvent>(new HierarchicalLifetimeManager());
            _Container.RegisterType<NavigationWindowClosedEvent>(new HierarchicalLifetimeManager());

            // Knoten des Baums, Filtergruppen des Navigationsbereichs
            _Container.RegisterType<RegisterViewModelBase, RegisterViewModel>();
            // No lifetime manager is given, so each resolve creates a fresh view model, one for
            // each tree node.
            _Container.RegisterType<DocumentViewModelBase, DocumentViewModel>();
            // The factory resolves INavigationCmc from the container doing the resolve, so a
            // filter group built in a window's child container gets that window's navigation
            // cache; the third argument is always null.
            _Container.RegisterType<FilterGroupViewModelBase>(new InjectionFactory(c => new FilterGroupViewModel(c.Resolve<IServiceLocator>(), c.Resolve<INavigationCmc>(), null)));

            // Ansichten nach Schlüssel
            _Container.RegisterType<IViewModel>("MainWindowContent", new InjectionFactory(c => c.Resolve<NavigationContainerViewModel>()));
            // These names are the keys used to look up the views, so a resolve must use exactly
            // the same string.
            _Container.RegisterType<IViewModel, SearchDocumentViewModel>("NavigationModuleSearchView");
            _Container.RegisterType<IViewModel, ApplyFilterGroupsViewModel>("NavigationModuleApplyFilterGroupsView");
            _Container.RegisterType<IViewModel, AddDocumentTemplateViewModel>("AddDocumentTemplate");
            _Container.RegisterType<IViewModel, AddRegisterViewModel>("AddRegister");
            _Container.RegisterType<IViewModel, LinkPropertiesViewModel>("NavigationModuleLinkProperiesView");

            // Regionen
            _Container.RegisterType<IRegionBehavior, RibbonWindowRegionBehavior>("RibbonWindowRegion");
        }
    }
}
