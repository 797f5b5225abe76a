// Stand-in for the WPF shell's view manager (the concrete ViewManager of the Pelriro shell). Each view gets a child container of the application container with its own
// IServiceLocator and SetupTeardownManager, its view model is resolved there as IViewModel named by the module (whose
// module is loaded first, as the shell's module catalog does), set up (a dummy view, which only lends its view model,
// is not), shown in its region, and torn down on close. Dialogs and message boxes are answered by DialogHandler / MessageBoxHandler
// (the host's user); an answer of Ok or Yes runs the dialog's save command as the OK button does. Where PresentationFramework
// is missing (Mono), views are null and only their view models are made, set up and torn down.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class ViewManager : IViewManager
    {
        private readonly IUnityContainer _Container;
        private readonly List<ViewRecord> _Views = new List<ViewRecord>();
        private readonly List<ViewRecord> _Closing = new List<ViewRecord>();

        public ViewManager(IUnityContainer container)
        {
            _Container = container;
            Messages = new List<Tuple<string, string, DialogButtonsKind, DialogImageKind>>();
            MessageBoxHandler = (text, caption, buttons) => buttons == DialogButtonsKind.OK || buttons == DialogButtonsKind.OKCancel ? DialogResult.Ok : DialogResult.Yes;
            DialogHandler = (module, viewModel) => DialogResult.Cancel;
        }

        /// <summary>Die gezeigten Meldungen (Text, Titel, Schaltflächen, Bild).</summary>
        public List<Tuple<string, string, DialogButtonsKind, DialogImageKind>> Messages { get; private set; }

        /// <summary>Die Antwort des Benutzers auf eine Meldung (Text, Titel, Schaltflächen).</summary>
        public Func<string, string, DialogButtonsKind, DialogResult> MessageBoxHandler { get; set; }

        /// <summary>Die Bedienung eines Dialogs (Modul, ViewModel) durch den Benutzer und seine Antwort.</summary>
        public Func<string, IViewModel, DialogResult> DialogHandler { get; set; }

        /// <summary>Die offenen Ansichten.</summary>
        public IEnumerable<IView> Views
        {
            get { lock (_Views) { return _Views.Select(r => r.View).ToList(); } }
        }

        public IView ActivateView(string regionName, string moduleName)
        {
            return ActivateView(regionName, moduleName, Guid.Empty, (Func<IView, IViewModel, bool>)null);
        }

        public IView ActivateView(string regionName, string moduleName, Guid viewId)
        {
            return ActivateView(regionName, moduleName, viewId, (Func<IView, IViewModel, bool>)null);
        }

        public IView ActivateView(string regionName, string moduleName, Action<IView, IViewModel> parameterizeAction)
        {
            return ActivateView(regionName, moduleName, Guid.Empty, parameterizeAction);
        }

        public IView ActivateView(string regionName, string moduleName, Func<IView, IViewModel, bool> parameterizeAction)
        {
            return ActivateView(regionName, moduleName, Guid.Empty, parameterizeAction);
        }

        public IView ActivateView(string regionName, string moduleName, Guid viewId, Action<IView, IViewModel> parameterizeAction)
        {
            return ActivateView(regionName, moduleName, viewId, (v, vm) =>
            {
                if (parameterizeAction != null)
                {
                    parameterizeAction(v, vm);
                }

                return true;
            });
        }

        public IView ActivateView(string regionName, string moduleName, Guid viewId, Func<IView, IViewModel, bool> parameterizeAction)
        {
            return Open(regionName, moduleName, viewId, parameterizeAction, ViewState.Normal);
        }

        public IView ActivateViewDummy(string regionName, string moduleName, Guid viewId, Func<IView, IViewModel, bool> parameterizeAction)
        {
            return Open(regionName, moduleName, viewId, parameterizeAction, ViewState.Dummy);
        }

        /// <summary>
        /// Eine offene Ansicht wird wiederverwendet (eine Dummy-Ansicht wird dabei zur normalen); sonst entsteht sie in
        /// einem Unterkontainer, der Rückruf parametriert sie (false: sie wird verworfen) und ihr ViewModel wird eingerichtet.
        /// Der Unterkontainer einer Ansicht mit der Id einer Dummy-Ansicht ist der der Dummy-Ansicht.
        /// </summary>
        private IView Open(string regionName, string moduleName, Guid viewId, Func<IView, IViewModel, bool> parameterizeAction, ViewState state)
        {
            ViewRecord record = Find(regionName, moduleName, viewId);
            if (record != null)
            {
                if (state == ViewState.Normal && record.State == ViewState.Dummy)
                {
                    record.State = ViewState.Normal;
                    ShowView(record.View);
                    if (parameterizeAction == null || parameterizeAction(record.View, record.ViewModel))
                    {
                        Setup(record.ViewModel, record.View);
                        AddToRegion(record.Container, regionName, record.View);
                    }
                }

                return record.View;
            }

            ViewRecord dummy;
            lock (_Views)
            {
                dummy = viewId == Guid.Empty ? null : _Views.FirstOrDefault(r => r.ViewId == viewId && r.State == ViewState.Dummy);
            }

            IUnityContainer child = dummy != null ? dummy.Container : CreateChildContainer();
            if (dummy == null || dummy.ModuleName != moduleName)
            {
                LoadModule(moduleName);
            }

            var viewModel = dummy != null && dummy.ModuleName == moduleName ? dummy.ViewModel : child.Resolve<IViewModel>(moduleName);
            IView view = NewView(regionName, moduleName, viewId, child, viewModel, state == ViewState.Normal);
            if (parameterizeAction != null && !parameterizeAction(view, viewModel))
            {
                return view;
            }

            lock (_Views)
            {
                _Views.Add(new ViewRecord { RegionName = regionName, ModuleName = moduleName, ViewId = viewId, State = state, Container = child, View = view, ViewModel = viewModel });
            }

            if (state == ViewState.Normal)
            {
                Setup(viewModel, view);
                AddToRegion(child, regionName, view);
            }

            return view;
        }

        /// <summary>Lädt das Modul des Namens, wenn der Katalog es kennt (Ansichten nach Schlüssel sind keine Module).</summary>
        private void LoadModule(string moduleName)
        {
            if (_Container.IsRegistered<IModuleManager>())
            {
                try
                {
                    _Container.Resolve<IModuleManager>().LoadModule(moduleName);
                }
                catch (ModuleNotFoundException)
                {
                }
            }
        }

        /// <summary>Zeigt die Ansicht in ihrer Region (deren Regionsverhalten öffnet z.B. ihr Fenster).</summary>
        private static void AddToRegion(IUnityContainer container, string regionName, IView view)
        {
            var regionManager = container.Resolve<IRegionManager>();
            if (view != null && regionManager.Regions.ContainsRegionWithName(regionName))
            {
                regionManager.Regions[regionName].Activate(view);
            }
        }

        private static void Setup(IViewModel viewModel, IView view)
        {
            var setup = viewModel as ISetupTeardown;
            if (setup != null)
            {
                setup.SetupAsync().ContinueWith(t =>
                {
                    viewModel.IsSetupDone = true;
                    if (view != null)
                    {
                        OnViewThread(view, view.Attach);
                    }
                }, TaskContinuationOptions.OnlyOnRanToCompletion);
            }
        }

        /// <summary>Führt die Aktion im Thread aus, der die Ansicht angelegt hat (ihr Dispatcher), ohne darauf zu warten.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnViewThread(IView view, Action action)
        {
            ((UIElement)view).Dispatcher.BeginInvoke(action);
        }

        internal static readonly bool HasWpf = Type.GetType("System.Windows.Window, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null;

        /// <summary>
        /// Die Ansicht, oder null ohne PresentationFramework (Mono: eine WPF-Ansicht lässt sich dort nicht anlegen, und
        /// was HostView nennt, steht darum in eigenen Methoden, die nur mit einer Ansicht laufen).
        /// </summary>
        private static IView NewView(string regionName, string moduleName, Guid viewId, IUnityContainer container, IViewModel viewModel, bool isVisible)
        {
            return HasWpf ? CreateHostView(regionName, moduleName, viewId, container, viewModel, isVisible) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IView CreateHostView(string regionName, string moduleName, Guid viewId, IUnityContainer container, IViewModel viewModel, bool isVisible)
        {
            var view = new HostView(regionName, moduleName, viewId, container) { ViewModel = viewModel };
            SetVisible(view, isVisible);
            return view;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetVisible(IView view, bool isVisible)
        {
            ((UIElement)view).Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        private IUnityContainer CreateChildContainer()
        {
            IUnityContainer child = _Container.CreateChildContainer();
            child.RegisterInstance<IServiceLocator>(new UnityServiceLocator(child), new ExternallyControlledLifetimeManager());
            child.RegisterInstance(new SetupTeardownManager());
            child.RegisterInstance<IRegionManager>(new RegionManager(null, _Container.IsRegistered<IRegionManager>() ? _Container.Resolve<IRegionManager>() : null));
            return child;
        }

        private ViewRecord Find(string regionName, string moduleName, Guid viewId)
        {
            lock (_Views)
            {
                return _Views.FirstOrDefault(r => r.RegionName == regionName && r.ModuleName == moduleName && r.ViewId == viewId);
            }
        }

        private ViewRecord Find(IView view)
        {
            lock (_Views)
            {
                return _Views.FirstOrDefault(r => r.View == view);
            }
        }

        /// <summary>Eine offene Ansicht.</summary>
        private sealed class ViewRecord
        {
            public string RegionName;
            public string ModuleName;
            public Guid ViewId;
            public ViewState State;
            public IUnityContainer Container;
            public IView View;
            public IViewModel ViewModel;
        }

        public void ActivateView(IView view)
        {
            ShowView(view);
        }

        public ViewState GetViewState(string regionName, string moduleName, Guid viewId)
        {
            ViewRecord record = Find(regionName, moduleName, viewId);
            return record == null ? ViewState.None : record.State;
        }

        public ViewState GetViewState(string regionName, string moduleName)
        {
            return GetViewState(regionName, moduleName, Guid.Empty);
        }

        public ViewDisplayState GetDisplayState(IView view)
        {
            return default(ViewDisplayState);
        }

        public void ShowView(IView view)
        {
            if (view != null)
            {
                SetVisible(view, true);
            }
        }

        public void HideView(IView view)
        {
            if (view != null)
            {
                SetVisible(view, false);
            }
        }

        public void HideView(string regionName, string moduleName)
        {
            HideView(regionName, moduleName, Guid.Empty);
        }

        public void HideView(string regionName, string moduleName, Guid documentId)
        {
            ViewRecord record = Find(regionName, moduleName, documentId);
            if (record != null)
            {
                HideView(record.View);
            }
        }

        public IDisposable MoveView(IView view)
        {
            throw new NotSupportedException("Der Shell-Ersatz hat keine Fenster, zwischen denen Ansichten wandern.");
        }

        /// <summary>
        /// Baut das ViewModel ab, meldet TeardownDone und gibt den Unterkontainer frei; dessen SetupTeardownManager meldet
        /// Disposed; mit einer Ansicht geschieht das nach dem Abbau in deren Thread, ohne dass CloseView darauf wartet.
        /// Eine Dummy-Ansicht teilt den Unterkontainer mit der Ansicht ihrer Id: ihn gibt frei, wessen Schließen zuletzt
        /// fertig wird.
        /// </summary>
        public void CloseView(IView view, CancelableCommandParameter parameter)
        {
            Close(view == null ? null : Find(view));
        }

        private void Close(ViewRecord record)
        {
            lock (_Views)
            {
                if (record == null || !_Views.Remove(record))
                {
                    return;
                }

                _Closing.Add(record);
            }

            var teardown = record.ViewModel as ISetupTeardown;
            Task teardownDone = teardown != null ? teardown.TeardownAsync() : Task.FromResult(true);
            if (record.View == null)
            {
                teardownDone.Wait();
                Closed(record);
            }
            else
            {
                // Der Abbau kann den Thread der Ansicht brauchen (InvokeOnUi): er wird nicht blockiert, der Schluss
                // läuft danach dort.
                teardownDone.ContinueWith(t => OnViewThread(record.View, () => Closed(record)));
            }
        }

        private void Closed(ViewRecord record)
        {
            if (record.ViewModel != null)
            {
                record.ViewModel.IsTeardownDone = true;
            }

            record.View?.Detach();
            lock (_Views)
            {
                _Closing.Remove(record);
                if (_Views.Concat(_Closing).Any(r => r.Container == record.Container))
                {
                    return;
                }
            }

            record.Container.Resolve<SetupTeardownManager>().RaiseDisposed();
            record.Container.Dispose();
        }

        public void CloseViewModel(IViewModel viewModel, CancelableCommandParameter parameter)
        {
            ViewRecord record;
            lock (_Views)
            {
                record = _Views.FirstOrDefault(r => r.ViewModel == viewModel);
            }

            Close(record);
        }

        public DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageInfo image, Action<IView, IViewModel> parameterizeAction)
        {
            return ShowDialog(moduleName, (v, vm) => { if (parameterizeAction != null) { parameterizeAction(v, vm); } return true; });
        }

        public DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageKind imageKind, Action<IView, IViewModel> parameterizeAction)
        {
            return ActivateViewAsDialog(moduleName, buttonKind, (DialogImageInfo)null, parameterizeAction);
        }

        public DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageKind imageKind, Func<IView, IViewModel, bool> parameterizeAction)
        {
            return ShowDialog(moduleName, parameterizeAction);
        }

        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageInfo image, Action<IView, IViewModel> parameterizeAction)
        {
            return ActivateViewAsDialog(moduleName, DialogButtonsKind.None, image, parameterizeAction);
        }

        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageInfo image, Func<IView, IViewModel, bool> parameterizeAction)
        {
            return ShowDialog(moduleName, parameterizeAction);
        }

        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageKind imageKind, Action<IView, IViewModel> parameterizeAction)
        {
            return ActivateViewAsDialog(moduleName, DialogButtonsKind.None, (DialogImageInfo)null, parameterizeAction);
        }

        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageKind imageKind, Func<IView, IViewModel, bool> parameterizeAction)
        {
            return ShowDialog(moduleName, parameterizeAction);
        }

        /// <summary>
        /// Der Dialog entsteht im Kontainer der Anwendung (Dialoge gehören zum aktiven Fenster: dessen Kontainer, wenn
        /// DialogContainer gesetzt ist).
        /// </summary>
        private DialogResult ShowDialog(string moduleName, Func<IView, IViewModel, bool> parameterizeAction)
        {
            IUnityContainer container = DialogContainer ?? _Container;
            var viewModel = container.Resolve<IViewModel>(moduleName);
            IView view = NewView(null, moduleName, Guid.Empty, container, viewModel, true);
            if (parameterizeAction != null && !parameterizeAction(view, viewModel))
            {
                return DialogResult.Cancel;
            }

            (viewModel as ISetupTeardown)?.SetupAsync().Wait();
            DialogResult result = DialogHandler(moduleName, viewModel);
            if ((result == DialogResult.Ok || result == DialogResult.Yes) && viewModel.CompositeSaveCommand.CanExecute(null))
            {
                viewModel.CompositeSaveCommand.Execute(null);
            }

            return result;
        }

        /// <summary>Der Kontainer, in dem Dialoge entstehen (der des aktiven Fensters); null: der der Anwendung.</summary>
        public IUnityContainer DialogContainer { get; set; }

        public DialogResult ShowMessageBox(string text, string caption, DialogButtonsKind buttonsKind, DialogImageKind imageKind)
        {
            Messages.Add(Tuple.Create(text, caption, buttonsKind, imageKind));
            return MessageBoxHandler(text, caption, buttonsKind);
        }

        public bool SetFocus<T>(Expression<Func<T>> target)
        {
            return false;
        }
    }
}
