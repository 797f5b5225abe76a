/*
 * Opens the DocuWare search application and runs an archive search for the selected navigation
 * document. StartDocuwareRecherche reuses a running search application and starts its document
 * again. If none is running, it opens the search entry from the tree, first creating that entry
 * when it does not exist yet. ExecuteImpl then passes the application view model and the selected
 * document to the legacy initializer. Availability depends on a module license that is queried
 * once per command instance.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using System;
using System.Linq;
using Daltetec.Framework.Shared.Core.BasicServices;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  public class SearchDocuwareArchiveCommand : CommandBase<NavigationItemViewModelBase>
  {

    #region Const

    /// <summary>
    /// Default RegisterId for the Rootnode "Transfer > Druck"
    /// </summary>
    private const int REGISTER_ID_TRANSFER_DRUCK = 33;

    #endregion

    #region Members

    private ILicensingCmc _LicensingCmc;
    private INavigationCmc _NavigationCmc;

    #endregion

    #region Constructors

    /// <summary>
    /// Unlike the other commands, this one gets both caches injected instead of resolving them
    /// through ServiceLocator.
    /// </summary>
    public SearchDocuwareArchiveCommand(NavigationItemViewModelBase dvm, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider, ILicensingCmc licCmc, INavigationCmc navCmc)
      : base(dvm, viewManager, localizedResourceProvider)
    {
      _LicensingCmc = licCmc;
      _NavigationCmc = navCmc;
    }

    #endregion


    #region Methods and Properties


    /// <summary>
    /// Null until the first CanExecuteImpl call, which stores the license answer; later calls reuse
    /// it.
    /// </summary>
    private bool? IsDocuwareLicensed;


    public override bool CanExecuteImpl(object parameter)
    {
      if (!IsDocuwareLicensed.HasValue)
        IsDocuwareLicensed = _LicensingCmc.IsModuleLicensed("Docuware-Anbindung");

      // Year nodes never offer the search, even when the module is licensed.
      return ViewModel.DocumentPoco.FolderStructureType != FolderStructureType.Year && IsDocuwareLicensed.Value;
    }

    /// <summary>
    /// StartDocuwareRecherche must run first, because the search needs the running application's
    /// view model.
    /// </summary>
    public override void ExecuteImpl(object parameter)
    {
      // Get the DocumentViewModel
      IBusinessApplicationViewModel viewModel = StartDocuwareRecherche();

      // Do the archive search
      ILegacyBusinessApplicationInitializer initializer = (ILegacyBusinessApplicationInitializer)ServiceLocator.GetInstance<IBusinessApplicationInitializer>(
        "Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB");
      // The initializer is resolved by name and cast to the legacy interface before the search is
      // started.
      initializer.DoArchivRecherche(viewModel, ViewModel.DocumentPoco);
    }


    /// <summary>
    /// Starts the DocuWare-Application
    /// </summary>
    private IBusinessApplicationViewModel StartDocuwareRecherche() 
    {
      // FingerprintId of theDocuWare-Recherche
      IBusinessApplicationViewModel retVal = _NavigationCmc.FindStartedBusinessApplication(document => 
        document.DocumentTemplate.ApplicationId.ToInteger() == 1102 && // DocuWare
        document.DocumentTemplate.DocumentTemplateKey == 1); // Recherche

      // No running search application was found, so one is opened from its tree entry.
      if (retVal == null)
      {
        // Find documentViewModel
        DocumentViewModel vm = _NavigationCmc.FindViewModel(document => 
          document.DocumentTemplate.ApplicationId.ToInteger() == 1102 && // DocuWare
          document.DocumentTemplate.DocumentTemplateKey == 1) as DocumentViewModel; // Recherche
        // No tree entry exists, so one is created under a suitable parent.
        if (vm == null)
        {
          // Document does not exst, create the document, append it to the Tree
          IDocument parent = _NavigationCmc.FindDocument(document => 
            document.FolderStructureType == FolderStructureType.Register && 
            ((DocumentPoco)document).IdRegister == REGISTER_ID_TRANSFER_DRUCK.ToGuid() &&
            ((DocumentPoco)document).CalendarYear == 0);
          // The fixed register is converted to a Guid and must have CalendarYear 0; when it is
          // missing, a year-independent fallback parent is searched.
          if (parent == null)
          {
            // Register "Dokumenttransfer" does not exist
            System.Collections.ObjectModel.ReadOnlyCollection<IDocument> allDocuments = new System.Collections.ObjectModel.ReadOnlyCollection<IDocument>(new System.Collections.Generic.List<IDocument>());
            // The candidate set is Register and Year nodes with CalendarYear 0.
            allDocuments = _NavigationCmc.FindAllDocuments(document => (document.FolderStructureType == FolderStructureType.Register || document.FolderStructureType == FolderStructureType.Year) &&
              ((DocumentPoco)document).CalendarYear == 0);
            // Prefers the Year node whose name equals the localized "Jahresunabhaengig" resource;
            // otherwise the first Register or Year candidate is used.
            parent = allDocuments
              .FirstOrDefault(document => document.FolderStructureType == FolderStructureType.Year && document.DocumentName == this.LocalizedResourceProvider.GetString("Jahresunabhaengig", "Daltetec.Pelriro.Client.Modules.Startup.NavigationResources"));

            // Year_Miscellaneous does not exst
            if (parent == null)
            {
              // search for any Register or Year-Node
              parent = allDocuments.FirstOrDefault(document => 
                document.FolderStructureType == FolderStructureType.Register ||
                document.FolderStructureType == FolderStructureType.Year);
            }
          }
          // The entry is created without initialization and without selecting it in the tree.
          _NavigationCmc.CreateNewFolderStructureEntry(parent, new CreateDocumentParameters()
          {
            ApplicationId = 1102.ToGuid(), // DocuWare_Plugin
            CalendarYear = 0,
            DocumentLocation = DocumentLocation.Online,
            DocumentName = "Docuware Recherche",
            DocumentTemplateKey = 1,
            InitializeDocument = false,
            SelectDocumentInTree = false
          });
          // The new entry is looked up with the same predicate used for the first lookup.
          vm = _NavigationCmc.FindViewModel(document =>
            document.DocumentTemplate.ApplicationId.ToInteger() == 1102 && // DocuWare
            document.DocumentTemplate.DocumentTemplateKey == 1) as DocumentViewModel; // Recherche
        }
        // Opening the entry starts the application, which the following lookup relies on.
        vm.OpenCommand.Execute(null);
        retVal = _NavigationCmc.FindStartedBusinessApplication(document =>
            document.DocumentTemplate.ApplicationId.ToInteger() == 1102 && // DocuWare
            document.DocumentTemplate.DocumentTemplateKey == 1); // Recherche;

      }
      else
      {
        // The search application is already running, so its document is started again.
        if (retVal != null && retVal.DocumentPoco != null) this._NavigationCmc.StartDocument(retVal.DocumentPoco);
      }
      // After the opening path, the result is whatever FindStartedBusinessApplication returns.
      return retVal;

    }
    #endregion
  }
}
