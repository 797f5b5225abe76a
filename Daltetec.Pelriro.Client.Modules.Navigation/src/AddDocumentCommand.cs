/*
 * Adds the template entries chosen in a dialog to the navigation tree under the current register.
 * Each entry passes two checks: a write-permission check, which applies to documents only, and a
 * rule that a single-instance template may exist only once per calendar year. Entries that pass
 * get a view model, are persisted through the navigation cache, and are attached to their parent.
 * Entries that fail the write check are gathered into one warning. If nothing fails, the first
 * created entry is selected once the UI is idle.
 */
namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    using Microsoft.Practices.ServiceLocation;

    using Daltetec.Framework.Client.Core.Infrastructure;
    using Daltetec.Framework.Shared.Core.BasicServices.Common;
    using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
    using Daltetec.Framework.Shared.Core.SharedFunctions;
    using System.Collections.Generic;
    using System.Linq;
    using Daltetec.Framework.Client.Modules.Navigation;
    using Daltetec.Framework.Shared.Core.AccessControl;

    public class AddDocumentCommand : AddNavigationItemCommandBase
    {
        public override string ViewModelConstant
        {
            get
            {
                return "AddDocumentTemplate";
            }
        }

        public AddDocumentCommand(RegisterViewModel vm, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
            : base(vm, viewManager, localizedResourceProvider)
        {
        }

        protected override void InitializeViewStartupProperties(IView view)
        {
            base.InitializeViewStartupProperties(view);
            // Set after the base call so these fixed sizes win over whatever the base assigns.
            view.StartupHeight = 600;
            view.StartupWidth = 800;
        }

        /// <summary>
        /// Maps each single-instance template id to a document view model of the current register's
        /// calendar year that uses it; membership alone is what MayCreateItem needs.
        /// </summary>
        private Dictionary<System.Guid, NavigationItemViewModelBase> GetSingleInstanceTemplates()
        {
            var retVal = new Dictionary<System.Guid, NavigationItemViewModelBase>();
            var navigationCmc = this.ServiceLocator.GetInstance<Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces.INavigationCmc>();
            var viewModelsOfCurrentYear = navigationCmc.FindAllViewModels(document => document.FolderStructureType.EqualsAny(FolderStructureType.Document, FolderStructureType.DocumentWithSchedules) && document.DocumentTemplate.IsSingleInstance && document.CalendarYear == this.ViewModel.DocumentPoco.CalendarYear);
            foreach (var tmpViewModel in viewModelsOfCurrentYear)
            {
                var tmpConcreteViewModel = (NavigationItemViewModelBase)tmpViewModel;
                // Several documents may share a template, so only the first one found is kept;
                // Dictionary.Add would throw on the repeated key.
                if (!retVal.ContainsKey(tmpConcreteViewModel.DocumentPoco.DocumentTemplate.Id))
                {
                    retVal.Add(tmpConcreteViewModel.DocumentPoco.DocumentTemplate.Id, tmpConcreteViewModel);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only when at least one entry was created; input that is not a
        /// List&lt;DocumentPoco&gt; creates nothing and returns false.
        /// </summary>
        protected override bool AddNewFolderStructureEntries(object pocoList)
        {
            var documentMode = false;

            if (pocoList is List<DocumentPoco> typedList)
            {
                // Seeded with the current register, and every new folder or group is added as it
                // is created. An entry can therefore hang under a folder made earlier in the same
                // list, which requires parents to come before their children.
                var listOfParents = new Dictionary<System.Guid, RegisterViewModelBase>()
                {
                    { this.ViewModel.DocumentPoco.IdFolderStructure, (RegisterViewModelBase)this.ViewModel }
                };
                NavigationItemViewModelBase viewModelToSelect = null;
                var listOfNoWritePermission = new List<string>();
                // Advances only for created entries: with three entries where the second is
                // refused, the others get order ids 0 and 1.
                var newOrderId = 0;
                for (var i = 0; i < typedList.Count; i++)
                {
                    var item = typedList[i];
                    var permisionCheckResult = this.CheckPermission(item);
                    // A null result skips the entry entirely, neither created nor listed in the
                    // warning.
                    if (permisionCheckResult.HasValue)
                    {
                        if (!permisionCheckResult.Value)
                        {
                            listOfNoWritePermission.Add(item.DocumentName);
                        }
                        else if (this.MayCreateItem(item))
                        {
                            var newViewModel = this.CreateNavigationItem(item, listOfParents, newOrderId++);
                            // A new folder tied to a filter group is announced to the container so
                            // that group's views are created.
                            if (newViewModel.DocumentPoco.FolderStructureType == FolderStructureType.Folder && newViewModel.DocumentPoco.IdFilterGroup != System.Guid.Empty)
                            {
                                this.ViewModel.NavigationItemContainerViewModel.TryChangeFilterGroupViewModels(newViewModel.IdFilterGroup, System.Guid.Empty, ChangeKind.Create);
                            }

                            // Only the first created entry is remembered for selection, and it
                            // also marks the result as true.
                            if (viewModelToSelect == null)
                            {
                                viewModelToSelect = newViewModel;
                                documentMode = true;
                            }
                        }
                    }
                }

                // Any refusal shows one warning, with singular or plural text and names joined as
                // "A, B". In that case no selection is scheduled, because of the else-if.
                if (listOfNoWritePermission.Count > 0)
                {
                    var tmpContent = listOfNoWritePermission.Count > 1 ? "DialogText_InsufficientPermissionsForDocuments" : "DialogText_InsufficientPermissionsForDocument";
                    var tmpDocumentName = string.Join(", ", listOfNoWritePermission.ToArray());
                    this.ViewManager.ShowLocalizedMessageBox(this.LocalizedResourceProvider, @"DialogTitle_AddDocument", tmpContent, DialogButtonsKind.Ok, DialogImageKind.Warning, tmpDocumentName);
                }
                else if (viewModelToSelect != null)
                {
                    // Deferred to ApplicationIdle so the selection runs after the dispatcher's
                    // pending work.
                    this.ServiceLocator.GetDispatcher().BeginInvoke(new System.Action(() => { this.ViewModel.NavigationItemContainerViewModel.SelectedItem = viewModelToSelect; }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }

            return documentMode;
        }

        /// <summary>
        /// Only Document and DocumentWithSchedules entries are checked, against the current company
        /// and template; folders and groups always pass.
        /// </summary>
        private bool? CheckPermission(DocumentPoco documentPoco)
        {
            if (documentPoco.FolderStructureType.EqualsAny(FolderStructureType.Document, FolderStructureType.DocumentWithSchedules))
            {
                return ExceptionManager.Process(() => this.AccessControlCmc.IsAccessAllowed(this.ServiceLocator, null, AccessControlPermissions.Write, this.NavigationCmc.CurrentCompany, documentPoco.DocumentTemplate), false);
            }

            return true; // return only false of access explicit isn't allowed
        }

        /// <summary>
        /// Rebuilds the template map from the cache on every call, then warns and refuses when the
        /// year already holds this single-instance template.
        /// </summary>
        private bool MayCreateItem(DocumentPoco item)
        {
            if (item.FolderStructureType.EqualsAny(FolderStructureType.Document, FolderStructureType.DocumentWithSchedules) && item.DocumentTemplate.IsSingleInstance && this.GetSingleInstanceTemplates().ContainsKey(item.DocumentTemplate.Id))
            {
                this.ViewManager.ShowLocalizedMessageBox(this.LocalizedResourceProvider, "DialogTitle_TemplateExists", "DialogMsg_TemplateExists", DialogButtonsKind.Ok, DialogImageKind.Warning, item.DocumentTemplate.GetTitle(this.ViewModel.ServiceLocator), System.Environment.NewLine);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the parent by the IdFolderStructure of the entry's current parent, so a parent
        /// missing from the map throws. The entry is then re-pointed to that view model's poco and
        /// given its order id.
        /// </summary>
        private NavigationItemViewModelBase CreateNavigationItem(DocumentPoco item, Dictionary<System.Guid, RegisterViewModelBase> listOfParents, int newOrderId)
        {
            var parentViewModel = listOfParents[((DocumentPoco)item.Parent).IdFolderStructure];
            item.Parent = parentViewModel.DocumentPoco;
            item.OrderId = newOrderId;
            NavigationItemViewModelBase retVal = null;

            // Folders and groups become register view models; every other type becomes a document
            // view model.
            if (item.FolderStructureType.EqualsAny(FolderStructureType.Folder, FolderStructureType.Group))
            {
                retVal = this.ServiceLocator.GetInstance<RegisterViewModelBase>();
                ((RegisterViewModel)retVal).SetPoco(item);
            }
            else
            {
                retVal = this.ServiceLocator.GetInstance<DocumentViewModelBase>();
                ((DocumentViewModel)retVal).SetPoco(item);
            }

            this.ServiceLocator.GetInstance<Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces.INavigationCmc>().PersistDocument(parentViewModel, (RegisterViewModelBase)null, retVal, PersistAction.Add);
            if (item.FolderStructureType.EqualsAny(FolderStructureType.Folder, FolderStructureType.Group))
            {
                // Registers the new folder or group as a possible parent for later entries; a
                // repeated IdFolderStructure would make Add throw.
                listOfParents.Add(item.IdFolderStructure, (RegisterViewModelBase)retVal);
            }

            return retVal;
        }

        protected override string GetDialogTitleResourceKey()
        {
            // Same key as the warning title used when permissions are refused.
            return "DialogTitle_AddDocument";
        }
    }
}
