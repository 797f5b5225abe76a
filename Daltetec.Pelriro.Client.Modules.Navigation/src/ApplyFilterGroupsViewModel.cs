/*
 * Backs a dialog that lists a register's navigation filter groups and lets the user add, rename,
 * delete or restore them and pick one. Initialize loads one view model per group from the
 * navigation cache. It must run before New or Delete, which both read the parent register. Every
 * group view model is hooked to GroupVm_PropertyChanged, so a group that leaves edit mode becomes
 * the selection; InternalSave unhooks them. Save is possible only while a group is selected and
 * none is in edit mode, and deleting reassigns the documents that used the group before the
 * deletion is persisted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class ApplyFilterGroupsViewModel : TitledViewModelBase
    {
        /// <summary>
        /// Set only by Initialize; supplies the default name for new groups and the navigation
        /// container that is told about deletions.
        /// </summary>
        private RegisterViewModel _ParentRegister;
        private readonly INavigationCmc _NavigationCmc;
        private readonly IViewManager _ViewManager;
        private BulkObservableCollection<FilterGroupViewModel> _Groups;
        private FilterGroupViewModel _SelectedGroup;
        private ICommand _NewFilterGroupCommand;
        private ICommand _RenameFilterGroupCommand;
        private ICommand _DeleteFilterGroupCommand;
        private ICommand _RestoreDefaultCommand;

        public BulkObservableCollection<FilterGroupViewModel> Groups
        {
            get { return _Groups;}
            set
            {
                if (_Groups != value)
                {
                    _Groups = value;
                    RaisePropertyChanged(() => Groups);
                }
            }
        }

        public FilterGroupViewModel SelectedGroup
        {
            get { return _SelectedGroup; }
            set
            {
                if(_SelectedGroup != value)
                {
                    // Edit mode of the group being left is switched off (and the name saved) only
                    // when ValidateFilterGroupName finds no clash. Otherwise that group stays in
                    // edit mode, which keeps InternalCanSave false.
                    if (_SelectedGroup != null && _SelectedGroup.IsInEditMode)
                    {
                        if (_SelectedGroup.ValidateFilterGroupName() == null)
                        {
                            _SelectedGroup.IsInEditMode = false;
                        }
                    }
                    _SelectedGroup = value;
                    RaisePropertyChanged(() => SelectedGroup);
                }
            }
        }

        public ICommand NewFilterGroupCommand
        {
            get
            {
                if(_NewFilterGroupCommand == null)
                {
                    // Each command is created on first access and cached, so bindings always
                    // receive the same instance.
                    _NewFilterGroupCommand = new RelayCommand(ServiceLocator, NewFilterComamndExecuted);
                }
                return _NewFilterGroupCommand;
            }
        }

        public ICommand RenameFilterGroupCommand
        {
            get
            {
                if (_RenameFilterGroupCommand == null)
                {
                    // Rename only puts the selected group into edit mode; like Delete, it is
                    // enabled only while a user-defined group is selected.
                    _RenameFilterGroupCommand = new RelayCommand(ServiceLocator, delegate { SelectedGroup.IsInEditMode = true; }, IsSelectedGroupUserDefined);
                }
                return _RenameFilterGroupCommand;
            }
        }

        public ICommand DeleteFilterGroupCommand
        {
            get
            {
                if (_DeleteFilterGroupCommand == null)
                {
                    _DeleteFilterGroupCommand = new RelayCommand(ServiceLocator, DeleteFilterGroupExecuted, IsSelectedGroupUserDefined);
                }
                return _DeleteFilterGroupCommand;
            }
        }

        public ICommand RestoreDefaultCommand
        {
            get
            {
                if (_RestoreDefaultCommand == null)
                {
                    _RestoreDefaultCommand = new RelayCommand(ServiceLocator, RestoreDefaultExecuted);
                }
                return _RestoreDefaultCommand;
            }
        }

        public ApplyFilterGroupsViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            DisableImplicitSave = true;

            _Groups = new BulkObservableCollection<FilterGroupViewModel>();
            // The dispatcher is attached once, before any items are added, and Initialize reuses
            // this same collection instead of replacing it.
            _Groups.SetDispatcher(serviceLocator.GetDispatcher());
            _NavigationCmc = serviceLocator.GetInstance<INavigationCmc>();
            _ViewManager = serviceLocator.GetInstance<IViewManager>();
        }

        public void Initialize(RegisterViewModel parentRegister)
        {
            _ParentRegister = parentRegister;

            // Clearing and refilling happen inside the using block, so Dispose ends the suspension
            // even if reading the cache throws; calling Initialize again replaces every group.
            using (_Groups.SuspendNotifications())
            {
                _Groups.Clear();

                foreach (FilterGroupPocoOld poco in _NavigationCmc.AllFilterGroups)
                {
                    _Groups.Add(CreateFilterGroupViewModel(poco));
                }
            }
        }

        private void DeleteFilterGroup()
        {
            // Example: deleting group G used by document D whose IdDefaultRegister is R gives D
            // the id of the filter group whose IdDefaultRegister is R, if one exists; otherwise
            // D's IdFilterGroup becomes Guid.Empty.
            var documantsToReplace = _NavigationCmc.FindAllDocuments(d => ((DocumentPoco) d).IdFilterGroup == SelectedGroup.IdFilterGroup);
            foreach (var document in documantsToReplace)
            {
                var registerPoco = (DocumentPoco)document;
                var registersNavigationFilterGroup = _NavigationCmc.AllFilterGroups.FirstOrDefault(x => x.IdDefaultRegister == registerPoco.IdDefaultRegister);
                if(registersNavigationFilterGroup != null)
                {
                    registerPoco.IdFilterGroup = registersNavigationFilterGroup.IdFilterGroup;
                    
                    // The container is told the replacement group changed, once for each document
                    // reassigned to it.
                    _ParentRegister.NavigationItemContainerViewModel.TryChangeFilterGroupViewModels(registersNavigationFilterGroup.IdFilterGroup, Guid.Empty, ChangeKind.Changed);
                }
                else
                {
                    registerPoco.IdFilterGroup = Guid.Empty;
                }
            }

            // Order matters here: documents are reassigned first, then the container drops the
            // deleted group, then the group is persisted as deleted and removed from the list.
            _ParentRegister.NavigationItemContainerViewModel.TryChangeFilterGroupViewModels(SelectedGroup.IdFilterGroup, Guid.Empty, ChangeKind.Deleted);
            _NavigationCmc.PersistFilterGroupPoco(SelectedGroup.FilterGroupPoco, PersistAction.Delete);
            Groups.Remove(SelectedGroup);
            SelectedGroup.PropertyChanged -= GroupVm_PropertyChanged;
        }

        private bool IsSelectedGroupUserDefined(object o)
        {
            return SelectedGroup != null && SelectedGroup.IsUserDefined;
        }
        
        #region Command-Handler

        private void DeleteFilterGroupExecuted(object o)
        {
            bool delete = true;
            // Only whether some document uses the group matters. If one does, the user must answer
            // Yes and any other answer cancels; an unused group is deleted without a prompt.
            var usedInStructure = _NavigationCmc.FindDocument(doc => ((DocumentPoco) doc).IdFilterGroup == SelectedGroup.FilterGroupPoco.IdFilterGroup);

            if (usedInStructure != null)
            {
                if (ViewManager.ShowLocalizedMessageBox(LocalizedResourceProvider, "DialogTitle_ApplyFilter", "DialogText_FilterAppliedToStructure",
                    DialogButtonsKind.YesNo, DialogImageKind.Question) != DialogResult.Yes)
                {
                    delete = false;
                }
            }

            if (delete)
            {
                DeleteFilterGroup();
            }
        }

        private void NewFilterComamndExecuted(object o)
        {
            FilterGroupPocoOld poco = CreateFilterGroupPoco();
            FilterGroupViewModel vm = CreateFilterGroupViewModel(poco);
            // The new group goes to the top and is selected before edit mode is switched on, so
            // the setter first lets the previously selected group leave edit mode.
            Groups.Insert(0, vm);
            SelectedGroup = vm;
            SelectedGroup.IsInEditMode = true;
        }

        private FilterGroupPocoOld CreateFilterGroupPoco()
        {
            // The poco is obtained from the service locator. Its name starts as the parent
            // register's title, so Initialize must have run before this is called.
            FilterGroupPocoOld poco = ServiceLocator.GetInstance<FilterGroupPocoOld>();
            
            poco.DisplayName = _ParentRegister.Title;
            poco.IsUserDefined = true;
            poco.ResxKeyImage = "Favorites_Icon";
            poco.ResxNameImage = "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources";

            return poco;
        }

        private void RestoreDefaultExecuted(object o)
        {
            if (ViewManager.ShowLocalizedMessageBox(LocalizedResourceProvider, "DialogTitle_RestoreDefaultFilterGroups", "DialogText_RestoreDefaultFilterGroups",
                DialogButtonsKind.YesNo, DialogImageKind.Question) == DialogResult.Yes)
            {
                // After the defaults are restored, the dialog closes rather than reloading Groups;
                // answering anything but Yes leaves everything unchanged.
                _NavigationCmc.RestoreDefaultFilterGroups();
                _ViewManager.CloseViewModel(this, new CancelableCommandParameter());
            }
        }

        #endregion

        FilterGroupViewModel CreateFilterGroupViewModel(FilterGroupPocoOld poco)
        {
            var vm = new FilterGroupViewModel(ServiceLocator, _NavigationCmc, this);
            // Every group view model created here is subscribed to GroupVm_PropertyChanged;
            // DeleteFilterGroup and InternalSave are where that subscription is removed.
            vm.Fill(poco, true);
            vm.PropertyChanged += GroupVm_PropertyChanged;

            return vm;
        }

        internal void ReValidate()
        {
            // The Where is evaluated lazily as the loop runs, so only groups still in edit mode at
            // that point are revalidated.
            var selectedGroups = Groups.Where(g => g.IsInEditMode);
            foreach (var group in selectedGroups)
            {
                group.ReValidate();
            }
        }

        void GroupVm_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            var vm = sender as FilterGroupViewModel;

            // A group that has just left edit mode, for example after a valid rename, becomes the
            // selection; if it is already selected, the setter does nothing.
            if (vm != null && args.PropertyName == "IsInEditMode" && vm.IsInEditMode == false)
            {
                SelectedGroup = vm;
            }
        }

        protected override bool InternalCanSave(object parameter)
        {
            // For example, a new group whose name still clashes stays in edit mode, so Save stays
            // disabled until the name no longer clashes.
            return SelectedGroup != null && !IsAnyGroupInEditMode();
        }

        private bool IsAnyGroupInEditMode()
        {
            return _Groups.FirstOrDefault(vm => vm.IsInEditMode == true) != null;
        }

        protected override void InternalSave(object parameter)
        {
            // Switching edit mode off raises IsInEditMode while the handler is still attached; the
            // handler reselects the same group, which changes nothing.
            if (SelectedGroup != null && SelectedGroup.IsInEditMode)
            {
                SelectedGroup.IsInEditMode = false;
            }

            // Event-Handler entfernen
            foreach (var group in _Groups)
            {
                // Handlers are removed before the base save, so later changes to these group view
                // models no longer move the selection.
                group.PropertyChanged -= GroupVm_PropertyChanged;
            }

            base.InternalSave(parameter);
        }

        //Help
        protected override Tuple<string, string> GetHelpInformation()
        {
            // The help topic is a fixed pair taken from shared constants.
            return AllgemeinHelpInformationConstants.Filtergruppen;
        }
    }
}
