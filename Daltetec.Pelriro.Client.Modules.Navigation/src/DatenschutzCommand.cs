/*
 * Opens the GDPR dashboard, or brings it forward if it is already running, as a document of
 * application 1000027 with template key _DokVKey. CanExecute asks the licensing cache once and
 * caches the answer. It returns false only while navigation is not ready. On execution, a started
 * business application with that id and key is reused, and its view is reactivated when inactive.
 * Otherwise a transient template and document are built on the first project or database entry
 * with CalendarYear 0 and opened through a newly resolved DocumentViewModelBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class DatenschutzCommand : ICommand
    {
        #region Felder
        private ILicensingCmc _LicensingCmc;
        private INavigationCmc _NavigationCmc;

        /// <summary>
        /// Nullable so that the licence query runs only on the first CanExecute call; null means it
        /// has not been asked yet.
        /// </summary>
        private bool? IsDatenschutzLicensed;

        private IViewManager _ViewManager;
        private ILocalizedResourceProvider _LocalizedResourceProvider;
        private IServiceLocator _ServiceLocator;

        /// <summary>
        /// The same key finds a running dashboard and is written into a new template, so both paths
        /// match the same instance.
        /// </summary>
        private int _DokVKey = 1;

        #endregion

        #region Konstruktor

        public DatenschutzCommand(IViewManager viewManager,
                                        ILocalizedResourceProvider localizedResourceProvider,
                                        IServiceLocator serviceLocator)
        {
            _ViewManager = viewManager;
            _LocalizedResourceProvider = localizedResourceProvider;
            _ServiceLocator = serviceLocator;

            _LicensingCmc = _ServiceLocator.GetInstance<ILicensingCmc>();
            _NavigationCmc = _ServiceLocator.GetInstance<INavigationCmc>();
        }
        #endregion Konstruktor

        #region ICommand Members

        /// <summary>
        /// Handlers are discarded, so this command never notifies bound controls; CanExecute is
        /// evaluated again only when the UI queries it on its own.
        /// </summary>
        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        bool ICommand.CanExecute(object parameter)
        {
            if (!IsDatenschutzLicensed.HasValue)
            {
                IsDatenschutzLicensed = _LicensingCmc.IsModuleLicensed("dsgvo");
            }
            // With a null navigation cache the check is skipped and the command stays enabled.
            if ((_NavigationCmc != null) && !_NavigationCmc.NavigationReady())
            {
                return false;
            }
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            StartDSGVODashboard();
        }

        private void StartDSGVODashboard()
        {
            // Matches on the application id as an integer (1000027) and on the template key.
            IBusinessApplicationViewModel vm = _NavigationCmc.FindStartedBusinessApplication(s=>s.DocumentTemplate.ApplicationId.ToInteger()==1000027 && s.DocumentTemplate.DocumentTemplateKey==_DokVKey);

            if (vm == null)
            {
                IReadOnlyCollection<IDocument> allDocsNoFolders = new ReadOnlyCollection<IDocument>(new List<IDocument>());

                  // Only project or database entries with CalendarYear 0 qualify; this replaces
                  // the empty collection created just above.
                  allDocsNoFolders = _NavigationCmc.FindAllDocuments(d => (d.FolderStructureType ==  FolderStructureType.Project || d.FolderStructureType ==  FolderStructureType.Database) && ((DocumentPoco)d).CalendarYear == 0);
                
                //Immer in dem ersten gewählten Projekt eine Datenschutzmappe öffnen
                DocumentPoco docPoco = allDocsNoFolders.FirstOrDefault(d => d.FolderStructureType == FolderStructureType.Project || d.FolderStructureType == FolderStructureType.Database) as DocumentPoco;
                // No qualifying entry: the method returns without opening anything.
                if (docPoco == null)
                {
                    return;
                }
                string moduleName = string.Empty;
                // The module name stays empty unless the callback assigns it.
                _ServiceLocator.ExecuteChannelAction<INavigationService>(service =>
                {
                    moduleName = service.GetModuleNameByAppId(1000027);
                });

                // Template built in memory with Guid.Empty as id, marked single-instance and not a
                // folder.
                DocumentTemplatePoco doctemplate = new DocumentTemplatePoco();
                doctemplate.ApplicationId = 1000027.ToGuid();
                doctemplate.DocumentTemplateKey = _DokVKey;
                doctemplate.IsFolder = false;
                doctemplate.ModuleName = moduleName;
                doctemplate.DisplayName = "DSGVO-Dashboard";
                doctemplate.IsSingleInstance = true;
                doctemplate.ResxKeyImage = "DokumentVerwendet_Icon";

                doctemplate.Id = Guid.Empty;

                // The dashboard document is attached to the first matching project's folder
                // structure but kept out of the tree.
                var _NewDocumentPoco = new DocumentPoco
                    {
                        IdDocumentInfo = System.Guid.NewGuid(),
                        IdFolderStructure = docPoco.IdFolderStructure,
                        DocumentSettings = null,
                        DocumentName = doctemplate.DisplayName,
                        DocumentTemplate = doctemplate,
                        CalendarYear = 0,
                        DocumentNotInNavigation = true
                    };

                                DocumentViewModelBase newDocVM  = null;
                                // A fresh view model is initialised with the new document and its
                                // own container view model, then opened through its OpenCommand.
                                newDocVM = _ServiceLocator.GetInstance<DocumentViewModelBase>();
                                newDocVM.InizializeDocumentProperties(CancellationToken.None, _NewDocumentPoco, newDocVM.NavigationItemContainerViewModel);
                                newDocVM.OpenCommand.Execute(null);

                
            }
            else if (vm != null)
            {
                // A running application without a DocumentPoco is left untouched.
                if (vm.DocumentPoco != null)
                {
                var  viewManager = _ServiceLocator.GetInstance<IViewManager>();
                // The view is identified by region, module name and folder structure id; only an
                // inactive view is reactivated, and an active one is left as it is.
                var viewState = viewManager.GetViewState("DocumentRegion", vm.DocumentPoco.DocumentTemplate.ModuleName, vm.DocumentPoco.IdFolderStructure);
                if (viewState == ViewState.Inactive)
                {
                   var  view = viewManager.ActivateView("DocumentRegion", vm.DocumentPoco.DocumentTemplate.ModuleName, vm.DocumentPoco.IdFolderStructure);
                }
                }
            }
        }
        #endregion ICommand Members

    }
}
