/*
 * Decides whether the clipboard's navigation item may be pasted, or pasted as a link, under the
 * view model's document, and performs the placement. CanExecuteImpl is a quick gate: the clipboard
 * must hold an item from the current company, link rules must match, and the placement manager
 * must agree. ExecuteImpl runs a fuller ValidateNewParent pass that collects each failure as a
 * flag. If no flag is set, it checks Move access, places the document and clears the clipboard.
 * Otherwise ShowMessageForResult turns the flags into one warning dialog.
 */
using System;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  public class PasteDocumentCommand : CommandBase<NavigationItemViewModelBase>
  {
    private IClipboardManager _ClipboardManager;
    private INavigationItemPlacementManager _NavigationItemPlacementManager;
    /// <summary>
    /// Set once per command instance; selects link-paste rules in validation, in the messages and
    /// in the final PlaceDocument call.
    /// </summary>
    private bool _PasteLink;
    private INavigationCmc _NavigationCmc;
    private IAccessControlCmc _AccessControlCmc;
    private IExceptionManager _ExceptionManager;

    public PasteDocumentCommand(NavigationItemViewModelBase vm, bool pasteLink, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
      : base(vm, viewManager, localizedResourceProvider)
    {
      _AccessControlCmc = ServiceLocator.GetInstance<IAccessControlCmc>();
      _ExceptionManager = ServiceLocator.GetInstance<IExceptionManager>();
      _NavigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
      _ClipboardManager = ServiceLocator.GetInstance<IClipboardManager>();
      _NavigationItemPlacementManager = ServiceLocator.GetInstance<INavigationItemPlacementManager>();
      _PasteLink = pasteLink;
    }

    #region Methods and Properties

    /// <summary>
    /// Re-reads the clipboard on every query, so the command's enabled state follows whatever was
    /// copied or cut most recently.
    /// </summary>
    public override bool CanExecuteImpl(object parameter)
    {
      ClipboardInformation<NavigationItemViewModelBase> clipboardInfo = _ClipboardManager.Get<NavigationItemViewModelBase>();

      if (clipboardInfo == null)
        return false;

      // Items copied while another company was current are never pasteable.
      if (clipboardInfo.Company.CompanyNumber != _NavigationCmc.CurrentCompany.CompanyNumber)
        return false;

      bool canExcecute = true;

      if (_PasteLink)
      {
        canExcecute &= clipboardInfo.Item.DocumentPoco.FolderStructureType == FolderStructureType.DocumentLink;
        // The OR comes after the AND, so an item released as SymbLinkOnWebAccess passes here even
        // if it is not a DocumentLink.
        canExcecute |= clipboardInfo.Item.DocumentPoco.ReleaseType == ReleaseType.SymbLinkOnWebAccess;
      }
      else
      {
        // A normal paste refuses SymbLinkOnWebAccess items.
        canExcecute &= clipboardInfo.Item.DocumentPoco.ReleaseType != ReleaseType.SymbLinkOnWebAccess;
      }

      // The final placement check is combined with the flags above, so it can only narrow the
      // result; the trailing false is the same flag position where ExecuteImpl passes _PasteLink
      // to PlaceDocument.
      canExcecute &= _NavigationItemPlacementManager.CanPlaceDocument(ViewModel.DocumentPoco, clipboardInfo.Item.DocumentPoco, clipboardInfo.Action, false);

      return canExcecute;
    }

    /// <summary>
    /// The clipboard is read again here rather than reusing the CanExecuteImpl result, and
    /// ValidateNewParent repeats checks that CanExecuteImpl does not make.
    /// </summary>
    public override void ExecuteImpl(object parameter)
    {
      // Get clipboard information
      ClipboardInformation<NavigationItemViewModelBase> clipboardInfo = _ClipboardManager.Get<NavigationItemViewModelBase>();

      // Ok is the value ValidateNewParent starts from before any failing check ORs in its flag.
      ValidationResult result = ValidateNewParent(clipboardInfo);

      if (result == ValidationResult.Ok)
      {
        // get the item that should be pasted/linked
        NavigationItemViewModelBase newItemViewModel = clipboardInfo.Item;

        // Move access is checked only after validation succeeds; if it is denied, nothing is
        // placed, yet the clipboard is still reset below.
        if (IsAccessAllowed(newItemViewModel))
        {
          // Set order, so that the new entry isn't at the first position
          int orderId = ViewModel.DocumentPoco.FolderStructureType.EqualsAny<FolderStructureType>(FolderStructureType.Register, FolderStructureType.Year) ? 0 : (ViewModel.DocumentPoco.OrderId + 1);

          // The orderId computed above puts the entry first under a Register or Year parent;
          // otherwise it goes right after the target, e.g. target OrderId 4 gives 5.
          INavigationItemPlacementManager placementManager = ServiceLocator.GetInstance<INavigationItemPlacementManager>();

          // Place the document in the new parent.
          placementManager.PlaceDocument(ViewModel.DocumentPoco, newItemViewModel.DocumentPoco, clipboardInfo.Action, orderId, _PasteLink);
        }

        // Clearing the clipboard makes CanExecuteImpl return false until something new is copied.
        _ClipboardManager.Reset<NavigationItemViewModelBase>();
      }
      else
      {
        ShowMessageForResult(result);
      }
    }

    /// <summary>
    /// Links are checked against their DocumentTemplate through the ServiceLocator overload, while
    /// any other item is checked as the document itself.
    /// </summary>
    private bool IsAccessAllowed(NavigationItemViewModelBase navigationItem)
    {
      if (navigationItem.DocumentPoco.FolderStructureType == FolderStructureType.DocumentLink)
        return _AccessControlCmc.IsAccessAllowed(ServiceLocator, null, AccessControlPermissions.Move, 
          _NavigationCmc.CurrentCompany, navigationItem.DocumentPoco.DocumentTemplate, _ExceptionManager);
      else
        return _AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Move, _NavigationCmc.CurrentCompany, 
          navigationItem.DocumentPoco, _ExceptionManager);
    }

    /// <summary>
    /// Builds one message holding a line for each flag set in result, then shows it as a warning
    /// with an Ok button.
    /// </summary>
    private void ShowMessageForResult(ValidationResult result)
    {
      string message = string.Empty;

      CheckResult(result, ValidationResult.NoPermission, ref message);

      // SingleInstance is only reported for a normal paste; ValidateNewParent also sets it only in
      // that mode.
      if (!_PasteLink)
      {
        CheckResult(result, ValidationResult.SingleInstance, ref message);
      }
      CheckResult(result, ValidationResult.WrongYear, ref message);
      CheckResult(result, ValidationResult.WrongParent, ref message);


      // Only the title depends on the mode; the body key "DialogText_Paste" receives the collected
      // lines as its argument.
      string dialogTitle = _PasteLink ? "DialogTitle_PasteLink" : "DialogTitle_Paste";

      ViewManager.ShowLocalizedMessageBox(LocalizedResourceProvider, dialogTitle
        , "DialogText_Paste", DialogButtonsKind.Ok, DialogImageKind.Warning, message);
    }

    private void CheckResult(ValidationResult result, ValidationResult resultToCheck, ref string message)
    {
      // A flag test, so several results can be reported at once; the resource key is built from
      // the enum name, e.g. WrongYear gives "DialogText_Paste_WrongYear".
      if ((result & resultToCheck) == resultToCheck)
        message += LocalizedResourceProvider.GetStringFromLocalResource(string.Format("DialogText_Paste_{0}", resultToCheck)) + Environment.NewLine;
    }

    /// <summary>
    /// Runs every check without stopping early, so the returned value can combine several failure
    /// flags.
    /// </summary>
    private ValidationResult ValidateNewParent(ClipboardInformation<NavigationItemViewModelBase> clipboardInfo)
    {
      NavigationItemViewModelBase newItemViewModel = clipboardInfo.Item;
      ValidationResult result = ValidationResult.Ok;

      // Copying a single-instance template would create a second instance, whereas a cut moves the
      // existing one.
      if (!_PasteLink && newItemViewModel.DocumentPoco.DocumentTemplate.IsSingleInstance && clipboardInfo.Action == ClipboardAction.Copy)
        result |= ValidationResult.SingleInstance;

      // A normal paste must stay within the target's calendar year unless the item is an internal
      // link.
      if (!_PasteLink && ViewModel.DocumentPoco.CalendarYear != newItemViewModel.DocumentPoco.CalendarYear && !newItemViewModel.DocumentPoco.IsInternalLink())
        result |= ValidationResult.WrongYear;

      if (!this.CheckPermission(newItemViewModel.DocumentPoco))
        result |= ValidationResult.NoPermission;

      if (!CheckParent(newItemViewModel.DocumentPoco, ViewModel.DocumentPoco))
        result |= ValidationResult.WrongParent;

      return result;
    }

    /// <summary>
    /// Returns false only when the pasted document is a Register that appears in the ancestor chain
    /// of the target, including the target itself.
    /// </summary>
    internal static bool CheckParent(DocumentPoco document, IDocument mainparent)
    {
      if (document.FolderStructureType == FolderStructureType.Register)
      {
        DocumentPoco parent = (DocumentPoco)mainparent;
        // Walks upward, e.g. pasting register A into its child B: B does not match, then A matches
        // and false is returned; a chain that reaches null returns true.
        while (parent != null)
        {
          // if the new parent equals the item to paste the paste is not allowed
          if (parent.Equals(document))
            return false;

          // Assumes every ancestor is a DocumentPoco, because of the cast.
          parent = (DocumentPoco)parent.Parent;
        }
      }

      return true;
    }

    private bool CheckPermission(DocumentPoco poco)
    {
      // Short-circuits to true when the target has an empty IdRegister or the item is a web-access
      // symbolic link; otherwise both the structure-change function right and Change access on the
      // target document are required.
      return ViewModel.DocumentPoco.IdRegister == Guid.Empty ||
        poco.ReleaseType == ReleaseType.SymbLinkOnWebAccess ||
        (_AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Change, _NavigationCmc.CurrentCompany,
        FunctionPermissionResourceIds.Aktenstruktur_aendern, null) &&
        _AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Change, _NavigationCmc.CurrentCompany,
        ViewModel.DocumentPoco, null)
      );
    }

    #endregion
  }
}
