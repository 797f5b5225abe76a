/*
 * Drives the folder-structure navigation tree for a company and keeps it in step with the rest of
 * the client. Setup queues the company load on the task queue, and that load runs inside a busy
 * scope that loads the company and then updates the selected years. Saved per-year settings
 * (selected filter group, expanded registers, selected item, visible group count) are restored by
 * ApplyNavigationSettings on the UI thread and captured again by GetYearDependentSettings. The
 * constructor subscribes to the add-document event of the concrete NavigationCmc, which inserts
 * new DocumentViewModels beside or inside a reference item, and Dispose removes that subscription.
 * A change of active document selects the matching tree item and expands its ancestors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Sys.ExceptionHandling;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  /// <summary>
  /// Application specific container viewmodel for Navigation module.
  /// </summary>
  public class NavigationContainerViewModel : NavigationContainerViewModelBase, IDisposable
  {
    #region fields

    /// <summary>
    /// Resolved once in the constructor; wraps both the company load and the recursive
    /// expand/collapse work so that the busy text is shown while they run.
    /// </summary>
    private IBusyItemManager _BusyItemManager;

    /// <summary>
    /// Captured from the thread that constructs the view model and set to null again in Dispose.
    /// </summary>
    private Dispatcher _Dispatcher;

    /// <summary>
    /// Each command field stays null until its property getter first runs; the getter then creates
    /// the command and caches it, so later reads return the same instance.
    /// </summary>
    private ICommand _FindDocumentCommand;

    private ICommand _CollapseAllCommand;

    private ICommand _ExpandAllCommand;

    private ICommand _OpenCompanyCommand;

    private ICommand _TestDocumentsCommand;

    /// <summary>
    /// Restored from the year settings or set to 5 in ApplyNavigationSettings, and written back by
    /// GetYearDependentSettings.
    /// </summary>
    private int _VisibleGroups;

    #endregion fields


    #region properties

    /// <summary>
    /// Gets the exposed TaskQueue.
    /// </summary>
    public ITaskQueue ExposedTaskQueue
    {
      get { return TaskQueue; }
    }
    /// <summary>Documents Search command</summary>
    public ICommand FindDocumentCommand
    {
      get
      {
        if (_FindDocumentCommand == null)
        {
          // Built with this view model, the view manager and the localized resource provider from
          // the base class.
          _FindDocumentCommand = new SearchDocumentCommand(this, ViewManager, LocalizedResourceProvider);
        }

        return _FindDocumentCommand;
      }
    }

    /// <summary>
    /// Collapses all groups in the current filtergroup view.
    /// </summary>
    public ICommand CollapseAllCommand
    {
      get
      {
        if (_CollapseAllCommand == null)
        {
          _CollapseAllCommand = new RelayCommand(ServiceLocator, (_) =>
          {
            // Moves the selection to the first top-level item of the selected group before
            // collapsing; both steps rely on a selected group being present.
            SelectedItem = SelectedGroup.Items.FirstOrDefault();
            ExpandRegisters(SelectedGroup.Items, false);
          });
        }

        return _CollapseAllCommand;
      }
    }

    /// <summary>
    /// Expands all groups in the current filtergroup view.
    /// </summary>
    public ICommand ExpandAllCommand
    {
      get
      {
        if (_ExpandAllCommand == null)
        {
          _ExpandAllCommand = new RelayCommand(ServiceLocator, (_) =>
          {
            // Expansion recurses through every nested register of the selected group.
            ExpandRegisters(SelectedGroup.Items, true);
          });
        }

        return _ExpandAllCommand;
      }
    }
    /// <summary>
    /// Opens the company browser.
    /// </summary>
    public ICommand OpenCompanyCommand
    {
      get
      {
        if (_OpenCompanyCommand == null)
        {
          _OpenCompanyCommand = new RelayCommand(ServiceLocator, (_) =>
          {
            // The company browser is resolved from the service locator each time the command runs,
            // not at creation.
            var companyBrowser = ServiceLocator.GetInstance<ICompanyBrowser>();
            companyBrowser.ShowCompanyBrowser(ServiceLocator, false);
          });
        }

        return _OpenCompanyCommand;
      }
    }

    /// <summary>
    /// Opens all documents of the folder structure one after another for testing purposes.
    /// </summary>
    public ICommand TestDocumentsCommand
    {
      get
      {
        if (_TestDocumentsCommand == null)
        {
          _TestDocumentsCommand = new RelayCommand(ServiceLocator, (_) =>
          {
            // StartTest returns at once unless its environment variable holds a non-zero number,
            // so the command does nothing otherwise.
            StartTest();
          });
        }

        return _TestDocumentsCommand;
      }
    }

    /// <summary>
    /// Gets and sets the number of the groups that should be visible in the current filtergroups view.
    /// </summary>
    public int VisibleGroups
    {
      get => _VisibleGroups;
      set
      {
        // Raises PropertyChanged only when the value actually changes.
        if (_VisibleGroups != value)
        {
          _VisibleGroups = value;
          RaisePropertyChanged(() => VisibleGroups);
        }
      }
    }

    #endregion properties

    #region ctor

    public NavigationContainerViewModel(IServiceLocator sl) : base(sl)
    {
      _Dispatcher = Dispatcher.CurrentDispatcher;
      _BusyItemManager = sl.GetInstance<IBusyItemManager>();
      // The add-document event is only handled when NavigationCmc is the concrete NavigationCmc
      // type; Dispose removes the handler under the same check.
      if (NavigationCmc is NavigationCmc cmc)
      {
        cmc.AddDocumentToFolderStructure += cmc_AddDocumentToFolderStructure;
      }
    }
    #endregion

    /// <summary>
    /// Sets IsExpanded on every register and recurses into its items; non-register items are
    /// skipped without descending. Each recursion level starts its own busy scope.
    /// </summary>
    private void ExpandRegisters(IEnumerable<NavigationItemViewModelBase> items, bool expand)
    {
      _BusyItemManager.SurroundBusyAsync(this, "LoadingFolderStructure_BusyText", typeof(NavigationResourceStrings).FullName, () =>
      {
        foreach (var item in items)
        {
          if (item is RegisterViewModelBase reg)
          {
            reg.IsExpanded = expand;

            ExpandRegisters(reg.Items, expand);
          }
        }
      });
    }

    /// <summary>
    /// Places a new document relative to a reference item. For example, with Location After, a
    /// reference with OrderId 7 at index 2 gives the new document OrderId 8 at index 3. With
    /// Before, it gets OrderId 6 at index 2, which pushes the reference to 3.
    /// </summary>
    private void cmc_AddDocumentToFolderStructure(object sender, AddDocumentToFolderStructureEventArgs e)
    {
      RegisterViewModelBase parent = null;
      var refVm = NavigationCmc.FindViewModel(d => d.Equals(e.ReferenceDocument)) as NavigationItemViewModelBase;
      // The event is ignored when the reference document has no view model in the tree.
      if (refVm == null)
      {
        return;
      }

      // Before and After make the new document a sibling of the reference, so it shares the
      // reference's parent.
      if (e.Location != DocumentLocation.Inside)
      {
        parent = refVm.Parent;
      }
      else
      {
        // For Inside, an explicit parent on the document wins; otherwise a register-type reference
        // becomes the parent, and any other reference hands over its own parent.
        if (e.Document.Parent != null)
        {
          // The document's Parent is an entry of the structure; its register view model is the parent.
          parent = (RegisterViewModelBase)NavigationCmc.FindViewModel(d => d.Equals(e.Document.Parent));
        }
        else if (refVm.DocumentPoco.FolderStructureType == FolderStructureType.Register
                 || refVm.DocumentPoco.FolderStructureType == FolderStructureType.FolderStructureRegister)
        {
          parent = (RegisterViewModelBase)refVm;
        }
        else
        {
          parent = refVm.Parent;
        }
      }

      // For Inside no case below applies, so the document keeps its OrderId and that same value is
      // used as the list position; it must lie between 0 and parent.Items.Count for Insert to
      // succeed.
      var orderId = e.Document.OrderId;
      var newIndex = e.Document.OrderId;

      switch (e.Location)
      {
        case DocumentLocation.Before:
          {
            orderId = refVm.DocumentPoco.OrderId - 1;
            newIndex = parent.Items.IndexOf(refVm);
          }

          break;
        case DocumentLocation.After:
          {
            orderId = refVm.DocumentPoco.OrderId + 1;
            newIndex = parent.Items.IndexOf(refVm) + 1;
          }

          break;
      }

      // The adjusted OrderId is written before the view model is initialized, so the view model is
      // built from the new value.
      e.Document.OrderId = orderId;
      var vm = ServiceLocator.GetInstance<DocumentViewModel>();
      vm.InizializeDocumentProperties(CancellationToken.None, e.Document, this);
      vm.Parent = parent;
      parent.Items.Insert(newIndex, vm);
      // The document's Parent is set to the parent register's DocumentPoco after the insert.
      e.Document.Parent = parent.DocumentPoco;

      if (e.SelectDocumentInTree)
      {
        SelectedItem = vm;
      }
    }
    #region Commands


    /// <summary>
    /// Loads the navigation.
    /// </summary>
    public override Task SetupAsync()
    {
      // Filling the company is queued only after base setup has completed, whether or not that
      // setup failed; the returned task waits for both and carries a setup failure.
      return base.SetupAsync().ContinueWith(setup => Task.WhenAll(setup, TaskQueue.AppendAsync(FillCompanyAsync))).Unwrap();
    }

    public override Task TeardownAsync()
    {
      // Pending queued work is cancelled by appending the empty action with cancellation, and the
      // base teardown runs as a continuation after that.
      return TaskQueue.CancelAppendAsync(Daltetec.Framework.Shared.Core.TaskQueue.EmptyAction).ContinueWith(_ => base.TeardownAsync());
    }

    /// <summary>
    /// Runs as a queued task: it sets the busy text resource first, then starts loading the current
    /// company with the queue's token.
    /// </summary>
    public void FillCompanyAsync(CancellationToken token)
    {
      LocalizedPropertyContainer.SetResourceKeys(() => BusyText, "LoadingFolderStructure_BusyText",
                                                 typeof(NavigationResourceStrings).FullName);

      LoadNavigationAsync(token, NavigationCmc.CurrentCompany);
    }

    /// <summary>
    /// Restores the settings saved for the selected year. Exactly one selected year is used as the
    /// key; any other count uses key 0, so two selected years share the settings stored under 0.
    /// </summary>
    public override void ApplyNavigationSettings(CancellationToken token)
    {
      if (token.IsCancellationRequested)
      {
        return;
      }

      NavigationSettingsPoco s = NavigationCmc.CurrentSettings;
      var year = NavigationCmc.SelectedYears.Count == 1 ? NavigationCmc.SelectedYears.First() : 0;
      NavigationYearDependentSettingsPoco yearSettings = s.YearDependentSettings.GetOrCreate(year);
      ServiceLocator.InvokeOnUi(() =>
                                {
                                  // Selects the saved filter group; if it no longer exists and
                                  // groups exist, the root filter group is selected instead.
                                  FilterGroupViewModelBase selectedGroup =
                                    Groups.FirstOrDefault(g => g.IdFilterGroup == yearSettings.SelectedFilterGroupId);
                                  if (selectedGroup != null)
                                  {
                                    selectedGroup.IsSelected = true;
                                  }
                                  else if (Groups.Count > 0)
                                  {
                                    SelectRootFilterGroup();
                                  }

                                  // Cancellation is checked before each saved key, so a cancelled
                                  // run stops partway through the expansion.
                                  foreach (string expandedKey in yearSettings.ExpandedTreeItems)
                                  {
                                    if (token.IsCancellationRequested)
                                    {
                                      break;
                                    }

                                    // Saved expanded keys are expected to resolve to registers,
                                    // because the found view model is cast to
                                    // RegisterViewModelBase.
                                    DoActionIfFound(expandedKey, nvm => ((RegisterViewModelBase)nvm).IsExpanded = true);
                                  }

                                  if (token.IsCancellationRequested)
                                  {
                                    return;
                                  }

                                  // The saved item is selected only after the expansions have been
                                  // applied.
                                  DoActionIfFound(yearSettings.SelectedTreeItemKey, nvm => nvm.IsSelectedInTree = true);

                                  // Falls back to five visible groups when no settings are stored
                                  // for the year key.
                                  if (NavigationCmc.CurrentSettings.YearDependentSettings.ContainsKey(year))
                                  {
                                    VisibleGroups = NavigationCmc.CurrentSettings.YearDependentSettings[year].VisibleGroups;
                                  }
                                  else
                                  {
                                    VisibleGroups = 5;
                                  }
                                });
    }


    /// <summary>
    /// Same group choice as in ApplyNavigationSettings: the lookup runs on the calling thread and
    /// the selection is made on the UI thread.
    /// </summary>
    private void SelectGroup(NavigationYearDependentSettingsPoco settings)
    {
      FilterGroupViewModelBase groupToSelect =
        Groups.FirstOrDefault(g => g.IdFilterGroup == settings.SelectedFilterGroupId);


      ServiceLocator.InvokeOnUi(() =>
                                {
                                  if (groupToSelect != null)
                                  {
                                    groupToSelect.IsSelected = true;
                                  }
                                  else if (Groups.Count > 0)
                                  {
                                    SelectRootFilterGroup();
                                  }
                                });
    }

    /// <summary>
    /// Tries to cast the given key to a Guid and find a matching <see cref="NavigationItemViewModelBase"/>. If this viewmodel is found, 
    /// the action parameter is invoked on it.
    /// </summary>
    /// <param name="key">The key of the viewmodel to perform the action on. </param>
    /// <param name="action">The action to perform on the viewmodel.</param>
    private void DoActionIfFound(string key, Action<NavigationItemViewModelBase> action)
    {
      // Keys that are not valid Guids, including null or empty ones, are ignored silently, and so
      // are Guids with no matching IdFolderStructure.
      Guid id = Guid.Empty;
      if (Guid.TryParse(key, out id))
      {
        var vm = NavigationCmc.FindViewModel(d => ((DocumentPoco)d).IdFolderStructure == id) as NavigationItemViewModelBase;
        if (vm != null)
        {
          action(vm);
        }
      }
    }



    /// <summary>
    /// The cancellation token is checked between the two steps, so a cancelled load skips the year
    /// update.
    /// </summary>
    protected virtual void LoadNavigationAsync(CancellationToken token, ICompany company)
    {
      _BusyItemManager.SurroundBusyAsync(this, () =>
                                               {
                                                 var nc = NavigationCmc as NavigationCmc;
                                                 nc.LoadCompany(token);
                                                 if (!token.IsCancellationRequested)
                                                 {
                                                   nc.UpdateSelectedYears(false, token);
                                                 }
                                               });
    }

    /// <summary>
    /// Builds a fresh snapshot that ApplyNavigationSettings can later restore. Filter group order
    /// is renumbered from 0 after sorting by Orderid, so groups with Orderid 10, 3 and 7 are stored
    /// as 2, 0 and 1. Entries are keyed by IdFilterGroup, so a repeated id keeps only the last
    /// group.
    /// </summary>
    public NavigationYearDependentSettingsPoco GetYearDependentSettings()
    {
      NavigationYearDependentSettingsPoco s = new NavigationYearDependentSettingsPoco();
      s.ExpandedTreeItems = GetExpandedTreeItems();
      if (SelectedGroup != null)
      {
        s.SelectedFilterGroupId = SelectedGroup.IdFilterGroup;
      }

      if (SelectedItem != null)
      {
        s.SelectedTreeItemKey = SelectedItem.Key;
      }

      s.FilterGroupSettings.Clear();
      List<FilterGroupViewModelBase> groups = Groups.OrderBy(x => x.Orderid).ToList();
      for (int k = 0; k < groups.Count; k++)
      {
        FilterGroupViewModelBase fgvm = groups[k];
        s.FilterGroupSettings[fgvm.IdFilterGroup] = new FilterGroupSettingsPoco()
                                                    {
                                                      FilterGroupId = fgvm.IdFilterGroup,
                                                      OrderId = k,
                                                      Visibility = fgvm.Visibility
                                                    };
      }

      s.VisibleGroups = this.VisibleGroups;
      return s;
    }

    /// <summary>
    /// Does nothing if no group carries RootFiltergroupId.
    /// </summary>
    public override void SelectRootFilterGroup()
    {
      FilterGroupViewModelBase rootGroup =
        Groups.FirstOrDefault(g => g.IdFilterGroup == RootFiltergroupId);
      if (rootGroup != null)
      {
        rootGroup.IsSelected = true;
      }
    }


    /// <summary>
    /// Gets the keys of all expanded registers.
    /// </summary>
    /// <returns>List of keys that identify all expanded registers.</returns>
    public List<string> GetExpandedTreeItems()
    {
      // Only the items of the first group are walked, and only RegisterViewModel instances are
      // considered.
      List<string> keys = new List<string>();
      if (Groups.Count > 0)
      {
        foreach (NavigationItemViewModelBase item in Groups.First().Items)
        {
          var reg = item as RegisterViewModel;
          {
            if (reg != null)
            {
              keys.AddRange(GetExpandedTreeItemsImpl(reg));
            }
          }
        }
      }

      return keys;
    }

    /// <summary>
    /// Recursively adds the keys of a register and all its children to the given list if they are expanded.
    /// </summary>
    /// <param name="parent">Register whose key is added.</param>
    /// <returns>Lists of keys.</returns>
    private List<string> GetExpandedTreeItemsImpl(RegisterViewModel parent)
    {
      // Descends only through expanded registers, so an expanded register under a collapsed parent
      // is not reported. For example, a collapsed register A containing an expanded register B
      // yields no keys.
      List<string> keys = new List<string>();
      if (parent.IsExpanded)
      {
        keys.Add(parent.Key);
        foreach (NavigationItemViewModelBase item in parent.Items)
        {
          var reg = item as RegisterViewModel;
          if (reg != null)
          {
            keys.AddRange(GetExpandedTreeItemsImpl(reg));
          }
        }
      }

      return keys;
    }


    /// <summary>
    /// A null active document leaves the tree selection as it is. A document that is not an
    /// IBusinessApplicationViewModel, or whose own service locator yields no DocumentPoco, clears
    /// the selection.
    /// </summary>
    protected override void OnActiveDocumentChanged(object sender, EventArgs e)
    {
      IViewModel selectedDocument = ActiveDocumentService.SelectedDocument;
      if (selectedDocument == null)
      {
        return;
      }

      DocumentPoco associatedDocPoco = selectedDocument.ServiceLocator.GetInstance<DocumentPoco>();
      if (associatedDocPoco != null && selectedDocument is IBusinessApplicationViewModel)
      {
        SelectNavigationItem(associatedDocPoco);
      }
      else
      {
        SelectedItem = null;
      }
    }

    private void SelectNavigationItem(DocumentPoco associatedDocPoco)
    {
      if (SelectedItem != null && SelectedItem.DocumentPoco != null && SelectedItem.DocumentPoco.Equals(associatedDocPoco))
      {
        // The document we want to open is already selected, so no need to look any further
        return;
      }

      // Switches to the root filter group when the current group is missing or does not contain
      // the document, so the item found below lies in the displayed group.
      if (SelectedGroup == null || !SelectedGroup.ContainsDocument(associatedDocPoco))
      {
        // No need to explicit switch the filter group here. The found NaviagtionItemViewModel just have to be contained in the groups item source.
        SelectRootFilterGroup();
      }

      // Every collapsed ancestor up to the root is expanded before the item is selected, so the
      // item is visible in the tree.
      if (NavigationCmc.FindViewModel(d => associatedDocPoco.Equals(d)) is NavigationItemViewModelBase navVM)
      {
        NavigationItemViewModelBase temp = navVM;
        do
        {
          if (temp.Parent != null && !temp.Parent.IsExpanded)
          {
            temp.Parent.IsExpanded = true;
          }

          temp = temp.Parent;
        }
        while (temp != null);

        SelectedItem = navVM;
      }
    }


    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      // The base class disposes first, then the event handler is detached and the references are
      // cleared.
      base.Dispose(disposing);
      if (disposing)
      {
        if (NavigationCmc != null)
        {
          if (NavigationCmc is NavigationCmc cmc)
          {
            cmc.AddDocumentToFolderStructure -= cmc_AddDocumentToFolderStructure;
          }

          NavigationCmc = null;
        }


        if (_Dispatcher != null)
        {
          _Dispatcher = null;
        }
      }
    }

    protected override Tuple<string,string> GetHelpInformation()
    {
      // Returns a fixed pair of help information strings.
      return AllgemeinHelpInformationConstants.Aktenmanager;
    }

    /// <summary>
    /// Opens every document view model in the tree one after another. The environment variable must
    /// parse to a non-zero integer N, and the opened documents are closed after every N opened;
    /// with N = 3, closing happens after the 3rd, 6th and so on. Documents opened after the last
    /// full batch stay open.
    /// </summary>
    private void StartTest()
    {
      string testrun = System.Environment.GetEnvironmentVariable("SRP_ANSTARTTEST");
      int monitor = 0;

      if (string.IsNullOrEmpty(testrun) || !int.TryParse(testrun, out monitor) || monitor == 0 )
      {
        return;
      }

      List<IViewModel> allDocuments =
        NavigationCmc.FindAllViewModels(d => d.FolderStructureType.EqualsAny(FolderStructureType.Document, FolderStructureType.FolderStructureDocument))
                     .ToList();

      List<DocumentViewModel> openedDocuments = new List<DocumentViewModel>();

      int i = 0;
      while (i < allDocuments.Count)
      {
        DocumentViewModel cvm = allDocuments[i] as DocumentViewModel;
        // Entries that are not DocumentViewModels are skipped, but they still count in the total
        // reported at the end.
        if (cvm == null)
          {
            i++;
          }
        if (cvm != null)
          {
            cvm.OpenCommand.Execute(null);
            // Invoking an empty action at ApplicationIdle priority blocks until the dispatcher has
            // processed queued work of higher priority, so each open settles before the next one
            // starts.
            Dispatcher.CurrentDispatcher.Invoke(new Action(() => { /*NOP - SYNCHRONUNS STEP!!!*/ }), DispatcherPriority.ApplicationIdle);
            openedDocuments.Add(cvm);
            i++;
            if (i % monitor == 0)
            {
              CloseOpenedDocuments(openedDocuments);
            }
          }

      }
      // Reports the number of matching tree items found, not the number actually opened.
      ServiceLocator.GetInstance<IViewManager>().ShowMessageBox($"{allDocuments.Count} Dokumenten sind gestartet.", "Testvorgang ist erfolgreich abgeschlossen!", DialogButtonsKind.Ok, DialogImageKind.Success);
    }

    /// <summary>
    /// Executes close on each document and then empties the list, so the next batch starts empty.
    /// </summary>
    private void CloseOpenedDocuments(List<DocumentViewModel> openedDocuments)
    {
      foreach (var docVM in openedDocuments)
      {
        docVM.CloseDocumentCommand.Execute(null);
      }

      openedDocuments.Clear();
    }

    /// <summary>
    /// Refills the group with the same IdFilterGroup from the new data; nothing happens when no
    /// such group exists.
    /// </summary>
    internal void RenameFilterGroup(FilterGroupPocoOld newPoco)
    {
      FilterGroupViewModelBase editedGroup = Groups.FirstOrDefault(g => g.IdFilterGroup == newPoco.IdFilterGroup);
      if (editedGroup != null)
      {
        editedGroup.Fill(newPoco);
      }
    }

    #endregion Commands

  }
}
