/*
 * Keeps a ribbon drop-down of company years in step with the navigation's set of selected years,
 * and rebuilds the folder structure when that set changes. Setup fills the drop-down once on a
 * background task and picks an initial selection. Later calls such as SelectYears,
 * UpdateFolderStructure, AddFolderStructureYear and ReloadFolderStructure all write the selection
 * through UpdateSelectedYears and mirror it onto the ribbon items via
 * UpdateRibbonControlSelectedItems. FillYear then decides, after asking about open documents and
 * about carrying a structure forward, whether to queue a rebuild, roll the selection back, or do
 * neither. The ribbon control and its drop-down view model share one item order, so insertions and
 * removals touch both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class StructureYearManager
    {
        public IServiceLocator _ServiceLocator { get; set; }
        private Dispatcher _Dispatcher;
        private IAccessControlCmc _AccessControlCmc;
        private NavigationCmc _NavigationCmc;
        private BackgroundDispatcherService _BackgroundDispatcherService;
        private RibbonComboBoxDropDownViewModel _JahresauswahlDropDownViewModel;
        /// <summary>
        /// Set to true only after the first successful folder-structure build in
        /// FillFolderStructure; while it is true, Setup returns immediately.
        /// </summary>
        public bool _FolderStructureInitialized;
        private IRibbonContainerControl _JahresauswahlRibbonControl;
        private ILocalizedResourceProvider _LocalizedResourceProvider;
        private NavigationContainerViewModel _NavigationContainerViewModel;
        private IHelpProvider _HelpProvider;

        /// <summary>
        /// Derived in UpdateSelectedYears from the selection as it stood before the latest change:
        /// the single selected year, or 0 when several were selected.
        /// </summary>
        internal int CurrentSettingsKey { get; private set; }

        public StructureYearManager(IServiceLocator serviceLocator, NavigationCmc navigationCmc)
        {
            _ServiceLocator = serviceLocator;
            _Dispatcher = _ServiceLocator.GetDispatcher();
            _AccessControlCmc = _ServiceLocator.GetInstance<IAccessControlCmc>();
            _BackgroundDispatcherService = _ServiceLocator.GetInstance<BackgroundDispatcherService>();
            _LocalizedResourceProvider = _ServiceLocator.GetInstance<ILocalizedResourceProvider>();
            _HelpProvider = serviceLocator.GetInstance<IHelpProvider>();

            _NavigationCmc = navigationCmc;
        }

        /// <summary>
        /// Must run before the other members that use the drop-down or the navigation container,
        /// because both are fetched here. The container is read through the dispatcher so that
        /// UI-owned state is accessed on its thread.
        /// </summary>
        public void Setup(CancellationToken token)
        {
            if (_FolderStructureInitialized)
                return;

            _NavigationContainerViewModel = _ServiceLocator.GetDispatcher().Invoke(() => _NavigationCmc.NavigationContainer);

            _JahresauswahlRibbonControl = GetYearSelectionRibbonDropDown();
            if (_JahresauswahlRibbonControl == null)
                throw new ArgumentNullException(nameof(_JahresauswahlRibbonControl));

            // Multi-select is switched on only when the control supports it;
            // GetYearSelectionRibbonDropDown casts to that interface unconditionally.
            if (_JahresauswahlRibbonControl is IRibbonMultiSelectControl jahresauswahlRibbonControl)
                jahresauswahlRibbonControl.CanMultiSelect = true;

            _JahresauswahlRibbonControl.CanUserResizeHorizontally = false;
            _JahresauswahlRibbonControl.CanUserResizeVertically = true;

            FülleJahresauswahl(token);
        }

        /// <summary>
        /// Builds the year items on a background task sized as one unit per company year plus one
        /// for the final selection step, then blocks the caller until the queued work completes.
        /// </summary>
        private void FülleJahresauswahl(CancellationToken token)
        {
            var previousSelectedYears = GetYearsToSelect();

            // Settings only seed the selection when nothing is selected yet, so an existing
            // selection survives a repeated fill.
            if (_NavigationCmc.SelectedYears.Count == 0)
                UpdateSelectedYears(previousSelectedYears);

            using (BackgroundDispatcherServiceTask task = _BackgroundDispatcherService.CreateTask(_NavigationCmc.CurrentCompany.CompanyYears.Count + 1, token, null))
            {
                foreach (var year in _NavigationCmc.CurrentCompany.CompanyYears)
                {
                    // Years the user may not read get no item, so they can never be selected from
                    // the ribbon.
                    if (_AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Read, _NavigationCmc.CurrentCompany, year, null))
                    {
                        task.EnqueueInvoke(1, () =>
                        {
                            IRibbonControl rc = null;
                            rc = CreateYearRibbonItem(_JahresauswahlRibbonControl, year);
                            _JahresauswahlRibbonControl.PasteChild(rc);
                        });
                    }
                }

                // The last queued step runs after all item creations, so selection syncing sees
                // the complete child list.
                task.EnqueueInvoke(1, () =>
                {
                    UpdateRibbonControlSelectedItems();

                    // Fallback when none of the saved years has a visible item, e.g. saved 2019
                    // but only 2021 to 2023 readable.
                    if (!_JahresauswahlRibbonControl.Children.OfType<ISelectableItem>().Any(i => i.IsSelected))
                    {
                        var yearsToCreate = _NavigationCmc.CurrentCompany.StructureYears.Where(y => _AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Read, _NavigationCmc.CurrentCompany, y, null)).ToList();
                        if (yearsToCreate.Count > 0)
                        {
                            // The reference point is the highest previously selected year, or the
                            // current calendar year when there is none.
                            var sourceYear = previousSelectedYears?.WhenNotNull(y => y.Max()) ?? 0;
                            if (sourceYear == 0)
                                sourceYear = DateTime.Now.Year;

                            // Picks the first readable structure year after the reference, else
                            // the highest. Example: structure years 2021, 2022, 2023 and reference
                            // 2022 give 2023; reference 2023 finds nothing later, FirstOrDefault
                            // yields 0, so Max gives 2023.
                            var yearToSelect = yearsToCreate.OrderBy(y => y).FirstOrDefault(y => y > sourceYear);
                            if (yearToSelect == 0)
                                yearToSelect = yearsToCreate.Max();

                            // If no item carries that title, the first item is used instead, and
                            // its title is parsed back so the selected year always matches a real
                            // item.
                            var ribbonControl = _JahresauswahlRibbonControl.Children.FirstOrDefault(c => c.Title == yearToSelect.ToString());
                            if (ribbonControl == null)
                                ribbonControl = _JahresauswahlRibbonControl.Children.FirstOrDefault();

                            if (ribbonControl != null)
                            {
                                yearToSelect = Convert.ToInt32(ribbonControl.Title);
                                SelectYears(false, false, yearToSelect);
                            }
                        }
                    }

                    _JahresauswahlDropDownViewModel.Setup(_JahresauswahlRibbonControl.Children);
                    // Passing null as the previous years makes JahresvortragIfNeeded return null
                    // and disables any rollback; false skips writing settings during this initial
                    // fill.
                    FillYear(null, false);
                });

                task.EnqueueCompleted();

                task.Wait();
            }
        }

        /// <summary>
        /// Prefers the saved multi-year list, then the single saved year. Example for the
        /// never-chosen case: current year 2025 and structure years 2022 and 2023 give 2023.
        /// </summary>
        private List<int> GetYearsToSelect()
        {
            if (_NavigationCmc.CurrentSettings.SelectedYears != null && _NavigationCmc.CurrentSettings.SelectedYears.Count > 0)
                return _NavigationCmc.CurrentSettings.SelectedYears.ToList();

            // Legacy implementierung laden und ermitteltes jahr in die SelectedYears laden
            if (_NavigationCmc.CurrentSettings.SelectedYear <= 0)
            {
                // Jahr wurde vom Benutzer noch nie ausgewählt, min jahr wird ausgewählt
                var yearToSelect = DateTime.Now.Year;
                if (!_NavigationCmc.CurrentCompany.StructureYears.Contains(yearToSelect))
                    yearToSelect = _NavigationCmc.CurrentCompany.StructureYears.Max();

                return new List<int> { yearToSelect };
            }

            return  new List<int> { _NavigationCmc.CurrentSettings.SelectedYear };
        }

        /// <summary>
        /// The item's title is the year as text; every other lookup in this class parses titles
        /// back to int, so titles must stay numeric.
        /// </summary>
        private IRibbonControl CreateYearRibbonItem(IRibbonContainerControl comboBoxControl, int year)
        {
            var dropDownRc = comboBoxControl.CreateChild($"RibbonGroupItem_Year-Item-Year-{year}", ControlType.RibbonDropdownSelectItem);
            dropDownRc.Title = year.ToString();
            ((ISelectableItem)dropDownRc).IsSelectable = true;
            return dropDownRc;
        }

        /// <summary>
        /// Inserts the year's item, if it is a company year without an item, at its sorted
        /// position, then adds the year to the selection.
        /// </summary>
        internal void AddFolderStructureYear(int year)
        {
            if (_NavigationCmc.CurrentCompany.CompanyYears.Contains(year))
            {
                int index;
                IRibbonControl newControl = null;

                if (FindInsertIndex(year, _JahresauswahlRibbonControl, out index))
                {
                    newControl = CreateYearRibbonItem(_JahresauswahlRibbonControl, year);
                    // The same index is used for the ribbon and for the view model's item list so
                    // both keep the same order.
                    _ServiceLocator.InvokeOnUi(() =>
                    {
                        _JahresauswahlRibbonControl.InsertChild(index, newControl);
                        _JahresauswahlDropDownViewModel.Items.Insert(index, newControl);
                    });
                }
            }

            _ServiceLocator.InvokeOnUi(() =>
            {
                // A year that is already selected is not added twice, as with SelectYears with
                // loadAdditional.
                UpdateSelectedYears(_NavigationCmc.SelectedYears.Concat(new[] { year }).Distinct().ToList());
                UpdateRibbonControlSelectedItems();
                _JahresauswahlDropDownViewModel.Reset();
            });
        }

        /// <summary>
        /// Shorthand that also triggers a folder-structure rebuild and replaces rather than extends
        /// the selection.
        /// </summary>
        internal void SelectYears(params int[] years)
        {
            SelectYears(true, false, years);
        }

        internal void SelectYears(bool updateFolderStructure, bool loadAdditional, params int[] years)
        {
            // A null or empty array, or any 0 among the years, means all structure years. Example:
            // SelectYears(0) selects every year the company has a structure for.
            if (years == null || years.Length == 0 || years.Contains(0))
                years = _NavigationCmc.CurrentCompany.StructureYears.ToArray();

            // With loadAdditional the given years are merged into the current selection without
            // duplicates.
            if (loadAdditional)
                years = _NavigationCmc.SelectedYears.Concat(years).Distinct().ToArray();

            UpdateSelectedYears(years.ToList());

            UpdateRibbonControlSelectedItems();

            if (updateFolderStructure)
                FillYear(null);
        }

        /// <summary>
        /// Reads the user's choice from the ribbon items, applies it, and rebuilds; the previous
        /// selection is kept so FillYear can roll back if the user declines.
        /// </summary>
        internal void UpdateFolderStructure(bool saveSettings, CancellationToken token)
        {
            if (_JahresauswahlRibbonControl == null || token.IsCancellationRequested)
                return;

            //modifier selected items to property
            var selectedYears = _JahresauswahlRibbonControl.Children.OfType<ISelectableItem>().Where(si => si.IsSelected).Select(rc => Convert.ToInt32(((IRibbonControl)rc).Title)).ToList();

            // Copied before UpdateSelectedYears replaces the collection, so it still holds the old
            // selection.
            var previousSelectedYears = _NavigationCmc.SelectedYears.ToList();

            UpdateSelectedYears(selectedYears);

            if (token.IsCancellationRequested)
                return;

            FillYear(previousSelectedYears, saveSettings);

            if (token.IsCancellationRequested)
                return;

            UpdateRibbonControlSelectedItems();

            if (token.IsCancellationRequested)
                return;

            // Company years that have no structure yet are made selectable again, so the user can
            // pick them and be offered a carry-forward.
            var yearsNotExtists = _NavigationCmc.CurrentCompany.CompanyYears.Except(_NavigationCmc.CurrentCompany.StructureYears).ToList();
            _JahresauswahlRibbonControl.Children.Where(c => yearsNotExtists.Contains(Convert.ToInt32(c.Title))).AllExecute(i => ((ISelectableItem)i).IsSelectable = true);
        }

        /// <summary>
        /// The control is fetched lazily here because this may run before Setup has stored it.
        /// </summary>
        private void UpdateRibbonControlSelectedItems()
        {
            if (_JahresauswahlRibbonControl == null)
                _JahresauswahlRibbonControl = GetYearSelectionRibbonDropDown();

            _ServiceLocator.InvokeOnUi(() =>
            {
                _JahresauswahlRibbonControl.Children.AllExecute(i =>
                {
                    if (i is ISelectableItem selectableItem)
                        selectableItem.IsSelected = _NavigationCmc.SelectedYears.Contains(Convert.ToInt32(i.Title));
                });
                _JahresauswahlDropDownViewModel.Reset();
            });
        }

        /// <summary>
        /// CurrentSettingsKey is taken from the outgoing selection when there is one. Example:
        /// previous {2023} gives 2023, previous {2022, 2023} gives 0; with no previous selection
        /// and new {2024} it is 2024.
        /// </summary>
        private void UpdateSelectedYears(IList<int> years)
        {
            if (_NavigationCmc.SelectedYears.Count > 0)
                CurrentSettingsKey = _NavigationCmc.SelectedYears.Count == 1 ? _NavigationCmc.SelectedYears.First() : 0;
            else
                CurrentSettingsKey = years.Count == 1 ? years.First() : 0;

            // Wrapping in a read-only collection means callers replace the selection through this
            // method rather than altering it in place.
            _NavigationCmc.SelectedYears = new ReadOnlyCollection<int>(years);
        }

        /// <summary>
        /// Combines the two dialogs into one outcome: true rebuilds, false rolls the selection back
        /// to previousSelectedYears, null leaves it alone. A completed carry-forward maps to null,
        /// a declined one to false, and no carry-forward needed keeps true.
        /// </summary>
        private void FillYear(IEnumerable<int> previousSelectedYears, bool saveSettings = true)
        {
            bool? closeDocuments = CloseDocumentsIfNeeded();
            if (closeDocuments == true)
            {
                var jahresvortrag = JahresvortragIfNeeded(previousSelectedYears);
                if (jahresvortrag == false)
                    closeDocuments = false;
                else if (jahresvortrag == true)
                    closeDocuments = null;
            }

            if (closeDocuments == true && _NavigationContainerViewModel != null)
            {
                // The rebuild goes through the container's task queue as a cancelable append, and
                // the settings are written inside that queued work before the structure is
                // refilled.
                _NavigationContainerViewModel.ExposedTaskQueue.CancelAppendAsync((CancellationToken token) =>
                {
                    if (saveSettings)
                        _NavigationCmc.WriteCompanySettings();

                    FillFolderStructure(token);
                    // Published after FillFolderStructure returns; that call only starts the
                    // busy-wrapped work, so listeners may run before the structure is complete.
                    _ServiceLocator.GetInstance<SelectedYearChangedEvent>().Publish(EventArgs.Empty);
                });
            }
            else if (closeDocuments == false && previousSelectedYears != null)
                SelectYears(false, false, previousSelectedYears.ToArray());
        }

        /// <summary>
        /// Runs inside a busy indicator and checks the token before and after filling, so a
        /// canceled rebuild publishes no events.
        /// </summary>
        private void FillFolderStructure(CancellationToken token)
        {
            _ServiceLocator.GetInstance<IBusyItemManager>().SurroundBusyAsync(_NavigationContainerViewModel, "LoadingFolderStructure_BusyText", typeof(NavigationResourceStrings).FullName, () =>
            {
                if (token.IsCancellationRequested)
                    return;

                _NavigationContainerViewModel.FillFolderStructure(token, _NavigationCmc.CompleteCompanyStructure);

                if (token.IsCancellationRequested)
                    return;

                // The initialized event is raised once per manager, before the changed event that
                // every rebuild raises.
                if (!_FolderStructureInitialized)
                {
                    _ServiceLocator.GetInstance<FolderStructureInitializedEvent>().Publish(_NavigationCmc.CurrentCompany);
                    _FolderStructureInitialized = true;
                }

                _ServiceLocator.GetInstance<FolderStructureChangedEvent>().Publish(_NavigationCmc.CurrentCompany);
            });
        }

        /// <summary>
        /// Returns true when no open document belongs to a year that has left the selection, or
        /// after all such documents were closed. Documents with CalendarYear 0 are never
        /// considered.
        /// </summary>
        private bool CloseDocumentsIfNeeded()
        {
            //keine Fremdkeyverknüpfung mit dem sqlAccess, für unnamed documents/ schriftverkehr
            var documentsToClose = _NavigationCmc.OpenApplicationViewModels.ToList();
          
            if (documentsToClose.Count == 0)
                return true;


            var notSelectedYears = documentsToClose.Where(ovm => ovm.DocumentPoco.CalendarYear != 0).Select(ovm => ovm.DocumentPoco.CalendarYear).Except(_NavigationCmc.SelectedYears).ToList();
            if (notSelectedYears.Count == 0)
                return true;

            var viewManager = _ServiceLocator.GetInstance<IViewManager>();
            DialogResult dr = DialogResult.None;

            _ServiceLocator.InvokeOnUi(() => dr = viewManager.ShowLocalizedMessageBox(_LocalizedResourceProvider, "DialogTitle_FillYear", "DialogText_ChangeYear", DialogButtonsKind.OkCancel, DialogImageKind.Warning));
            // Any answer other than Ok keeps every document open and reports false, which triggers
            // the rollback in FillYear.
            if (dr != DialogResult.Ok)
                return false;

            var viewModelsToClose = documentsToClose.Where(ovm => ovm.DocumentPoco.CalendarYear != 0 && notSelectedYears.Contains(ovm.DocumentPoco.CalendarYear)).ToList();

            foreach (IBusinessApplicationViewModel viewModel in viewModelsToClose)
            {
                CancelableCommandParameter cp = new CancelableCommandParameter();
                viewManager.CloseViewModel(viewModel, cp);

                // A document that refuses to close stops the loop; documents closed before it stay
                // closed.
                if (cp.Cancel)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no newly selected year lacks a structure or when there is no previous
        /// selection to compare with; otherwise shows the carry-forward dialog.
        /// </summary>
        private bool? JahresvortragIfNeeded(IEnumerable<int> previousSelectedYears)
        {
            var viewManager = _ServiceLocator.GetInstance<IViewManager>();

            // Example: selected {2023, 2024} with structure years {2022, 2023} gives newYears
            // [2024].
            var newYears = _NavigationCmc.SelectedYears.Except(_NavigationCmc.CurrentCompany.StructureYears).OrderBy(y => y).ToList();
            if (newYears.Count == 0 || previousSelectedYears == null)
                return null;


            var jahre = string.Join(", ", newYears);
            var dialogMessage = string.Format(_LocalizedResourceProvider.GetString("StructureYearNotExistsMessage", typeof(NavigationResourceStrings).FullName), jahre, jahre);
            // The dialog defaults to copying from the latest existing structure year into the
            // highest new year that was not selected before.
            var defaultSourceYear = _NavigationCmc.CurrentCompany.StructureYears.Max();

            var dialogResult = viewManager.ActivateViewAsDialog("Daltetec.Pelriro.Shared.Core.Allgemein.YearForward", DialogButtonsKind.OkCancelShowNo, DialogImageKind.Question, (view, vm) =>
            {
                view.IsModal = true;
                view.StartupWidth = 310;
                view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (vm is ITitledItem titledvm)
                    titledvm.Title = _LocalizedResourceProvider.GetString("YearForwardDialogTitleStructure", "Daltetec.Pelriro.Client.Modules.Allgemein.YearForward.YearForwardResources");
                if (vm is ISetupTeardown su)
                {
                    var targetYear = _NavigationCmc.SelectedYears.Except(_NavigationCmc.CurrentCompany.StructureYears).Except(previousSelectedYears).Max();
                    su.SetupParameter = new Client.Core.Infrastructure.YearForward.YearForwardSetupParameter
                    {
                        ForwardType = YearForwardType.ForwardStructure,
                        DefaultSourceYear = defaultSourceYear,
                        DefaultTargetYear = targetYear,
                        ExterneDokumenteVortragen = true,
                        SchriftverkehrDokumenteVortragen = true
                    };
                }
            });


            switch (dialogResult)
            {
                //nicht übertragen
                case DialogResult.Show: // No
                    // For No, the item for the highest selected year is unticked; its selection is
                    // then restored by the rollback in FillYear.
                    var ribbonControl = _JahresauswahlRibbonControl.Children.FirstOrDefault(c => Convert.ToInt32(c.Title) == _NavigationCmc.SelectedYears.Max());
                    if (ribbonControl != null)
                    {
                        ((ISelectableItem)ribbonControl).IsSelected = false;
                        _JahresauswahlDropDownViewModel.Reset();
                    }
                    return false;

                case DialogResult.Ok: // YES / Jahr wurde erfolgreich übertragen
                    // Ok counts as handled. The rebuild and the rollback are both skipped.
                    return true;

                // Cancel and any other result restore the previous selection.
                default:
                    return false;
            }
        }
      
        /// <summary>
        /// The drop-down view model is created once and reattached each time the control is
        /// fetched, so repeated calls share the same items list.
        /// </summary>
        private IRibbonContainerControl GetYearSelectionRibbonDropDown()
        {
            var comboBoxControl = _ServiceLocator.GetInstance<IRibbon>().FindRecursive(Guid.Empty, "RibbonGroupItem_Year") as IRibbonContainerControl;
            if (_JahresauswahlDropDownViewModel == null)
                _JahresauswahlDropDownViewModel = new RibbonComboBoxDropDownViewModel(_ServiceLocator, _NavigationCmc, _LocalizedResourceProvider, _HelpProvider);

            ((IRibbonMultiSelectControl)comboBoxControl).DropDown = _JahresauswahlDropDownViewModel;

            return comboBoxControl;
        }

        /// <summary>
        /// Assumes the items are ordered from newest to oldest. Example: titles 2024, 2022 and new
        /// year 2023 give index 1 and true; 2020 gives index 2, the end; 2022 gives false because
        /// it exists.
        /// </summary>
        private static bool FindInsertIndex(int newYear, IRibbonContainerControl comboBoxControl, out int index)
        {
            index = -1;

            foreach (IRibbonControl rc in comboBoxControl.Children)
            {
                int currentyear = 0;

                // Non-numeric titles still advance the index, so it stays a position in the child
                // list.
                index++;

                if (int.TryParse(rc.Title, out currentyear))
                {
                    //index schon vorhanden
                    if (currentyear == newYear)
                        return false;

                    if (currentyear > 0 && currentyear < newYear)
                        return true;
                }
            }


            index = comboBoxControl.Children.Count();

            return true;
        }

        /// <summary>
        /// Here jahre is the list of years that remain. If a removed year was selected, the
        /// remaining selected years are kept, or the last remaining year is chosen when none are
        /// left; a rebuild only runs in that case.
        /// </summary>
        internal void ReloadFolderStructure(IList<int> jahre, CancellationToken none)
        {
            var yearsDeleted = _NavigationCmc.CurrentCompany.CompanyYears.Except(jahre).ToList();
            var yearsToSelect = new List<int>();
            if (DeletedYearSelected(yearsDeleted))
            {
                //not deleted selected years
                foreach (var selectedyear in _NavigationCmc.SelectedYears)
                {
                    if (!yearsDeleted.Contains(selectedyear))
                        yearsToSelect.Add(selectedyear);
                }

                //max year selected
                if (yearsToSelect.Count == 0)
                    yearsToSelect.Add(jahre.Last());
            }

            RemoveDeletedYears(yearsDeleted);

            if (yearsToSelect.Count > 0)
                SelectYears(true, false, yearsToSelect.ToArray());
        }

        /// <summary>
        /// Reports whether any currently selected year appears in the given list; all selected
        /// years are checked.
        /// </summary>
        private bool DeletedYearSelected(IEnumerable<int> yearsToUnselect)
        {
            var result = false;
            foreach (var selectedyear in _NavigationCmc.SelectedYears)
            {
                if (yearsToUnselect.Contains(selectedyear))
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns whether at least one item was removed.
        /// </summary>
        private bool RemoveDeletedYears(List<int> yearsDeleted)
        {
            var result = false;
            foreach (var year in yearsDeleted)
            {
                // Only years still listed in CompanyYears are looked up. Their items are then
                // removed from the drop-down list and from the ribbon.
                if (_NavigationCmc.CurrentCompany.CompanyYears.Contains(year))
                {
                    // Removal uses the found control both as the view model item and, via its
                    // model element id, as the ribbon child, so both lists shrink together.
                    var codeDto = FindControlToDelete(year, _JahresauswahlRibbonControl);
                    if (codeDto != null)
                    {
                        _JahresauswahlDropDownViewModel.Items.Remove(codeDto);
                        _JahresauswahlRibbonControl.CutChild(codeDto.RibbonModelElementId);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first child whose title parses to the year, or null when no item carries it.
        /// </summary>
        private IRibbonControl FindControlToDelete(int year, IRibbonContainerControl jahresauswahlRibbonControl)
        {
            foreach (IRibbonControl rc in jahresauswahlRibbonControl.Children)
            {
                int jahr = 0;
                if (int.TryParse(rc.Title, out jahr))
                {
                    if (jahr == year)
                    {
                        return rc;
                    }
                }
            }
            return null;
        }
    }
}
