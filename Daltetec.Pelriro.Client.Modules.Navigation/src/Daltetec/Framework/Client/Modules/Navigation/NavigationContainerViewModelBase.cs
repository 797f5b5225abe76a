/*
 * Builds the navigation tree of folder-structure entries and the filter groups shown above it, and
 * holds the selected group and item. FillFolderStructure builds the view-model tree from a
 * DocumentPoco recursively on the calling thread. It then replaces Root and rebuilds Groups on the
 * UI thread through RunOnUi. TryChangeFilterGroupViewModels keeps Groups in step with single
 * filter-group changes by adding, removing or refreshing groups. SelectedItem and the nodes'
 * IsSelectedInTree mirror each other, and SelectedGroup sets the groups' IsSelected flags. Dispose
 * unsubscribes from the active-document service and disposes the task queue.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Modules.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
    /// <summary>
    /// Basis des Navigationsbereichs eines Mandantenfensters: der Baum der Ordnerstruktur (Root), die Filtergruppen
    /// (Groups, die erste zeigt den ganzen Baum) und die Auswahl. Arbeit läuft nacheinander über die TaskQueue.
    /// </summary>
    public abstract class NavigationContainerViewModelBase : TitledViewModelBase, ISetupTeardown, IBusyItem, IDisposable
    {
        /// <summary>Id der Filtergruppe, die den ganzen Baum zeigt.</summary>
        public static readonly Guid RootFiltergroupId = new Guid("5f3b2a10-0000-4000-8000-000000000001");

        /// <summary>
        /// Filled by RebuildGroups and changed by TryChangeFilterGroupViewModels; the entry built
        /// with RootFiltergroupId exists only after a fill.
        /// </summary>
        private readonly ObservableCollection<FilterGroupViewModelBase> _Groups = new ObservableCollection<FilterGroupViewModelBase>();
        private FilterGroupViewModelBase _SelectedGroup;
        private NavigationItemViewModelBase _SelectedItem;
        private RegisterViewModelBase _Root;
        private bool _IsBusy;
        private string _BusyText;
        /// <summary>
        /// Disposed and set to null in Dispose, so TaskQueue returns null afterwards.
        /// </summary>
        private TaskQueue _TaskQueue;

        /// <summary>
        /// The subscription keeps this container reachable from the active-document service until
        /// Dispose(true) removes the handler.
        /// </summary>
        protected NavigationContainerViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            NavigationCmc = serviceLocator.GetInstance<INavigationCmc>();
            ActiveDocumentService = serviceLocator.GetInstance<IActiveDocumentService>();
            ActiveDocumentService.SelectedDocumentChanged += OnActiveDocumentChanged;
            _TaskQueue = new TaskQueue();
        }

        public INavigationCmc NavigationCmc { get; protected set; }

        public IActiveDocumentService ActiveDocumentService { get; private set; }

        protected ITaskQueue TaskQueue
        {
            get { return _TaskQueue; }
        }

        public object SetupParameter { get; set; }

        public bool IsFocusHandlingDisabled { get; set; }

        public ObservableCollection<FilterGroupViewModelBase> Groups
        {
            get { return _Groups; }
        }

        public FilterGroupViewModelBase SelectedGroup
        {
            get { return _SelectedGroup; }
            set
            {
                // The equality guard stops the old group from being deselected when the same group
                // is assigned again.
                if (_SelectedGroup != value)
                {
                    FilterGroupViewModelBase old = _SelectedGroup;
                    _SelectedGroup = value;
                    if (old != null)
                    {
                        old.IsSelected = false;
                    }

                    if (value != null)
                    {
                        value.IsSelected = true;
                    }

                    RaisePropertyChanged(() => SelectedGroup);
                }
            }
        }

        public NavigationItemViewModelBase SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                // The field is assigned before the flags are touched, and this order ends the
                // recursion. value.IsSelectedInTree = true calls back into this setter, which now
                // finds _SelectedItem == value and returns. old.IsSelectedInTree = false sees that
                // SelectedItem is no longer old and leaves it unchanged.
                if (_SelectedItem != value)
                {
                    NavigationItemViewModelBase old = _SelectedItem;
                    _SelectedItem = value;
                    if (old != null)
                    {
                        old.IsSelectedInTree = false;
                    }

                    if (value != null)
                    {
                        value.IsSelectedInTree = true;
                    }

                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        /// <summary>Wurzel des Baums der gewählten Jahre.</summary>
        public RegisterViewModelBase Root
        {
            get { return _Root; }
            // Raises the change notification even when the same tree is assigned again.
            private set
            {
                _Root = value;
                RaisePropertyChanged(() => Root);
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    RaisePropertyChanged(() => IsBusy);
                }
            }
        }

        public string BusyText
        {
            get { return _BusyText; }
            set
            {
                if (_BusyText != value)
                {
                    _BusyText = value;
                    RaisePropertyChanged(() => BusyText);
                }
            }
        }

        /// <summary>
        /// Must not be called after Dispose, because TaskQueue is null then; the same applies to
        /// TeardownAsync.
        /// </summary>
        public virtual Task SetupAsync()
        {
            return TaskQueue.AppendAsync(_ => { });
        }

        public virtual Task TeardownAsync()
        {
            return TaskQueue.AppendAsync(_ => { });
        }

        /// <summary>
        /// Stellt die gespeicherten Einstellungen (Gruppe, geöffnete Register, Auswahl) nach dem Füllen wieder her.
        /// </summary>
        public virtual void ApplyNavigationSettings(CancellationToken token)
        {
        }

        public virtual void SelectRootFilterGroup()
        {
            // If no group with the root id exists, for example before the first fill,
            // SelectedGroup becomes null.
            SelectedGroup = Groups.FirstOrDefault(g => g.IdFilterGroup == RootFiltergroupId);
        }

        protected virtual void OnActiveDocumentChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Baut den Baum der Ordnerstruktur neu auf und setzt ihn und die Filtergruppen auf dem UI-Thread. Die gespeicherten
        /// Einstellungen wendet der NavigationCmc an, sobald die Ordnerstruktur geändert gemeldet ist.
        /// </summary>
        public void FillFolderStructure(CancellationToken token, DocumentPoco root)
        {
            // A null root or an early cancellation leaves the current tree and groups untouched.
            if (root == null || token.IsCancellationRequested)
            {
                return;
            }

            // Built off the UI thread. The cast needs IsRegister(root) to be true, since otherwise
            // CreateNavigationItem returns a DocumentViewModelBase.
            var rootViewModel = (RegisterViewModelBase)CreateNavigationItem(token, root, null);
            // CreateNavigationItem stops adding children on cancellation, so the tree may be
            // partial here; this check keeps it from being published.
            if (token.IsCancellationRequested)
            {
                return;
            }

            RunOnUi(() =>
            {
                // Clearing SelectedItem first unselects the node of the old tree before Root is
                // replaced.
                SelectedItem = null;
                Root = rootViewModel;
                RebuildGroups();
            });
        }

        /// <summary>
        /// Meldet eine Änderung an einer Filtergruppe: eine Gruppe, der nun Einträge zugeordnet sind, wird angezeigt,
        /// eine ohne Einträge entfernt, die übrigen werden neu gefüllt.
        /// </summary>
        public bool TryChangeFilterGroupViewModels(Guid newFilterGroupId, Guid oldFilterGroupId, ChangeKind changeKind)
        {
            // Returns false only when no NavigationCmc is available; otherwise the result is true,
            // whether or not Groups changed.
            if (NavigationCmc == null)
            {
                return false;
            }

            // Guid.Empty is skipped, and an id given as both new and old is handled once. For
            // example, new == old == X handles X once, and new = Empty with old = Y handles only
            // Y.
            foreach (Guid id in new[] { newFilterGroupId, oldFilterGroupId }.Where(i => i != Guid.Empty).Distinct())
            {
                FilterGroupViewModelBase group = Groups.FirstOrDefault(g => g.IdFilterGroup == id);
                // The root group always counts as used, so this method never removes it.
                bool used = id == RootFiltergroupId || NavigationCmc.FindDocument(d => ((DocumentPoco)d).IdFilterGroup == id) != null;
                if (group == null)
                {
                    FilterGroupPocoOld poco = NavigationCmc.FindFilterGroup(f => f.IdFilterGroup == id);
                    // A group that is not shown yet is added at the end only if it is used, it is
                    // known to the NavigationCmc, and the change is not a deletion.
                    if (used && poco != null && changeKind != ChangeKind.Deleted)
                    {
                        Groups.Add(CreateFilterGroupViewModel(poco));
                    }
                }
                else if (!used)
                {
                    // Moves the selection to the root group before removal, so SelectedGroup never
                    // points at a group that is gone.
                    if (SelectedGroup == group)
                    {
                        SelectRootFilterGroup();
                    }

                    Groups.Remove(group);
                }
                else
                {
                    group.Refresh();
                }
            }

            return true;
        }

        /// <summary>
        /// Die erste Gruppe zeigt den ganzen Baum; dazu kommt jede Filtergruppe, der ein Eintrag zugeordnet ist.
        /// </summary>
        private void RebuildGroups()
        {
            // Clearing the selection before Clear unselects the old group; no group is selected
            // again here.
            SelectedGroup = null;
            Groups.Clear();
            // The root group is created while Groups is empty, so it gets Orderid 0, and the
            // following groups get 1, 2 and so on in OrderId order.
            Groups.Add(CreateFilterGroupViewModel(new FilterGroupPocoOld
            {
                IdFilterGroup = RootFiltergroupId,
                ResxKeyTitle = "Text_FolderStructure",
                ResxNameTitle = typeof(NavigationResourceStrings).FullName
            }));
            foreach (FilterGroupPocoOld poco in NavigationCmc.AllFilterGroups.OrderBy(f => f.OrderId))
            {
                // A filter group with no document assigned to it is left out.
                if (NavigationCmc.FindDocument(d => ((DocumentPoco)d).IdFilterGroup == poco.IdFilterGroup) != null)
                {
                    Groups.Add(CreateFilterGroupViewModel(poco));
                }
            }
        }

        private FilterGroupViewModelBase CreateFilterGroupViewModel(FilterGroupPocoOld poco)
        {
            var group = ServiceLocator.GetInstance<FilterGroupViewModelBase>();
            group.NavigationItemContainerViewModel = this;
            // Orderid is the list position at creation; a group added later by
            // TryChangeFilterGroupViewModels gets the current count, not the poco's OrderId.
            group.Orderid = Groups.Count;
            group.Visibility = true;
            group.Fill(poco);
            return group;
        }

        private NavigationItemViewModelBase CreateNavigationItem(CancellationToken token, DocumentPoco poco, RegisterViewModelBase parent)
        {
            NavigationItemViewModelBase item = IsRegister(poco)
                ? (NavigationItemViewModelBase)ServiceLocator.GetInstance<RegisterViewModelBase>()
                : ServiceLocator.GetInstance<DocumentViewModelBase>();
            // Parent is set after initialization and stays null for the root node.
            item.InizializeDocumentProperties(token, poco, this);
            item.Parent = parent;
            var register = item as RegisterViewModelBase;
            if (register != null)
            {
                // Only registers recurse, so children of a document entry are ignored. Children
                // marked DocumentNotInNavigation are skipped, and the rest are added by OrderId.
                // For example, OrderIds 3, 1, 2 are added as 1, 2, 3.
                foreach (DocumentPoco child in poco.Children.Where(c => !c.DocumentNotInNavigation).OrderBy(c => c.OrderId))
                {
                    // Checked at every level, so a cancellation stops adding further siblings all
                    // the way up the recursion.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    register.Items.Add(CreateNavigationItem(token, child, register));
                }
            }

            return item;
        }

        /// <summary>
        /// Einträge dieser Arten werden als Register gezeigt, alle übrigen als Dokumente.
        /// </summary>
        public static bool IsRegister(IDocument document)
        {
            return document.FolderStructureType.EqualsAny(
                FolderStructureType.Root, FolderStructureType.SYSTEM, FolderStructureType.Year, FolderStructureType.Register,
                FolderStructureType.FolderStructure, FolderStructureType.FolderStructureRegister, FolderStructureType.DocumentRegister,
                FolderStructureType.Folder, FolderStructureType.SubFolder, FolderStructureType.Group, FolderStructureType.Project,
                FolderStructureType.Database, FolderStructureType.FunctionTree);
        }

        /// <summary>
        /// Führt die Aktion auf dem Thread des Dispatchers aus, der im ServiceLocator registriert ist.
        /// </summary>
        protected void RunOnUi(Action action)
        {
            var dispatcher = ServiceLocator.GetDispatcher();
            // On the dispatcher's own thread the action runs at once; otherwise it is handed to
            // the dispatcher's Invoke.
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke((Delegate)action, new object[0]);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released everything, so the finalizer call is suppressed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ActiveDocumentService.SelectedDocumentChanged -= OnActiveDocumentChanged;
                // A second Dispose finds _TaskQueue null and does not dispose it again.
                if (_TaskQueue != null)
                {
                    _TaskQueue.Dispose();
                    _TaskQueue = null;
                }
            }
        }
    }
}
