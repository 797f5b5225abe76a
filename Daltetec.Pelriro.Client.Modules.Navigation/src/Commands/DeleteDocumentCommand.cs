/*
 * Deletes a navigation item (a document, a register or a folder) after a chain of checks, and then
 * cleans up what depends on it. ExecuteImpl runs the checks in a fixed order, and the first one
 * that fails ends the command: permission, released-document references, a Yes/No confirmation,
 * and then closing any open document views. After that comes legacy deletion of linked documents,
 * removal of dependent linked documents, persisting the delete, and removing recent-document
 * entries and filter groups. GetDocumentViewModels flattens a register tree into its document view
 * models, and both the closing step and the legacy step use it. RemoveLinkedDocumentsInRegister
 * stores the RegisterLinks query, and RemoveLinkedDocuments reads it.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daltetec.Pelriro.Client.Modules.Navigation.Commands
{
    /// <summary>
    /// Delete document command implementation.
    /// </summary>
    public class DeleteDocumentCommand : CommandBase<NavigationItemViewModelBase>
    {
        #region Public Constructors

        /// <summary>
        /// Constructor to instantiate a new instance of the the <see cref="DeleteDocumentCommand"/> class.
        /// </summary>
        /// <param name="viewModel">The view model instance.</param>
        /// <param name="viewManager">The view manager instance.</param>
        /// <param name="localizedResourceProvider">The localized resource provider instance.</param>
        public DeleteDocumentCommand(NavigationItemViewModelBase viewModel, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
            : base(viewModel, viewManager, localizedResourceProvider)
        {
            // The access-control, exception and navigation services come from the global service
            // locator when the command is built. The command never replaces them after that.
            _AccessControlCmc = ServiceLocator.GetInstance<IAccessControlCmc>();
            _ExceptionManager = ServiceLocator.GetInstance<IExceptionManager>();
            _NavigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Determines whether the command can be executed with the specified parameter.
        /// </summary>
        /// <param name="parameter">Optional parameter to pass to the command.</param>
        /// <returns>True if the command can be executed with the specified parameter, otherwise false.</returns>
        public override bool CanExecuteImpl(object parameter)
        {
            // A released document can always be deleted here, whatever its position in the tree
            // and whatever the user's permissions are.
            if (ViewModel.DocumentPoco.ReleaseType == ReleaseType.ReleasedDocument)
            {
                return true;
            }

            // Any other item must not be the root, and the user needs Modify permission for the
            // structure-change function in the current company.
            return ViewModel.DocumentPoco.FolderStructureType != FolderStructureType.Root && _AccessControlCmc.IsAccessAllowed(principal: null, accessPermission: AccessControlPermissions.Modify, company: _NavigationCmc.CurrentCompany, functionPermissionId: FunctionPermissionResourceIds.Aktenstruktur_aendern);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Optional parameter to pass to the command.</param>
        public override void ExecuteImpl(object parameter)
        {
            // Each step below returns false to stop the command. Their order matters: the user is
            // asked to confirm only after the permission and released-document checks pass, and
            // views are closed only after the user has confirmed.
            if (!ValidatePermissions())
            {
                return;
            }

            if (!CheckReleasedDocuments())
            {
                return;
            }

            if (!DoSecurityQuery())
            {
                return;
            }

            // If the user cancels closing any open view, nothing is deleted.
            if (!CloseAppIfOpen())
            {
                return;
            }

            if (NotifyOpenPrintLists())
            {
                return;
            }

            // This is false only when a legacy application refuses to delete one of the linked
            // documents.
            if (!DeleteDocument())
            {
                return;
            }

            // The cast assumes that every DocumentRegister item is a RegisterViewModelBase; any
            // other type throws InvalidCastException.
            if (ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.DocumentRegister)
            {
                RemoveLinkedDocumentsInRegister((RegisterViewModelBase)ViewModel);
            }

            if (ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.LinkedDocument)
            {
                RemoveLinkedDocuments(ViewModel);
            }

            if (ViewModel.Parent != null)
            {
                // Selection moves to the parent before the item is persisted as deleted and
                // removed from the tree.
                ViewModel.NavigationItemContainerViewModel.SelectedItem = ViewModel.Parent;
            }

            _NavigationCmc.PersistDocument(ViewModel.Parent, null, ViewModel, PersistAction.Delete);

            RemoveFolderStructureEntryFromFavorites();

            RemoveNavigationItemFromViewModel(ViewModel);

            if (ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.DocumentRegister)
            {
                // The register's own filter group is reported as deleted first.
                // DeleteChildFilterGroups then does the same for every nested register.
                ViewModel.NavigationItemContainerViewModel.TryChangeFilterGroupViewModels(ViewModel.IdFilterGroup, Guid.Empty, Daltetec.Framework.Shared.Core.BasicServices.Common.ChangeKind.Deleted);

                DeleteChildFilterGroups(ViewModel);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Walks the register tree depth-first and reports the filter group of each nested register
        /// as deleted. Document children are skipped, and an item that is not a register does
        /// nothing.
        /// </summary>
        private void DeleteChildFilterGroups(NavigationItemViewModelBase vm)
        {
            var register = vm as RegisterViewModelBase;
            if (register != null)
            {
                foreach (NavigationItemViewModelBase navigationItemViewModel in register.Items)
                {
                    var undeletableNaviagationItemViewModel = navigationItemViewModel as RegisterViewModelBase;
                    if (undeletableNaviagationItemViewModel != null)
                    {
                        ViewModel.NavigationItemContainerViewModel.TryChangeFilterGroupViewModels(undeletableNaviagationItemViewModel.IdFilterGroup, Guid.Empty, Daltetec.Framework.Shared.Core.BasicServices.Common.ChangeKind.Deleted);
                        DeleteChildFilterGroups(undeletableNaviagationItemViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the legacy deletion for every document under the item. It stops at the first
        /// refusal, so documents that were already handled stay deleted in their legacy
        /// applications.
        /// </summary>
        private bool DeleteDocument()
        {
            var lstDocumentViewModels = GetDocumentViewModels(ViewModel);

            foreach (DocumentViewModelBase viewModel in lstDocumentViewModels)
            {
                if (!InformLegacyDocument(viewModel))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gathers the document view models, depth-first in item order. For example, a register
        /// holding document A and a sub-register with document B returns [A, B], and a single
        /// document returns just itself. Items that are neither documents nor registers add
        /// nothing.
        /// </summary>
        private List<DocumentViewModelBase> GetDocumentViewModels(NavigationItemViewModelBase navigationItem)
        {
            var retVal = new List<DocumentViewModelBase>();

            if (navigationItem is DocumentViewModelBase)
            {
                retVal.Add((DocumentViewModelBase)navigationItem);
            }
            else
            {
                var register = navigationItem as RegisterViewModelBase;

                if (register != null)
                {
                    foreach (var navigationItemViewModel in register.Items)
                    {
                        retVal.AddRange(GetDocumentViewModels(navigationItemViewModel));
                    }
                }
            }

            return retVal;
        }

        private bool InformLegacyDocument(DocumentViewModelBase documentViewModel)
        {
            bool retVal = true;

            // Only linked documents from the two named legacy modules are handed to their
            // application; every other document counts as deletable (true).
            if (documentViewModel.DocumentPoco.FolderStructureType == FolderStructureType.LinkedDocument &&
                documentViewModel.ModuleName.EqualsAny("Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB", "Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyTampa"))
            {
                // The document's view is activated as a dummy so that its view model can perform
                // the deletion.
                var view = ViewManager.ActivateViewDummy("DocumentRegion", documentViewModel.ModuleName, documentViewModel.IdDocument, (v, vm) => true);

                // ReSharper disable once SuspiciousTypeConversion.Global
                ILegacyBusinessApplicationViewModel lbavm = view.ViewModel as ILegacyBusinessApplicationViewModel;

                if (lbavm != null)
                {
                    // The document object is registered in the legacy view model's own service
                    // locator before Delete is called.
                    lbavm.ServiceLocator.RegisterInstance(documentViewModel.DocumentPoco);
                    retVal = lbavm.Delete();
                }

                var pa = new CancelableCommandParameter();
                // The dummy view is closed whatever Delete returned, and the cancel result of the
                // close is not read.
                ViewManager.CloseView(view, pa);
            }

            return retVal;
        }

        /// <summary>
        /// Löscht alle verknüpften Dokumente der viewModel
        /// </summary>
        /// <param name="viewModel"></param>
        private void RemoveLinkedDocuments(NavigationItemViewModelBase viewModel)
        {
            // Nothing is removed when the deleted item is itself a template folder.
            if (viewModel.DocumentPoco.FolderStructureType != FolderStructureType.DocumentTemplateFolder)
            {
                // The candidates are unreleased template-folder items from the same calendar year
                // as the deleted document. Each one is then cast to DocumentPoco and
                // DocumentViewModel.
                var lst = _NavigationCmc.FindAllViewModels((document) =>
                                                               document.FolderStructureType.EqualsAny(FolderStructureType.DocumentTemplateFolder) &&
                                                               ((DocumentPoco)document).ReleaseType != ReleaseType.ReleasedDocument &&
                                                               document.CalendarYear == viewModel.DocumentPoco.CalendarYear);

                foreach (var item in lst)
                {
                    var d = (DocumentViewModel)item;

                    bool notLinked = true;
                    if (d.DocumentPoco.IsCurrentOrLinkedDocument(viewModel.DocumentPoco))
                    {
                        // RegisterLinks is null unless RemoveLinkedDocumentsInRegister has
                        // assigned it. While it is null, every matching candidate is removed.
                        if (RegisterLinks != null)
                        {
                            if (RegisterLinks.Contains(d))
                            {
                                notLinked = false;
                            }
                        }

                        if (notLinked)
                        {
                            // Each dependent document is persisted as deleted, its recent-document
                            // entry is removed, and it is taken out of the navigation tree. This
                            // is the same cleanup the main item gets.
                            _NavigationCmc.PersistDocument(d.Parent, null, d, PersistAction.Delete);
                            d.ServiceLocator.GetInstance<IRecentDocumentItemCmc>().RemoveRecentDocument(_NavigationCmc.CurrentCompany, d.DocumentPoco);
                            RemoveNavigationItemFromViewModel(d);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RegisterLinks holds a deferred LINQ query. Its Where filter runs again on each Contains
        /// call and sees the current contents of the register tree.
        /// </summary>
        private IEnumerable<NavigationItemViewModelBase> RegisterLinks { get; set; }

        private void RemoveLinkedDocumentsInRegister(RegisterViewModelBase viewModel)
        {
            // This selects every LinkedDocument found anywhere below the register, walking into
            // nested registers through their Items.
            var lstRegisters = viewModel.Items.Traverse(x => { var reg = x as RegisterViewModelBase; return reg != null ? reg.Items : null; }).Where(x => x.DocumentPoco.FolderStructureType == FolderStructureType.LinkedDocument);

            // Internal links under the register are recorded so that RemoveLinkedDocuments leaves
            // the template items they point to in place.
            RegisterLinks = viewModel.Items.Traverse(x => { var reg = x as RegisterViewModelBase; return reg != null ? reg.Items : null; }).Where(x => x.DocumentPoco.IsInternalLink());

            foreach (var register in lstRegisters)
            {
                RemoveLinkedDocuments(register);
            }
        }

        private bool ValidatePermissions()
        {
            // For these four types, permission is checked against the item's document template
            // rather than against the item itself. That call runs through the exception manager.
            if (ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.LinkedDocument ||
                ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.FieldEntry ||
                ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.DocumentTemplateFolder ||
                ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.Folder)
            {
                return _ExceptionManager.Process(() => _AccessControlCmc.IsAccessAllowed(ServiceLocator, null, AccessControlPermissions.Modify, _NavigationCmc.CurrentCompany, ViewModel.DocumentPoco.DocumentTemplate), true);
            }

            // All other types are checked against the document object itself, and the exception
            // manager is passed to the access-control call.
            return _AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Modify, _NavigationCmc.CurrentCompany, ViewModel.DocumentPoco, _ExceptionManager);
        }

        private bool CheckReleasedDocuments()
        {
            // A linked document or field entry is checked directly. Any other item is checked
            // through its children.
            if (ViewModel.DocumentPoco.FolderStructureType.EqualsAny(
                    FolderStructureType.LinkedDocument,
                    FolderStructureType.FieldEntry))
            {
                return CheckReleasedDocument(ViewModel.DocumentPoco);
            }

            return CheckRegisterForReleasedDocument(ViewModel.DocumentPoco.Children);
        }

        private bool CheckRegisterForReleasedDocument(List<DocumentPoco> pocolist)
        {
            // A null child list means there is nothing to check, so it counts as passing.
            if (pocolist == null)
            {
                return true;
            }

            bool ret = true;

            foreach (DocumentPoco documentPoco in pocolist)
            {
                // Leaves are checked directly, and any other child is searched recursively. The
                // loop stops at the first failure.
                if (documentPoco.FolderStructureType.EqualsAny(FolderStructureType.FieldEntry, FolderStructureType.LinkedDocument))
                {
                    ret = CheckReleasedDocument(documentPoco);
                }
                else
                {
                    ret = CheckRegisterForReleasedDocument(documentPoco.Children);
                }

                if (!ret)
                {
                    return false;
                }
            }

            return ret;
        }

        private bool CheckReleasedDocument(DocumentPoco documentPoco)
        {
            // Only items whose release type is Document are looked up; any other release type
            // passes without a lookup.
            if (documentPoco.ReleaseType == ReleaseType.Document)
            {
                var lst = _NavigationCmc.GetReleasedDocumentByDocument(documentPoco);
                if (lst.Count > 0)
                {
                    // The message key depends on the count: one released document uses the
                    // singular text, and two or more use the plural. The document name and the
                    // list of released documents fill in the text.
                    ViewManager.ShowLocalizedMessageBox(LocalizedResourceProvider, "DialogTitle_ErrorClosingAppWhileDeleting", lst.Count > 1 ? "DialogText_DeleteReleasedDocument" : "DialogText_DeleteReleasedDocument_Single", DialogButtonsKind.Ok, DialogImageKind.Warning, documentPoco.DocumentName, lst.GetReleasedDocumentString());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tries to close each affected document's view in order and stops at the first one that
        /// cannot be closed. Views that were closed before that stay closed.
        /// </summary>
        private bool CloseAppIfOpen()
        {
            var lstDocumentViewModels = GetDocumentViewModels(ViewModel);

            foreach (DocumentViewModelBase viewModel in lstDocumentViewModels)
            {
                if (!CanCloseDocument(viewModel))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CanCloseDocument(DocumentViewModelBase documentViewModel)
        {
            bool cancel = false;
            var viewInfo = GetViewInfo(documentViewModel);

            // No open view means there is nothing to close, so the result is true.
            if (viewInfo.Item2 != ViewState.None)
            {
                if (viewInfo.Item2 == ViewState.Dummy)
                {
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    ILegacyBusinessApplicationViewModel viewModel = viewInfo.Item1.ViewModel as ILegacyBusinessApplicationViewModel;

                    if (viewModel != null)
                    {
                        // For a dummy legacy view, the named close action from that view model's
                        // service locator is invoked. This path never cancels.
                        var closeAction = viewModel.ServiceLocator.GetInstance<Action<IBusinessApplicationViewModel>>("ClosePropertiesViewAction");
                        closeAction(viewModel);
                    }
                }
                else
                {
                    var pa = new CancelableCommandParameter();
                    ViewManager.CloseView(viewInfo.Item1, pa);

                    // A normal view can veto closing through the Cancel flag of the parameter, and
                    // that vetoes the whole deletion.
                    cancel = pa.Cancel;
                }
            }

            return !cancel;
        }

        private Tuple<IView, ViewState> GetViewInfo(DocumentViewModelBase viewModel)
        {
            // The view state is looked up by document region, module name and document id. Normal
            // and Dummy states activate the matching view.
            var state = ViewManager.GetViewState("DocumentRegion", viewModel.ModuleName, viewModel.IdDocument);

            IView view;

            switch (state)
            {
                case ViewState.Normal:
                    view = ViewManager.ActivateView("DocumentRegion", viewModel.ModuleName, viewModel.IdDocument);
                    break;

                case ViewState.Dummy:
                    view = ViewManager.ActivateViewDummy("DocumentRegion", viewModel.ModuleName, viewModel.IdDocument, (v, vm) => true);
                    break;

                default:
                    // For any other state the view is null, so callers must check the state first.
                    view = null;
                    break;
            }

            return Tuple.Create(view, state);
        }

        private void RemoveFolderStructureEntryFromFavorites()
        {
            var favorites = ViewModel.ServiceLocator.GetInstance<IRecentDocumentItemCmc>();

            // The item's own recent-document entry is removed in the current company.
            favorites.RemoveRecentDocument(_NavigationCmc.CurrentCompany, ViewModel.DocumentPoco);

            if (ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.DocumentRegister)
            {
                // For a register, every LinkedDocument anywhere below it is also removed from the
                // recent documents, found through the document objects' Children rather than
                // through the view models.
                var removeDocList = ViewModel.DocumentPoco.Children.Traverse(c => c.Children).Where(obj => obj.FolderStructureType == FolderStructureType.LinkedDocument);

                foreach (DocumentPoco documentPoco in removeDocList)
                {
                    favorites.RemoveRecentDocument(_NavigationCmc.CurrentCompany, documentPoco);
                }
            }
        }

        private void RemoveNavigationItemFromViewModel(NavigationItemViewModelBase navigationItem)
        {
        }

        private bool NotifyOpenPrintLists()
        {
            return false;
        }

        private bool DoSecurityQuery()
        {
            // The dialog text key is "DialogText_Delete" followed by the enum name. For example,
            // an item with ReleaseType None and FolderStructureType Folder uses
            // "DialogText_DeleteFolder", and any release type other than None uses the release
            // type's name instead.
            var userString = (ViewModel.DocumentPoco.ReleaseType == ReleaseType.None ? ViewModel.DocumentPoco.FolderStructureType.ToString() : ViewModel.DocumentPoco.ReleaseType.ToString());

            var result = ViewManager.ShowLocalizedMessageBox(LocalizedResourceProvider, "DialogTitle_Delete", "DialogText_Delete" + userString, DialogButtonsKind.YesNo, DialogImageKind.Question, ViewModel.Title);
            // Only an explicit Yes continues the deletion; any other result stops it.
            return result == DialogResult.Yes;
        }

        #endregion Private Methods

        /// <summary>
        /// These services are set once in the constructor and shared by every method of the
        /// command.
        /// </summary>
        private INavigationCmc _NavigationCmc;
        private IAccessControlCmc _AccessControlCmc;
        private IExceptionManager _ExceptionManager;
    }
}
