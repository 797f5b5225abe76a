/*
 * Lets the user pick a filter group in a modal dialog and apply it to the register's document.
 * After Ok, and after a confirmation when the document already has a group, it writes the group id
 * into the document and persists it. It then refreshes the container's filter group view models
 * and stores the container's year-dependent settings in the navigation cache. In every case it
 * ends by reselecting a group: the earlier selection after a cancel, the newly applied one after
 * an apply, or the root group when no match is found.
 */
using System;
using System.Linq;
using System.Windows;

using Microsoft.Practices.ServiceLocation;

using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

using WAC.Applications.Global.Portal;

namespace Daltetec.Pelriro.Client.Modules.Navigation.Commands
{
    public class ApplyFilterGroupCommand : CommandBase<RegisterViewModel>
    {
        #region Fields

        /// <summary>
        /// Navigation cache, used here to persist the document, look up user-defined groups, read
        /// the selected years and hold the current settings.
        /// </summary>
        private INavigationCmc _NavigationCmc;

        #endregion

        public ApplyFilterGroupCommand(RegisterViewModel vm, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider, INavigationCmc navCmc)
            : base(vm, viewManager, localizedResourceProvider)
        {
            this._NavigationCmc = navCmc;
        }

        public override bool CanExecuteImpl(object parameter)
        {
            // Enabled for every structure type except FolderStructure.
            return ViewModel.DocumentPoco.FolderStructureType != FolderStructureType.FolderStructure;
        }

        public override void ExecuteImpl(object parameter)
        {
            ApplyFilterGroupsViewModel applyGroupsVM = null; 
            // Captured before the dialog so a cancelled dialog can restore this selection at the
            // end.
            FilterGroupViewModelBase selectedGroup = ViewModel.NavigationItemContainerViewModel.SelectedGroup;
            
            DialogResult result = 
                ServiceLocator.GetInstance<IViewManager>().
                    ActivateViewAsDialog(
                        "NavigationModuleApplyFilterGroupsView", 
                        DialogButtonsKind.OkCancel, 
                        null, 
                        (v, vm) =>
                        {
                            v.ResizeMode = ResizeMode.CanResizeWithGrip;
                            v.StartupWidth = 400;
                            v.StartupHeight = 300; 
                            v.IsModal = true;
                            v.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            // applyGroupsVM is only assigned inside this setup callback and is
                            // read after the dialog returns with Ok.
                            applyGroupsVM = (ApplyFilterGroupsViewModel)vm;
                            applyGroupsVM.SetTitleResourceKeys("DialogTitle_ApplyFilter", typeof(NavigationResourceStrings).FullName);
                            applyGroupsVM.Initialize(ViewModel);
                        }
                    );

            // Because of the short-circuit, the confirmation prompt appears only after Ok was
            // pressed.
            if ((result == DialogResult.Ok) && MayApplyFilterGroups())
            {
                FilterGroupViewModel selectedFilterGroupViewModel = applyGroupsVM.SelectedGroup;
                // The old id is kept so TryChangeFilterGroupViewModels can be told which group is
                // being replaced.
                Guid currentFilterGroupId = ViewModel.DocumentPoco.IdFilterGroup;
                ViewModel.DocumentPoco.IdFilterGroup = GetFilterGroup(selectedFilterGroupViewModel.FilterGroupPoco).IdFilterGroup;
                // IdFilterGroup im Document ändern

                DaltetecFrameworkClientModulesNavigationExtensionMethods.PersistDocument(
                    _NavigationCmc, ViewModel.Parent, null, ViewModel, PersistAction.Store);

                // Switching to the dialog's group makes the final lookup select the group that was
                // just applied.
                selectedGroup = applyGroupsVM.SelectedGroup; 

                // FilterGroups setzen
                int year = _NavigationCmc.SelectedYears.Count == 1 ? _NavigationCmc.SelectedYears.First() : 0;
                // Before this call, year is the single selected year, or 0 when zero or several
                // years are selected. For example, selecting only 2021 stores the settings under
                // key 2021 below.
                ViewModel.NavigationItemContainerViewModel.TryChangeFilterGroupViewModels(
                    ViewModel.IdFilterGroup,
                    currentFilterGroupId,
                    Daltetec.Framework.Shared.Core.BasicServices.Common.ChangeKind.Change);

                // Overwrites or adds the settings entry for that year key with the container's
                // current state.
                _NavigationCmc.CurrentSettings.YearDependentSettings[year] = ((NavigationContainerViewModel)ViewModel.NavigationItemContainerViewModel).GetYearDependentSettings();
            }
            
            // Runs after both Ok and Cancel. If no group in the container has a matching id, the
            // root group is selected instead.
            FilterGroupViewModelBase foundVM = FindFilterGroupViewModel(selectedGroup);

            if (foundVM != null)
            {
                foundVM.IsSelected = true;
            }
            else
            {
                ViewModel.NavigationItemContainerViewModel.SelectRootFilterGroup();
            }
        }

        /// <summary>
        /// Non-user-defined groups are returned unchanged. A user-defined group is swapped for the
        /// cached group that FindFilterGroup returns for a matching DisplayName, so its
        /// IdFilterGroup is taken from the cache.
        /// </summary>
        private FilterGroupPocoOld GetFilterGroup(FilterGroupPocoOld selectedGroup)
        {
            FilterGroupPocoOld filterGroupToReturn = selectedGroup;
            if (selectedGroup.IsUserDefined)
            {
                filterGroupToReturn = _NavigationCmc.FindFilterGroup(
                    delegate(FilterGroupPocoOld fg)
                    {
                        return fg.DisplayName == selectedGroup.DisplayName;
                    }
                );
            }
            return filterGroupToReturn;
        }

        /// <summary>
        /// Linear scan by IdFilterGroup that returns the first match, or null.
        /// </summary>
        private FilterGroupViewModelBase FindFilterGroupViewModel(FilterGroupViewModelBase vm)
        {
            foreach (FilterGroupViewModelBase group in ViewModel.NavigationItemContainerViewModel.Groups)
            {
                if (group.IdFilterGroup == vm.IdFilterGroup)
                    return group;
            }

            return null;
        }

        /// <summary>
        /// A document without a filter group (Guid.Empty) may always be assigned one. Otherwise the
        /// user must answer Yes to replace the existing group.
        /// </summary>
        private bool MayApplyFilterGroups()
        {
            if (ViewModel.DocumentPoco.IdFilterGroup != Guid.Empty)
            {
                var dbRes = ViewManager.ShowLocalizedMessageBox(
                    LocalizedResourceProvider,
                    "DialogTitle_ApplyFilter",
                    "DialogText_RegisterHasAlreadyFilterGroupApplied",
                    DialogButtonsKind.YesNo,
                    DialogImageKind.Question
                );

                return dbRes == DialogResult.Yes;
            }
            return true;
        }
    }
}
