/*
 * Toggles the release state of a document link between LocalAccess and TransmitionAccess through
 * the navigation model cache. The view model is updated only when the cache reports success. A
 * failed release leaves the view model unchanged and shows the users whose links block the change.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  public class ReleaseDocumentCommand : CommandBase<DocumentViewModel>
  {
    public ReleaseDocumentCommand(DocumentViewModel dvm, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
      : base(dvm, viewManager, localizedResourceProvider)
    {
    }
    
    #region Methods and Properties

    /// <summary>
    /// Only DocumentLink entries qualify, and among them only those not released as
    /// SymbLinkOnWebAccess.
    /// </summary>
    public override bool CanExecuteImpl(object parameter)
    {
      // "Hidden" document links are not sharable
      return ViewModel.DocumentPoco.ReleaseType != ReleaseType.SymbLinkOnWebAccess &&
              ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.DocumentLink;
    }

    public override void ExecuteImpl(object parameter)
    {
      // Starts from LocalAccess, so any current release type other than the two toggled ones ends
      // up requesting LocalAccess.
      ReleaseType releaseType = ReleaseType.LocalAccess;
      if (ViewModel.DocumentPoco.ReleaseType == ReleaseType.TransmitionAccess)
        releaseType = ReleaseType.LocalAccess;
      else if (ViewModel.DocumentPoco.ReleaseType == ReleaseType.LocalAccess)
        releaseType = ReleaseType.TransmitionAccess;

      INavigationCmc navigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
      
      // The cache decides whether the change is allowed and reports the blocking users when it is
      // not.
      ReleaseDocumentResult result = navigationCmc.TryReleaseDocument(releaseType, ViewModel.DocumentPoco, false);

      if (result.Successful)
      {
        // The release type is set before the context menu state and the icon are refreshed, since
        // both are derived from it.
        ViewModel.ReleaseType = releaseType;
        ViewModel.SetCheckedStateOfContextMenuViewModel();
        ViewModel.SetIcon(null);
      }
      else
      {
        // When going back to LocalAccess fails, the context menu check state is re-synchronized
        // with the view model, whose release type is left unchanged.
        if (releaseType == ReleaseType.LocalAccess)
          ViewModel.SetCheckedStateOfContextMenuViewModel();

        // The plural text is used for more than one blocking user and the singular text otherwise;
        // the user list is passed as the message argument.
        ViewManager.ShowLocalizedMessageBox(LocalizedResourceProvider, "DialogTitle_ReleaseDocument"
          , result.UsersWithLinkToDocument.Count > 1 ? "DialogText_ReleaseDocument" : "DialogText_ReleaseDocument_Single", DialogButtonsKind.Ok, DialogImageKind.Warning, result.UsersWithLinkToDocument.GetReleasedDocumentString());
      }
    }

    #endregion

  }
}
