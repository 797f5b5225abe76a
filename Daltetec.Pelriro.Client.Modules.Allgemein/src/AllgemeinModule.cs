/*
 * The Prism module "Allgemein": registers the module's client caches, the feed provider and its view
 * models in the shell's container. The host's IViewManager opens a view model by its view name
 * (AllgemeinViewNames), resolving IViewModel under that name.
 */
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection;
using Daltetec.Pelriro.Client.Modules.Allgemein.Ansprechpartner;
using Daltetec.Pelriro.Client.Modules.Allgemein.Bank;
using Daltetec.Pelriro.Client.Modules.Allgemein.CompanyTemplateSelection;
using Daltetec.Pelriro.Client.Modules.Allgemein.ExternalApplications;
using Daltetec.Pelriro.Client.Modules.Allgemein.Help;
using Daltetec.Pelriro.Client.Modules.Allgemein.Kommunikation;
using Daltetec.Pelriro.Client.Modules.Allgemein.Land;
using Daltetec.Pelriro.Client.Modules.Allgemein.Ort;
using Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo;
using Daltetec.Pelriro.Shared.Core.Allgemein.Bank;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;
using Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications;

namespace Daltetec.Pelriro.Client.Modules.Allgemein
{
    /// <summary>
    /// Built by the container, which injects itself. Initialize then fills that same container, so
    /// every client and view model registered here resolves its own dependencies from it.
    /// </summary>
    public class AllgemeinModule : IModule
    {
        private readonly IUnityContainer _Container;

        public AllgemeinModule(IUnityContainer container)
        {
            _Container = container;
        }

        /// <summary>
        /// Registers the shared clients first, then the view models by view name, then the
        /// product-info part through a virtual method, so a derived module can change or drop that
        /// part.
        /// </summary>
        public void Initialize()
        {
            // A ContainerControlledLifetimeManager keeps one instance per container. Every view
            // model therefore gets the same client, and the lists each client keeps are read from
            // the server once, not once per view.
            _Container.RegisterType<IBasisStammdatenCmc, BasisStammdatenCmcClient>(new ContainerControlledLifetimeManager());
            _Container.RegisterType<IBankCmc, BankCmcClient>(new ContainerControlledLifetimeManager());
            _Container.RegisterType<IExternalApplicationsCmc, ExternalApplicationsCmcClient>(new ContainerControlledLifetimeManager());
            _Container.RegisterType<IProduktinformationCmc, ProduktinformationCmcClient>(new ContainerControlledLifetimeManager());
            _Container.RegisterType<ICompanyTemplateSelection, CompanyTemplateSelectionClient>(new ContainerControlledLifetimeManager());
            // Registered without a name or lifetime manager, so each resolve creates a new
            // HelpViewModel; it cannot be reached through a view name.
            _Container.RegisterType<HelpViewModel>();

            // Named registrations with the default transient lifetime: each opening of a view name
            // builds a new view model. A name must be unique here, since a second registration
            // under it would replace the first.
            _Container.RegisterType<IViewModel, AnsprechspartnerListeViewModel>(AllgemeinViewNames.Ansprechpartner);
            _Container.RegisterType<IViewModel, KommunikationListeViewModel>(AllgemeinViewNames.Kommunikation);
            _Container.RegisterType<IViewModel, BankkontoListeViewModel>(AllgemeinViewNames.Bankkonto);
            _Container.RegisterType<IViewModel, BankDialogViewModel>(AllgemeinViewNames.Bank);
            _Container.RegisterType<IViewModel, OrtListeViewModel>(AllgemeinViewNames.Ort);
            _Container.RegisterType<IViewModel, LandListeViewModel>(AllgemeinViewNames.Land);
            _Container.RegisterType<IViewModel, CompanyTemplateSelectionViewModel>(AllgemeinViewNames.CompanyTemplateSelection);
            _Container.RegisterType<IViewModel, ExternalApplicationViewModel>(AllgemeinViewNames.ExternalApplication);
            RegisterProductInfo();
        }

        /// <summary>
        /// Der Produktinformationsbereich (seine Dokumente sind WPF-FlowDocuments).
        /// </summary>
        protected virtual void RegisterProductInfo()
        {
            // One provider per container, shared by every ProductInfoViewModel.
            _Container.RegisterType<RssFeedFlowDocumentProvider>(new ContainerControlledLifetimeManager());
            _Container.RegisterType<IViewModel, ProductInfoViewModel>(AllgemeinViewNames.ProductInfo);
        }
    }
}
