/*
 * Builds and maintains a bindable list of recently used companies, each with its recent documents,
 * keeping only companies that pass an execute permission check. It also offers commands that open
 * the selected company or document in the current or a new navigation window, after read, execute
 * and calendar-year permission checks. Setup runs on a lazily created task queue: it reads the
 * recent company settings, creates the company and document view models, and moves every
 * collection change onto the UI thread, then subscribes to the recent-item events. The event
 * handlers keep the list in step with later changes, and most of them go through the same queue,
 * so they run in order after setup. Teardown unsubscribes through the queue, Dispose releases it,
 * and queue errors pass through the exception manager's technical and user-facing policies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;

namespace Daltetec.Pelriro.Client.Modules.Navigation.RecentDocuments
{
    /// <summary>
    /// Holds the recent companies in Companies, each owning its documents; SelectedCompany and that
    /// company's SelectedDocument are what all four commands read when they evaluate and execute.
    /// </summary>
    public class RecentUsedViewModel : TitledViewModelBase, ISelectableItem, ISetupTeardown, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Source of the recent company settings and of the change events; Teardown sets it to null
        /// after the events are unsubscribed.
        /// </summary>
        private IRecentDocumentItemCmc _RecentDocumentItemCmc;
        /// <summary>
        /// Supplies CurrentCompany, which decides the initial selection and which open commands are
        /// enabled.
        /// </summary>
        private INavigationCmc _NavigationCmc;
        private ICompaniesCmc _CompaniesCmc;
        private IAccessControlCmc _AccessControlCmc;
        private INavigationWindowManager _NavigationWindowManager;
        private IExceptionManager _ExceptionManager;

        private RecentCompanyViewModel _SelectedCompany;
        private ICommand _OpenCompanyCommand;
        private ICommand _OpenCompanyInNewWindowCommand;
        private ICommand _OpenDocumentCommand;
        private ICommand _OpenDocumentInNewWindowCommand;
        private bool _IsSelected;

        /// <summary>
        /// Readonly, so bindings always see the same instance; setup and most event handlers change
        /// it through InvokeOnUi.
        /// </summary>
        private readonly ObservableCollection<RecentCompanyViewModel> _Companies = new ObservableCollection<RecentCompanyViewModel>();

        // task queueing and tearing down the queued tasks; needed to fulfill the contract of the ISetupTeardown interface
        private bool _IsSetupTeardownDisposed;
        /// <summary>
        /// Created on first use by the TaskQueue getter and cleared by DisposeTaskQueue.
        /// </summary>
        private ITaskQueue _TaskQueue;

        /// <summary>
        /// Starts as true, so the item can be selected until it is set otherwise.
        /// </summary>
        private bool _IsSelectable = true;
        #endregion

        #region Constructor

        /// <summary>
        /// Receives every collaborator by injection and builds the commands at once, so the command
        /// properties are set once construction ends; loading data is left to SetupAsync.
        /// </summary>
        public RecentUsedViewModel(IServiceLocator serviceLocator, INavigationCmc navigationCmc, IAccessControlCmc accessControlCmc
            , ICompaniesCmc companiesCmc, INavigationWindowManager navigationWindowManager
            , IExceptionManager exceptionManager, IRecentDocumentItemCmc recentDocumentItemCmc)
            : base(serviceLocator)
        {
            // save cmc references
            _RecentDocumentItemCmc = recentDocumentItemCmc;
            _NavigationCmc = navigationCmc;
            _AccessControlCmc = accessControlCmc;
            _CompaniesCmc = companiesCmc;
            _NavigationWindowManager = navigationWindowManager;
            _ExceptionManager = exceptionManager;

            // set headers
            LeftHeader = LocalizedResourceProvider.GetString("RecentDocuments_LeftHeader", typeof(NavigationResourceStrings).FullName).FormatWith(_RecentDocumentItemCmc.MaxRecentItems);
            RightHeader = LocalizedResourceProvider.GetString("RecentDocuments_RightHeader", typeof(NavigationResourceStrings).FullName).FormatWith(_RecentDocumentItemCmc.MaxRecentItems);

            // commands
            OpenCompanyCommand = new RelayCommand(ServiceLocator, ExecuteOpenCompany, _ => CanExecuteOpenCompany());
            OpenCompanyInNewWindowCommand = new RelayCommand(ServiceLocator, ExecuteOpenCompanyInNewWindow, _ => CanExecuteOpenCompany());
            // The flag tells CanExecuteOpenDocument whether the new-window restriction applies, so
            // the same check serves both document commands.
            OpenDocumentCommand = new RelayCommand(ServiceLocator, ExecuteOpenDocument, _ => CanExecuteOpenDocument(false));
            OpenDocumentInNewWindowCommand = new RelayCommand(ServiceLocator, ExecuteOpenDocumentInNewWindow, _ => CanExecuteOpenDocument(true));
        }

        #endregion

        #region Setup and teardown

        /// <summary>
        /// Parameterizes the recently documents.
        /// </summary>
        public Task SetupAsync()
        {
            // Setup runs on the task queue rather than on the caller's thread; the returned task
            // completes once it has run.
            return TaskQueue.AppendAsync(Setup);
        }

        /// <summary>
        /// Teardown the recent documents container (during application shutdown).
        /// </summary>
        protected void Teardown(CancellationToken token)
        {
            // unregister events
            RegisterEvents(false);

            // throw away cmcs
            _RecentDocumentItemCmc = null;
        }

        /// <summary>
        /// Tears down the ViewModel (during application shutdown).
        /// </summary>
        public Task TeardownAsync()
        {
            // Teardown goes through the same queue, so it is ordered after the setup and handler
            // work queued earlier; the token checks in that work let it stop early once
            // cancellation is requested.
            return TaskQueue.CancelAppendAsync(Teardown);
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Releases the resources of this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases the task queue; SuppressFinalize follows the standard dispose
            // pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the task queue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path does anything; a call with false leaves the queue untouched.
            DisposeTaskQueue(disposing);
        }

        #endregion

        #region Overrides of TitledViewModelBase

        /// <summary>
        /// Returns information about help topic.
        /// </summary>
        protected override Tuple<string, string> GetHelpInformation()
        {
            // Returns a fixed help topic pair that does not depend on any state of this instance.
            return AllgemeinHelpInformationConstants.Zuletztverwendet;
        }

        #endregion

        #region Setup

        /// <summary>
        /// Sets up this instance.
        /// </summary>
        /// <param name="token">The token.</param>
        protected virtual void Setup(CancellationToken token)
        {
            // The try/finally makes RegisterEvents(true) run however Setup ends, including the
            // early returns on cancellation and any exception, so the events are subscribed once
            // setup has started.
            try
            {

                // continue, it something has been cancelled
                if (token.IsCancellationRequested)
                    return;

                // get recent documents; 
                // save them in a list because we need to extract the companies
                List<RecentCompanySettingsPoco> recentSettingCompanies = _RecentDocumentItemCmc.GetRecentSettingCompanies().ToList();
                // Each company is checked for cancellation and permission, then added together
                // with its documents; a company that fails the check contributes no documents.
                foreach (var cp in recentSettingCompanies)
                {
                    if (token.IsCancellationRequested)
                        return;

                    try
                    {
                        // the user needs context-free company permissions
                        IAccessControlPrincipal principal = null;
                        // A false result and an exception both skip the company, so a permission
                        // failure hides the entry instead of aborting the whole setup.
                        if (!_AccessControlCmc.IsAccessAllowed(principal, AccessControlPermissions.Execute, cp.Company, null))
                            continue;
                    }
                    catch (Exception)
                    {
                        // swallow exceptions in case we cannot determine access control permissions
                        // => the item is just not added
                        continue;
                    }

                    // create view model
                    RecentCompanyViewModel companyViewModel = CreateCompanyViewModel(cp);
                    // Matched by the company's PersonId; a company that already has an entry is
                    // not added a second time.
                    RecentCompanyViewModel companyViewModelInCollection = Companies.FirstOrDefault(c => c.TypedPoco.Company.PersonId == cp.Company.PersonId);
                    if (companyViewModelInCollection == null)
                    {
                        // The collection is bound to the view, so additions are moved to the UI
                        // thread; the token is checked again inside because cancellation can
                        // arrive between queueing and execution.
                        ServiceLocator.InvokeOnUi(() =>
                        {
                            if (token.IsCancellationRequested)
                                return;

                            Companies.Add(companyViewModel);
                        });
                    }
                    else
                    {
                        companyViewModel = companyViewModelInCollection;
                    }

                    // Documents are created and appended in the order the settings list them.
                    foreach (RecentDocumentSettingsPoco dp in cp.RecentDocuments)
                    {
                        if (token.IsCancellationRequested)
                            return;

                        // create view model
                        RecentDocumentViewModel documentViewModel = CreateDocumentViewModel(dp, companyViewModel);

                        // add to collection
                        ServiceLocator.InvokeOnUi(() =>
                        {
                            if (token.IsCancellationRequested)
                                return;

                            companyViewModel.Documents.Add(documentViewModel);
                        });
                    }
                }
                if (token.IsCancellationRequested)
                    return;

                // set current selection
                SetSelectionCurrentCompany();
            }
            finally
            {
                // register events
                RegisterEvents(true);
            }
        }

        /// <summary>
        /// Adds or removes all six company and document handlers together, so Setup and Teardown
        /// stay symmetric; calling it with true twice would subscribe each handler twice, as usual
        /// for C# events.
        /// </summary>
        private void RegisterEvents(bool register)
        {
            if (register)
            {
                _RecentDocumentItemCmc.CompanyAdded += RecentDocumentGroupsViewModel_CompanyAdded;
                _RecentDocumentItemCmc.CompanyUpdated += RecentDocumentGroupsViewModel_CompanyUpdated;
                _RecentDocumentItemCmc.CompanyRemoved += RecentDocumentGroupsViewModel_CompanyRemoved;

                _RecentDocumentItemCmc.DocumentAdded += RecentDocumentGroupsViewModel_DocumentAdded;
                _RecentDocumentItemCmc.DocumentUpdated += RecentDocumentGroupsViewModel_DocumentUpdated;
                _RecentDocumentItemCmc.DocumentRemoved += RecentDocumentGroupsViewModel_DocumentRemoved;
            }
            else
            {
                _RecentDocumentItemCmc.CompanyAdded -= RecentDocumentGroupsViewModel_CompanyAdded;
                _RecentDocumentItemCmc.CompanyUpdated -= RecentDocumentGroupsViewModel_CompanyUpdated;
                _RecentDocumentItemCmc.CompanyRemoved -= RecentDocumentGroupsViewModel_CompanyRemoved;

                _RecentDocumentItemCmc.DocumentAdded -= RecentDocumentGroupsViewModel_DocumentAdded;
                _RecentDocumentItemCmc.DocumentUpdated -= RecentDocumentGroupsViewModel_DocumentUpdated;
                _RecentDocumentItemCmc.DocumentRemoved -= RecentDocumentGroupsViewModel_DocumentRemoved;
            }
        }

        /// <summary>
        /// Selects the entry equal to the navigation CMC's CurrentCompany; when none matches, the
        /// previous selection is kept.
        /// </summary>
        private void SetSelectionCurrentCompany()
        {
            RecentCompanyViewModel company = Companies.FirstOrDefault(c => _NavigationCmc.CurrentCompany.Equals(c.TypedPoco.Company));
            if (company != null)
                SelectedCompany = company;
        }

        /// <summary>
        /// The view model gets the shared recent-item CMC and is parameterized before it is
        /// returned, so callers never see an unparameterized instance.
        /// </summary>
        private RecentCompanyViewModel CreateCompanyViewModel(RecentCompanySettingsPoco cp)
        {
            var result = new RecentCompanyViewModel(ServiceLocator, _RecentDocumentItemCmc);
            result.Parameterize(cp);
            return result;
        }

        /// <summary>
        /// The owner passed in becomes the document's Owner, which the removal handler uses to find
        /// the collection to remove it from.
        /// </summary>
        private RecentDocumentViewModel CreateDocumentViewModel(RecentDocumentSettingsPoco dp, RecentCompanyViewModel owner)
        {
            var result = new RecentDocumentViewModel(ServiceLocator, _RecentDocumentItemCmc);
            result.Parameterize(dp, owner);
            return result;
        }

        /// <summary>
        /// Returns without queueing when the queue is null, which is the case after
        /// DisposeTaskQueue has run.
        /// </summary>
        private void RecentDocumentGroupsViewModel_CompanyUpdated(object sender, RecentCompanyEventArgs e)
        {
            if (TaskQueue == null)
                return;

            TaskQueue.AppendAsync(token =>
            {
                // The lookup runs on the queue and only the refresh is moved to the UI thread; a
                // company without an entry is ignored.
                RecentCompanyViewModel viewModelToUpdate = GetCompanyViewModel(e.Poco);
                if (viewModelToUpdate != null)
                {
                    ServiceLocator.InvokeOnUi(() =>
                    {
                        if (token.IsCancellationRequested)
                            return;

                        viewModelToUpdate.UpdateViewModel();
                    });
                }
            });
        }

        /// <summary>
        /// A null poco is ignored; otherwise the removal is queued, so it stays ordered after setup
        /// and earlier changes.
        /// </summary>
        private void RecentDocumentGroupsViewModel_DocumentRemoved(object sender, RecentDocumentEventArgs e)
        {
            if (e.Poco == null)
                return;

            TaskQueue.AppendAsync(token =>
            {
                RecentDocumentViewModel viewModelToDelete = GetDocumentViewModel(e.Poco);
                if (viewModelToDelete != null)
                    if (!token.IsCancellationRequested)
                    {
                        ServiceLocator.InvokeOnUi(() =>
                        {
                            if (token.IsCancellationRequested)
                                return;

                            // Removal goes through Owner, so the document leaves the collection of
                            // the company it was added to.
                            viewModelToDelete.Owner.Documents.Remove(viewModelToDelete);
                        });
                    }
            });
        }

        /// <summary>
        /// Works like document removal but removes the whole company entry, and with it that
        /// entry's documents.
        /// </summary>
        private void RecentDocumentGroupsViewModel_CompanyRemoved(object sender, RecentCompanyEventArgs e)
        {
            if (e.Poco == null)
                return;

            TaskQueue.AppendAsync(token =>
            {
                RecentCompanyViewModel viewModelToDelete = GetCompanyViewModel(e.Poco);
                if (viewModelToDelete != null)
                {
                    ServiceLocator.InvokeOnUi(() =>
                    {
                        if (token.IsCancellationRequested)
                            return;

                        Companies.Remove(viewModelToDelete);
                    });
                }
            });
        }

        private void RecentDocumentGroupsViewModel_DocumentUpdated(object sender, RecentDocumentEventArgs e)
        {
            TaskQueue.AppendAsync(token =>
            {
                // GetDocumentViewModel also copies the incoming Document onto the found entry's
                // poco before UpdateViewModel refreshes the entry.
                RecentDocumentViewModel documentViewModel = GetDocumentViewModel(e.Poco);
                if (documentViewModel != null)
                {
                    ServiceLocator.InvokeOnUi(() =>
                    {
                        if (token.IsCancellationRequested)
                            return;

                        documentViewModel.UpdateViewModel();
                    });
                }
            });
        }

        /// <summary>
        /// Runs at once on the raising thread instead of through the task queue; a company that
        /// already has an entry with the same Id is left as it is.
        /// </summary>
        private void RecentDocumentGroupsViewModel_CompanyAdded(object sender, RecentCompanyEventArgs e)
        {
            RecentCompanyViewModel companyViewModel = GetCompanyViewModel(e.Poco);

            // add to collection
            if (companyViewModel == null)
                Companies.Add(CreateCompanyViewModel(e.Poco));
        }

        /// <summary>
        /// A document is added only when it is not yet listed and its company is; a document for an
        /// unlisted company is dropped.
        /// </summary>
        private void RecentDocumentGroupsViewModel_DocumentAdded(object sender, RecentDocumentEventArgs e)
        {
            RecentDocumentViewModel documentViewModel = GetDocumentViewModel(e.Poco);
            if (documentViewModel == null)
            {
                RecentCompanyViewModel companyViewModel = GetCompanyViewModel(e.Poco);
                if (companyViewModel != null)
                {
                    // create view model
                    documentViewModel = CreateDocumentViewModel(e.Poco, companyViewModel);

                    // add to collection
                    companyViewModel.Documents.Add(documentViewModel);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selected company.
        /// </summary>
        /// <value>The selected company.</value>
        public RecentCompanyViewModel SelectedCompany
        {
            // Raises PropertyChanged only on a real change; the commands read this value when they
            // evaluate and execute.
            get { return _SelectedCompany; }
            set
            {
                if (_SelectedCompany != value)
                {
                    _SelectedCompany = value;
                    RaisePropertyChanged(() => SelectedCompany);
                }
            }
        }

        /// <summary>
        /// Gets or sets the left header.
        /// </summary>
        /// <value>The left header.</value>
        public string LeftHeader
        {
            get { return LocalizedPropertyContainer.GetValue(() => LeftHeader); }
            // An empty string is stored as null, so an empty header and a missing header read the
            // same; RightHeader does the same.
            set { LocalizedPropertyContainer.SetValue(() => LeftHeader, string.IsNullOrEmpty(value) ? null : value); }
        }

        /// <summary>
        /// Gets or sets the right header.
        /// </summary>
        /// <value>The right header.</value>
        public string RightHeader
        {
            get { return LocalizedPropertyContainer.GetValue(() => RightHeader); }
            set { LocalizedPropertyContainer.SetValue(() => RightHeader, string.IsNullOrEmpty(value) ? null : value); }
        }

        public ObservableCollection<RecentCompanyViewModel> Companies { get { return _Companies; } }

        /// <summary>
        /// Matches by Company.Id and returns null when no entry has that Id.
        /// </summary>
        private RecentCompanyViewModel GetCompanyViewModel(RecentCompanySettingsPoco poco)
        {
            RecentCompanyViewModel viewModel = Companies.FirstOrDefault(c => c.TypedPoco.Company.Id == poco.Company.Id);

            if (viewModel == null)
                return null;

            return viewModel;
        }

        /// <summary>
        /// Same lookup, keyed by the document poco's Company.Id; it finds the owner for a newly
        /// added document.
        /// </summary>
        private RecentCompanyViewModel GetCompanyViewModel(RecentDocumentSettingsPoco poco)
        {
            RecentCompanyViewModel viewModel = Companies.FirstOrDefault(c => c.TypedPoco.Company.Id == poco.Company.Id);

            if (viewModel == null)
                return null;

            return viewModel;
        }

        /// <summary>
        /// Finds the company by Id, then the document by Equals on Document, skipping entries whose
        /// Document is null.
        /// </summary>
        private RecentDocumentViewModel GetDocumentViewModel(RecentDocumentSettingsPoco poco)
        {
            RecentCompanyViewModel companyViewModel = Companies.FirstOrDefault(c => c.TypedPoco.Company.Id == poco.Company.Id);
            if (companyViewModel == null)
                return null;

            RecentDocumentViewModel viewModel = companyViewModel.Documents.FirstOrDefault(d => d.Document != null && d.Document.Equals(poco.Document));
            // On a match the stored poco takes the incoming Document instance, so every caller
            // refreshes the entry as a side effect of looking it up.
            if (viewModel != null)
                viewModel.TypedPoco.Document = poco.Document;

            if (viewModel == null)
                return null;

            return viewModel;
        }

        #endregion

        #region Commands
        
        /// <summary>
        /// Gets or sets the open company command.
        /// </summary>
        /// <value>The open company command.</value>
        public ICommand OpenCompanyCommand
        {
            get { return _OpenCompanyCommand; }
            set
            {
                if (_OpenCompanyCommand != value)
                {
                    _OpenCompanyCommand = value;
                    RaisePropertyChanged(() => OpenCompanyCommand);
                }
            }
        }

        /// <summary>
        /// Gets or sets the open company in new window command.
        /// </summary>
        /// <value>The open company in new window command.</value>
        public ICommand OpenCompanyInNewWindowCommand
        {
            get { return _OpenCompanyInNewWindowCommand; }
            set
            {
                if (_OpenCompanyInNewWindowCommand != value)
                {
                    _OpenCompanyInNewWindowCommand = value;
                    RaisePropertyChanged(() => OpenCompanyInNewWindowCommand);
                }
            }
        }

        /// <summary>
        /// Gets or sets the open document command.
        /// </summary>
        /// <value>The open document command.</value>
        public ICommand OpenDocumentCommand
        {
            get { return _OpenDocumentCommand; }
            set
            {
                if (_OpenDocumentCommand != value)
                {
                    _OpenDocumentCommand = value;
                    RaisePropertyChanged(() => OpenDocumentCommand);
                }
            }
        }

        /// <summary>
        /// Gets or sets the open document in new window command.
        /// </summary>
        /// <value>The open document in new window command.</value>
        public ICommand OpenDocumentInNewWindowCommand
        {
            get { return _OpenDocumentInNewWindowCommand; }
            set
            {
                if (_OpenDocumentInNewWindowCommand != value)
                {
                    _OpenDocumentInNewWindowCommand = value;
                    RaisePropertyChanged(() => OpenDocumentInNewWindowCommand);
                }
            }
        }

        /// <summary>
        /// Example: with company A current, selecting A disables both open-company commands and
        /// selecting B enables them; with nothing selected they are disabled.
        /// </summary>
        private bool CanExecuteOpenCompany()
        {
            if (SelectedCompany == null || SelectedCompany.TypedPoco.Company.Equals(_NavigationCmc.CurrentCompany))
                return false;

            return true;
        }

        /// <summary>
        /// Does not close the current window, so the current company stays open next to the new
        /// one.
        /// </summary>
        private void ExecuteOpenCompanyInNewWindow(object parameter)
        {
            // permission checking
            if (!ValidatePermission(SelectedCompany.TypedPoco.Company))
                return;


            _NavigationWindowManager.ShowNavigationWindow(SelectedCompany.TypedPoco.Company, OpenBehavior.NewWindow);

            // hide ribbon backstage
            ServiceLocator.GetInstance<IRibbon>().Backstage.IsVisible = false;
        }

        /// <summary>
        /// Closes the current company's window and shows the selected one, which switches companies
        /// within the current window.
        /// </summary>
        private void ExecuteOpenCompany(object parameter)
        {
            // permission checking
            if (!ValidatePermission(SelectedCompany.TypedPoco.Company))
                return;


            // hide ribbon backstage
            ServiceLocator.GetInstance<IRibbon>().Backstage.IsVisible = false;

            // look if the open company is the current company
            ICompany oldCompany = _NavigationCmc.CurrentCompany;
            // Closing and reopening happen inside the DeferShutdown scope, which is disposed on
            // every exit, including the return on cancel.
            using (_NavigationWindowManager.DeferShutdown())
            {
                // close navigation cmc
                CancelableCommandParameter shellClosingArgs = new CancelableCommandParameter();
                // The old window is closed only for a different company; the close can be
                // cancelled through shellClosingArgs, and then nothing is opened.
                if (!SelectedCompany.TypedPoco.Company.Equals(oldCompany))
                    _NavigationWindowManager.CloseNavigationWindow(oldCompany, resetLastCompany: false, cancelableCommandParameter: shellClosingArgs);
                if (shellClosingArgs.Cancel)
                    return;

                // open/activate navigation window
                _NavigationWindowManager.ShowNavigationWindow(SelectedCompany.TypedPoco.Company, OpenBehavior.NewWindow);
            }
        }

        /// <summary>
        /// Example: with the selected company current and a document selected, the same-window
        /// command is enabled and the new-window command is not; with no document selected, both
        /// are disabled.
        /// </summary>
        private bool CanExecuteOpenDocument(bool inNewWindow)
        {
            if (SelectedCompany == null || SelectedCompany.SelectedDocument == null)
                return false;

            // no document change allowed for the current company
            if (inNewWindow && SelectedCompany.TypedPoco.Company.Equals(_NavigationCmc.CurrentCompany))
                return false;

            return true;
        }

        private void ExecuteOpenDocumentInNewWindow(object obj)
        {
            // The document is read before any check, relying on the selection that
            // CanExecuteOpenDocument(true) requires.
            DocumentPoco document = SelectedCompany.SelectedDocument.TypedPoco.Document;

            // permission checking
            if (!ValidatePermission(SelectedCompany.TypedPoco.Company, document))
                return;


            // hide ribbon backstage
            ServiceLocator.GetInstance<IRibbon>().Backstage.IsVisible = false;

            RecentCompanySettingsPoco cp = SelectedCompany.TypedPoco;
            _NavigationWindowManager.ShowNavigationWindow(cp.Company, OpenBehavior.NewWindow);


            // SearchBehavior.CreateNew is requested here, unlike ExistingOnly in
            // ExecuteOpenDocument; a null token skips starting the document, and the using block
            // disposes the token afterwards.
            using (var token = _CompaniesCmc.FindNavigationCmc(cp.Company.CompanyType, cp.Company.CompanyNumber, SearchBehavior.CreateNew))
            {
                if (token != null)
                    token.NavigationCmc.StartDocument(document);
            }
        }

        /// <summary>
        /// Returns early when nothing is selected, so a direct Execute call without a selection
        /// does nothing.
        /// </summary>
        private void ExecuteOpenDocument(object obj)
        {
            if (SelectedCompany == null || SelectedCompany.SelectedDocument == null)
                return;

            // permission checking
            if (!ValidatePermission(SelectedCompany.TypedPoco.Company, SelectedCompany.SelectedDocument.TypedPoco.Document))
                return;


            RecentCompanySettingsPoco cp = SelectedCompany.TypedPoco;
            DocumentPoco document = SelectedCompany.SelectedDocument.TypedPoco.Document;

            // hide ribbon backstage
            ServiceLocator.GetInstance<IRibbon>().Backstage.IsVisible = false;

            // look if the open company is the current company
            using (_NavigationWindowManager.DeferShutdown())
            {
                CancelableCommandParameter shellClosingArgs = new CancelableCommandParameter();
                // When the target company has no open window, the current company's window is
                // closed first, so the document opens in its place; when it already has one, that
                // window is only shown or activated.
                if (!_NavigationWindowManager.IsNavigationWindowOpen(cp.Company))
                    _NavigationWindowManager.CloseNavigationWindow(_NavigationCmc.CurrentCompany, resetLastCompany: false, cancelableCommandParameter: shellClosingArgs);
                if (shellClosingArgs.Cancel)
                    return;

                // open/activate navigation window
                _NavigationWindowManager.ShowNavigationWindow(cp.Company, OpenBehavior.NewWindow);


                // ExistingOnly finds the navigation CMC of the window just shown without creating
                // another one; a null token means no document is started.
                using (var token = _CompaniesCmc.FindNavigationCmc(cp.Company.CompanyType, cp.Company.CompanyNumber, SearchBehavior.ExistingOnly))
                {
                    if (token != null)
                        token.NavigationCmc.StartDocument(document);
                }
            }
        }

        #region Helper

        /// <summary>
        /// Both Read and Execute must be allowed; Execute is asked only when Read passed, and the
        /// exception manager is passed to each check.
        /// </summary>
        private bool ValidatePermission(CompanyPoco company)
        {
            bool result = _AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Read, company, _ExceptionManager);
            if (result)
                result = _AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Execute, company, _ExceptionManager);

            return result;
        }

        /// <summary>
        /// Checks Read and then Execute on the document's template, then Read on its calendar year;
        /// each step runs only if the previous one passed.
        /// </summary>
        private bool ValidatePermission(CompanyPoco company, DocumentPoco document)
        {
            bool result = _AccessControlCmc.IsAccessAllowed(ServiceLocator, null, AccessControlPermissions.Read, company, document.DocumentTemplate, ExceptionManager);
            if (result)
                result = _AccessControlCmc.IsAccessAllowed(ServiceLocator, null, AccessControlPermissions.Execute, company, document.DocumentTemplate, ExceptionManager);

            // calendar year permission
            if (result && document.CalendarYear != 0)
                result = _AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Read, company, document.CalendarYear, ExceptionManager);

            return result;
        }

        #endregion

        #endregion

        #region Implementation of ISelectableItem

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selectable.
        /// </summary>
        /// <value><c>true</c> if this instance is selectable; otherwise, <c>false</c>.</value>
        public bool IsSelectable
        {
            // Raises PropertyChanged only when the value changes; no code in this class reads the
            // value.
            get { return _IsSelectable; }
            set
            {
                if (_IsSelectable != value)
                {
                    _IsSelectable = value;
                    RaisePropertyChanged(() => IsSelectable);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            // Raises PropertyChanged only when the value changes.
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        #endregion

        #region Implementation of ISetupTeardown

        /// <summary>
        /// Get a parameter passed to the setup task
        /// </summary>
        public object SetupParameter { get; set; }

        #endregion

        #region Setup and teardown

        /// <summary>
        /// Gets the internal task queue for queueing and tearing down the tasks when the application is shutting down
        /// to avoid exceptions caused by running tasks.
        /// </summary>
        protected ITaskQueue TaskQueue
        {
            // Creates the queue on first use and hooks its Error event; once DisposeTaskQueue has
            // run, the flag blocks re-creation and the getter returns null from then on.
            get
            {
                if (_IsSetupTeardownDisposed || _TaskQueue != null)
                    return _TaskQueue;

                _TaskQueue = new TaskQueue();
                _TaskQueue.Error += OnTaskQueueError;

                return _TaskQueue;
            }
        }

        /// <summary>
        /// Disposes task queue
        /// </summary>
        protected void DisposeTaskQueue(bool disposing)
        {
            if (!disposing)
                return;

            // The flag is set before the queue is released, so a later getter call cannot create a
            // new queue.
            _IsSetupTeardownDisposed = true;
            if (_TaskQueue != null)
            {
                // The handler is removed before Dispose, so errors raised by the queue after this
                // point no longer reach this view model.
                _TaskQueue.Error -= OnTaskQueueError;
                _TaskQueue.Dispose();
                _TaskQueue = null;
            }
        }

        /// <summary>
        /// Is called when an exception is raised in the task queue
        /// </summary>
        protected virtual void OnTaskQueueError(object sender, ErrorEventArgs e)
        {
            // The exception is thrown only if both the technical and the user-facing policy
            // recommend a rethrow; if either does not, the error counts as handled and the handler
            // returns normally.
            Exception exceptionToProcess = e.Error;
            var result = ExceptionManager.RethrowRecommended(exceptionToProcess, Daltetec.Framework.Shared.Core.SharedFunctions.ExceptionPolicy.Technical);
            if (result.Item1)
            {
                // use returned exception; may be a wrapped one
                exceptionToProcess = result.Item2 ?? exceptionToProcess;

                // second policy; may be called in the case the first one leaves silent
                result = ExceptionManager.RethrowRecommended(exceptionToProcess, Daltetec.Framework.Shared.Core.SharedFunctions.ExceptionPolicy.UserFacing);
                if (result.Item1)
                {
                    // use returned exception; may be a wrapped one
                    exceptionToProcess = result.Item2 ?? exceptionToProcess;

                    // finally, re-throw exception somewhere up in the abyss
                    throw exceptionToProcess;
                }
            }
        }

        #endregion
    }
}
