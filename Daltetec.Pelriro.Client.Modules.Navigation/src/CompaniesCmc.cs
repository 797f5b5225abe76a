/*
 * Keeps one child navigation container per open company and hands out tokens that count how many
 * users hold each container. The Find methods reuse an open container whose current company
 * matches. Otherwise they may fetch the company from the service, check access to it and create a
 * hidden dummy view, whose service locator supplies the new container. OpenWindow then opens or
 * reactivates the real window under the same view id, and the window's teardown releases its own
 * token. When a container's last token is disposed, its views are closed and its entries dropped.
 * When no tokens remain at all, the last company is saved as a system setting and Shutdown fires,
 * unless a DeferShutdown token is still alive.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Shared.Core.SharedFunctions.ContainerExtensions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Daltetec.Pelriro.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class CompaniesCmc : ICompaniesCmc
    {
        private IAccessControlCmc _AccessControlCmc;
        private ISettingCmc _SettingCmc;
        private IExceptionManager _ExceptionManager;

        /// <summary>
        /// Per-container bookkeeping. DummyView is set when the container is created, View is set
        /// by OpenWindow and cleared on teardown, and ViewId is shared by both views.
        /// </summary>
        private class NavigationCmcInfo
        {
            internal IView View { get; set; }

            internal IView DummyView { get; set; }

            internal Guid ViewId { get; set; }
        }

        /// <summary>
        /// System-scope setting that holds the PersonId, as a string, of the company seen when the
        /// last token was released.
        /// </summary>
        private readonly string LAST_COMPANY_KEY = "Database_Daltetec.Pelriro.Client.Modules.Navigation.NavigationItemContainerViewModel.LAST_COMPANY_KEY";
        
         /// <summary>
         /// Holds one entry per live container. An entry is removed only when closing its views was
         /// not cancelled, so a leftover entry blocks Shutdown.
         /// </summary>
         private Dictionary<INavigationCmc, NavigationCmcInfo> _NavigationCmcInfo = new Dictionary<INavigationCmc, NavigationCmcInfo>();
        /// <summary>
        /// Lists the tokens handed out for each container, with keys added together with
        /// _NavigationCmcInfo. The list length works as a reference count, and an empty list
        /// triggers cleanup.
        /// </summary>
        private Dictionary<INavigationCmc,List<NavigationCmcToken>> _NavigationToken = new Dictionary<INavigationCmc, List<NavigationCmcToken>>();

        /// <summary>
        /// Raised by CheckShutdown once no containers or tokens remain and no deferral is active.
        /// </summary>
        private event EventHandler _Shutdown;
        public event EventHandler Shutdown
        {
            add { _Shutdown += value;}
            remove { _Shutdown -= value; }
        }

        /// <summary>
        /// Number of live DeferShutdownTokens; while it is above zero, Shutdown is held back.
        /// </summary>
        int _SkipShutDown = 0;




        protected IServiceLocator ServiceLocator { get; private set; }

        private IViewManager ViewManager { get; set; }

        public CompaniesCmc(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
            _ExceptionManager = ServiceLocator.GetInstance< IExceptionManager>();

            _AccessControlCmc = ServiceLocator.GetInstance< IAccessControlCmc>();
            _SettingCmc = ServiceLocator.GetInstance< ISettingCmc>();
       
            ViewManager = ServiceLocator.GetInstance< IViewManager>();
        }

        public NavigationCmcToken FindLastNavigationCmc()
        {
            // Guid.Empty means no company was stored, or the stored value was reset, so nothing is
            // looked up.
            var id = ReadLastCompany();
            if (id == Guid.Empty)
            {
                return null;
            }
            // The flag is passed on unchanged; FindNavigationCmc only tests it for
            // LocalSearchOnly.
            return FindNavigationCmc(id,SearchBehavior.ReadFromCuppasOnly);
        }

        public NavigationCmcToken FindNavigationCmc(Guid companyPersonId, SearchBehavior searchbehavior)
        {
            // The lambda is deferred and runs only inside CreateToken, when no open container
            // matches. A company that is missing or marked deleted comes back as null.
            Func<CompanyPoco> UseExecuteChannelFunc = ()=>ServiceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(
                s 
                    =>
                {

                    var ret = s.GetCompanyByPerson(companyPersonId);

                    if (ret != null && ret.DeleteFlag == CompanyDeleteFlag.NotDeleted)
                    {
                        // Nie Unternehmen übernehmen, wenn sie markiert sind oder nicht existieren.
                        return ret;
                    }

                    return null;
                }
            );

            // SingleOrDefault throws if two open containers hold the same PersonId, so each
            // company may be open at most once. LocalSearchOnly passes no factory, so an unmatched
            // search returns null instead of creating a container.
            return CreateToken(_NavigationCmcInfo.Keys.SingleOrDefault(cmc => cmc.CurrentCompany != null && cmc.CurrentCompany.PersonId == companyPersonId),
                searchbehavior.HasFlag(SearchBehavior.LocalSearchOnly)
                    ? null
                    : UseExecuteChannelFunc);
        }

        public NavigationCmcToken FindNavigationCmc(CompanyType companyType, int companyNumber,
                                                    SearchBehavior searchbehavior)
        {
            Func<CompanyPoco> UseExecuteChannelFunc = ()=>ServiceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(s =>
            {
                var ret = s.GetCompany(companyNumber, companyType);
                if (ret != null && ret.DeleteFlag == CompanyDeleteFlag.NotDeleted)
                {
                    // Nie Unternehmen übernehmen, wenn sie markiert sind oder nicht existieren.
                    return ret;
                }
                return null;
            });

            

            // Same lookup as the PersonId overload, but matched on company type and number
            // together.
            return CreateToken(_NavigationCmcInfo.Keys.SingleOrDefault(
                cmc => cmc.CurrentCompany != null && cmc.CurrentCompany.CompanyType == companyType &&
                       cmc.CurrentCompany.CompanyNumber == companyNumber),
                            searchbehavior.HasFlag(SearchBehavior.LocalSearchOnly)
                    ? null
                    : UseExecuteChannelFunc
                );
        }

        public NavigationCmcToken FindEmptyNavigationCmc()
        {
            // A factory that yields no company makes CreateToken build a fresh container with no
            // current company.
            Func<CompanyPoco> UseExecuteChannelFunc = ()=>null;
            return CreateToken(null, UseExecuteChannelFunc);
        }

        /// <summary>
        /// Handles three cases: a matching open container gets one more token; otherwise the
        /// factory is run and a new container is built, with the fetched company if there is one;
        /// with no factory, the result is null. A company that is not found or is deleted still
        /// produces an empty new container.
        /// </summary>
        private NavigationCmcToken CreateToken(INavigationCmc navigationCmc,
                                               Func<CompanyPoco> companyFactory)
        {
            if (navigationCmc != null)
            {
                return CreateTokenForExistingInstance(navigationCmc);
            }
            if (companyFactory != null)
            {
                var newComp = companyFactory();
                if (newComp != null)
                {
                    // The access check runs before the dummy view and the bookkeeping entries are
                    // created.
                    ValidatePermissions(newComp);
                    var token = CreateTokenForNewInstance();
                    ((NavigationCmc)token.NavigationCmc).SetCurrentCompany(newComp);
                    return token;
                }
                return CreateTokenForNewInstance();
            }
            return null;
        }

        private void ValidatePermissions(ICompany company)
        {
            // Dummy companies skip the check. Real ones need both Read and Change rights on their
            // securable category for their PersonId.
            if (!company.IsDummyCompany)
            {
                string categoryName = company.GetSecurableCategoryName();
                _AccessControlCmc.VerifyAccessAllowed(null, AccessControlPermissions.Read, null, Guid.Empty, categoryName, company.PersonId);
                _AccessControlCmc.VerifyAccessAllowed(null, AccessControlPermissions.Change, null, Guid.Empty, categoryName, company.PersonId);
            }
        }

        private NavigationCmcToken CreateTokenForNewInstance()
        {
            // A fresh id per container; CreateView later opens the real window under this same id.
            var viewId = Guid.NewGuid();

            // The hidden dummy view gives the container a scope. Its view model's service locator
            // is where the new INavigationCmc is resolved.
            var dummyView = ViewManager.ActivateViewDummy("RibbonWindowRegion",
                "MainWindowContent", viewId,
                (v, vm) =>
                {
                    return true;
                }
            );



            var navigationCmc = dummyView.ViewModel.ServiceLocator.GetInstance<INavigationCmc>();
            _NavigationCmcInfo.Add(navigationCmc, new NavigationCmcInfo()
            {
                DummyView = dummyView,
                ViewId = viewId
            });
            // The empty token list must exist before CreateTokenForExistingInstance indexes into
            // it, or that lookup would throw.
            _NavigationToken.Add(navigationCmc, new List<NavigationCmcToken>());




            return CreateTokenForExistingInstance(navigationCmc);
        }

        private NavigationCmcToken CreateTokenForExistingInstance(INavigationCmc navigationCmc)
        {
            // Disposing the token calls back into DisposeNavigationCmcToken, which removes it from
            // the list again.
            var tok = new NavigationCmcToken(navigationCmc, DisposeNavigationCmcToken);
            this._NavigationToken[navigationCmc].Add(tok);
            return tok;
        }

        private void DisposeNavigationCmcToken(NavigationCmcToken token)
        {
            var navigationCmc = token.NavigationCmc;
            this._NavigationToken[navigationCmc].Remove(token);

            // The last token of this container is gone. Both views are closed with one CanClose
            // parameter, so a cancel from either is seen below.
            if (this._NavigationToken[navigationCmc].Count == 0)
            {
                var ccp = new CancelableCommandParameter(CancelableCommandKind.CanClose);
                var vm = ServiceLocator.GetInstance<ViewManager>();

                if (this._NavigationCmcInfo[navigationCmc].DummyView != null)
                {
                    vm.CloseView(this._NavigationCmcInfo[navigationCmc].DummyView, ccp);
                }

                if (this._NavigationCmcInfo[navigationCmc].View != null)
                {
                    vm.CloseView(this._NavigationCmcInfo[navigationCmc].View, ccp);
                }

                // If closing was cancelled, the info entry stays while the token list is dropped,
                // so CheckShutdown will not fire.
                if (!ccp.Cancel)
                {
                    this._NavigationCmcInfo.Remove(navigationCmc);
                }

                this._NavigationToken.Remove(navigationCmc);
            }

            // Runs only when no container has tokens left, and records the company of the
            // container that was released last. Example: with A and B open, releasing B first
            // leaves one key, and releasing A then writes A.
            if (this._NavigationToken.Count == 0)
            {
                this.WriteLastCompany(token.NavigationCmc.CurrentCompany);
            }
            CheckShutdown();
        }

        private void CheckShutdown()
        {
            // Called after each token release and each deferral release, so whichever happens last
            // can raise Shutdown.
            if (this._NavigationCmcInfo.Count == 0 && this._NavigationToken.Count == 0 && this._SkipShutDown==0)
            {
                this._Shutdown.SafeInvoke(this, EventArgs.Empty);
            }
        }

        private Guid ReadLastCompany()
        {
            // A missing value falls back to the Guid.Empty string; a stored string that is not a
            // GUID makes the Guid constructor throw.
            return new Guid(
                _SettingCmc.GetOrCreateSetting(
                    LAST_COMPANY_KEY,
                    SettingScopes.System
                ).SettingValue ?? Guid.Empty.ToString()
            );
        }

        private void WriteLastCompany(ICompany company)
        {
            // A container without a company writes nothing, so the previous value is kept.
            if (company != null)
            {
                ISetting setting = _SettingCmc.GetOrCreateSetting(
                    LAST_COMPANY_KEY,
                    SettingScopes.System
                );
                // When a registered bool "ResetLastCompany" is true, Guid.Empty is stored, so the
                // next FindLastNavigationCmc returns null.
                if (ServiceLocator.IsRegistered<bool>("ResetLastCompany") && ServiceLocator.GetInstance<bool>("ResetLastCompany"))
                {
                    setting.SettingValue = Guid.Empty.ToString();
                } else
                {
                    setting.SettingValue = company.PersonId.ToString();
                }

                _SettingCmc.WriteSetting(setting);
            }
        }

        /// <summary>
        /// Returns true only when a new window was built and ended up with a company. Reactivating
        /// an existing window falls through to the final false. The wait cursor is restored in the
        /// finally block on every path.
        /// </summary>
        public bool OpenWindow(NavigationCmcToken navigationCmcToken)
        {
            var oldCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                var childServiceLocator = navigationCmcToken.NavigationCmc.ServiceLocator;

                if (_NavigationCmcInfo[navigationCmcToken.NavigationCmc].View != null)
                {
                    var view = _NavigationCmcInfo[navigationCmcToken.NavigationCmc].View;
                    ViewManager.ActivateView(view);
                    ViewManager.ShowView(view);
                }
                else
                {
                    // A second token, owned by the window itself, keeps the container alive while
                    // the window is open, even after the caller disposes its own token. The view's
                    // teardown disposes it.
                    var navigationCmcTokenNew = CreateTokenForExistingInstance(navigationCmcToken.NavigationCmc);
                    var view = CreateView(childServiceLocator, navigationCmcTokenNew);
                    _NavigationCmcInfo[navigationCmcToken.NavigationCmc].View = view;

                    var initializer = navigationCmcTokenNew.NavigationCmc.ServiceLocator.GetInstance<INavigationWindowInitializer>();

                    var stopWatch = new Stopwatch();
                    stopWatch.Start();
                    
                    // The initializer supplies the company through the callback, which sets it on
                    // the container.
                    var result = initializer.Run((c) => ((NavigationCmc)navigationCmcTokenNew.NavigationCmc).SetCurrentCompany((CompanyPoco)c));
                    
                    stopWatch.Stop();
                    if (!result)
                    {
                        // A failed initialization closes the new window again, with a parameter
                        // that allows cancelling.
                        CloseWindow(navigationCmcTokenNew, new CancelableCommandParameter(CancelableCommandKind.CanCancel));
                        return false;
                    }

                    return navigationCmcTokenNew.NavigationCmc.CurrentCompany != null;
                }
            }
            finally
            {
                Mouse.OverrideCursor = oldCursor;
            }

            return false;
        }

        private IView CreateView(IServiceLocator childServiceLocator, NavigationCmcToken navigationCmcToken)
        {
            var regionManager = childServiceLocator.GetInstance<IRegionManager>();
            // Throws when the child's "WindowRegion" is managed by the child's own region manager,
            // with a message that all tokens must be removed before the company window is closed.
            if (regionManager.Regions["WindowRegion"].RegionManager == regionManager)
            {
                throw new InvalidOperationException("Es müssen alle Tokens entfernt werden bevor das Firmenfenster geschlossen wird.");
            }

            // The real window reuses the dummy's ViewId and opens as an 800 by 600 resizable,
            // non-modal window that is placed manually.
            var view = this.ViewManager.ActivateView("RibbonWindowRegion",
                    "MainWindowContent", _NavigationCmcInfo[navigationCmcToken.NavigationCmc].ViewId,
                    (v, vm) =>
                    {
                        v.StartupWidth = 800;
                        v.StartupHeight = 600;
                        v.IsModal = false;
                        v.ResizeMode = ResizeMode.CanResizeWithGrip;
                        v.WindowStartupLocation = WindowStartupLocation.Manual;
                    }
            );
            EventHandler teardown = null;
            // A one-shot handler. It clears View so a later OpenWindow builds a new window, then
            // disposes the window's token, which may trigger last-token cleanup.
            teardown = (s, e) =>
            {
                view.TeardownDone -= teardown;
                _NavigationCmcInfo[navigationCmcToken.NavigationCmc].View = null;
                navigationCmcToken.Dispose();
            };
            view.TeardownDone += teardown;

            Legacy(childServiceLocator, navigationCmcToken, view);

            return view;
        }

        private static void Legacy(IServiceLocator childServiceLocator, NavigationCmcToken navigationCmcToken, IView view)
        {
            #region Legacy Zeug

            Action legacyAction = () =>
            {
                // Finding the hosting Window needs the view to be in the visual tree, which is why
                // the action waits for visibility below.
                var navigationWindow = ((DependencyObject)view).GetVisualAncestorOfType<Window>();

                // The hosting window is registered globally in the child container as
                // "LegacyShell".
                childServiceLocator.RegisterInstance<Window>("LegacyShell", navigationWindow,
                                                                 LifetimePolicy.Global);

                CancelEventHandler closing = null;
                EventHandler closed = null;
                closing = (s, e) =>
                {
                    // Event publishen
                    navigationCmcToken.NavigationCmc.ServiceLocator.GetInstance<NavigationWindowClosingEvent>().
                        Publish(e);
                };

                // Both handlers detach themselves once the window has closed, and the Closed event
                // is published in the child container.
                closed = (s, e) =>
                {
                    // Event publishen
                    navigationWindow.Closing -= closing;
                    navigationWindow.Closed -= closed;
                    navigationCmcToken.NavigationCmc.ServiceLocator.GetInstance<NavigationWindowClosedEvent>().
                        Publish(e);
                };

                navigationWindow.Closing += closing;
                navigationWindow.Closed += closed;
            };

            FrameworkElement frame = view as FrameworkElement;
            if (frame.IsVisible)
            {
                legacyAction();
            }
            else
            {
                // A one-shot handler that runs the legacy setup the first time visibility changes,
                // then unsubscribes.
                DependencyPropertyChangedEventHandler ivc = null;
                ivc = (sender, dependencyPropertyChangedEventArgs) =>
                {
                    frame.IsVisibleChanged -= ivc;
                    legacyAction();
                };
                frame.IsVisibleChanged += ivc;
            }
            #endregion
        }

        public Task CloseWindow(NavigationCmcToken navigationCmcToken, CancelableCommandParameter cancelableCommandParameter)
        {
            return CloseWindow(navigationCmcToken.NavigationCmc, cancelableCommandParameter);
        }

        private Task CloseWindow(INavigationCmc navigationCmc, CancelableCommandParameter cancelableCommandParameter)
        {
            // An already cancelled parameter, or a container with no open window, returns the Nop
            // task without doing anything.
            if (!cancelableCommandParameter.Cancel)
            {
                var view = _NavigationCmcInfo[navigationCmc].View;
                if (view != null)
                {
                    var cursor = Mouse.OverrideCursor;
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Set once the child's SetupTeardownManager reports Disposed, which signals
                    // that teardown has finished.
                    var mre = new ManualResetEventSlim(false);
                    var setupTeardownManager = navigationCmc.ServiceLocator.GetInstance<SetupTeardownManager>();
                    EventHandler disposedEventHandler = null;
                    disposedEventHandler = (s, e) =>
                    {
                        setupTeardownManager.Disposed -= disposedEventHandler;
                        mre.Set();
                    };

                    setupTeardownManager.Disposed += disposedEventHandler;

                    // CloseView may set Cancel on the shared parameter. The cursor is restored
                    // either way.
                    ViewManager.CloseView(view, cancelableCommandParameter);
                    Mouse.OverrideCursor = cursor;

                    // On cancel, the handler and the event are released at once, since Disposed
                    // will not be awaited.
                    if (cancelableCommandParameter.Cancel)
                    {
                        setupTeardownManager.Disposed -= disposedEventHandler;
                        mre.Dispose();

                        return CoreHelper.Nop();
                    }
                    // The wait runs in a task so the caller is not blocked.
                    return Task.Run(() =>
                    {
                        // Blocking the dispatcher thread while waiting on the event would hang, so
                        // that case throws.
                        if (ServiceLocator.GetDispatcher().CheckAccess())
                        {
                            throw new InvalidOperationException("Deadlock");
                        }

                        mre.Wait();
                        mre.Dispose();
                    });
                }
            }
            return CoreHelper.Nop();
        }

        public Task CloseAllWindows(CancelableCommandParameter cancelableCommandParameter)
        {
            // The keys are copied first, because closing windows releases tokens, and that can
            // remove entries while the loop runs.
            var allNavigationCmcs = _NavigationCmcInfo.Keys.ToArray();
            var taskList = new List<Task>();

            foreach (INavigationCmc navigationCmc in allNavigationCmcs)
            {
                // The parameter is shared, so the first cancelled close stops the loop. Windows
                // closed before it stay closed.
                if (cancelableCommandParameter.Cancel)
                {
                    break;
                }
                taskList.Add(CloseWindow(navigationCmc, cancelableCommandParameter));
            }

            if (cancelableCommandParameter.Cancel)
            {
                // WPF Task als Abbruch Indikator
                return CoreHelper.Nop();
            }
            // The returned task completes when every close task has completed.
            return Task.Factory.ContinueWhenAll( taskList.ToArray(), (t) => {});
        }

        public IDisposable DeferShutdown()
        {
            // Meant for a using block: Shutdown is held back until the token is disposed, and
            // nested deferrals are counted.
            return new DeferShutdownToken(this);
        }

        public Guid GetPersonId(int companyNumber, CompanyType companyType)
        {
            // Open containers are searched first. Otherwise the service is asked, and unlike the
            // Find methods, deleted companies are not filtered out. Guid.Empty means not found.
            var comp = this._NavigationCmcInfo.Keys.SingleOrDefault(cmc => cmc.CurrentCompany != null && cmc.CurrentCompany.CompanyType == companyType &&
                       cmc.CurrentCompany.CompanyNumber == companyNumber);
            if (comp != null)
            {
                return comp.CurrentCompany.PersonId;
            }
            var company = ServiceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(s => s.GetCompany(companyNumber, companyType));
            return company != null ? company.PersonId : Guid.Empty;
        }

        public bool IsDummyCompanyOpened()
        {
            // True when an open container holds a dummy company. SingleOrDefault throws if more
            // than one does.
            return (_NavigationCmcInfo.Keys.SingleOrDefault(cmc => cmc.CurrentCompany != null && cmc.CurrentCompany.IsDummyCompany) != null);
        }

        /// <summary>
        /// Raises the owner's deferral count on creation. The first Dispose lowers it and rechecks
        /// shutdown, and clearing _Owner makes later Dispose calls do nothing.
        /// </summary>
        class DeferShutdownToken: IDisposable
        {
            private CompaniesCmc _Owner;

            public DeferShutdownToken(CompaniesCmc owner)
            {
                _Owner = owner;
                _Owner._SkipShutDown++;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing && _Owner != null)
                {
                    _Owner._SkipShutDown--;
                    _Owner.CheckShutdown();

                    _Owner = null;
                }
            }
        }
    }
}
