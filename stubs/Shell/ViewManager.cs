// Stand-in for the WPF shell's view manager (IViewManager of the host program). It has no windows:
// a module name is registered with a factory for its view model, ActivateView creates the view model
// once per region and module and hands it to the caller (there is no WPF view, so the view is null),
// and a message box is recorded and answered with Answer (the host's user).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Shell
{
    public class ViewManager : IViewManager
    {
        private readonly Dictionary<string, Func<IViewModel>> _Modules = new Dictionary<string, Func<IViewModel>>();
        private readonly Dictionary<Tuple<string, string>, IViewModel> _Active = new Dictionary<Tuple<string, string>, IViewModel>();

        public ViewManager()
        {
            Answer = DialogResult.Yes;
            Messages = new List<Tuple<string, string, DialogButtonsKind, DialogImageKind>>();
        }

        /// <summary>Die Antwort des Benutzers auf jede Meldung.</summary>
        public DialogResult Answer { get; set; }

        /// <summary>Die gezeigten Meldungen (Text, Titel, Schaltflächen, Bild).</summary>
        public List<Tuple<string, string, DialogButtonsKind, DialogImageKind>> Messages { get; private set; }

        public void RegisterModule(string moduleName, Func<IViewModel> createViewModel)
        {
            _Modules[moduleName] = createViewModel;
        }

        /// <summary>Das in der Region aktive ViewModel des Moduls, oder null.</summary>
        public IViewModel GetActiveViewModel(string regionName, string moduleName)
        {
            IViewModel viewModel;
            _Active.TryGetValue(Tuple.Create(regionName, moduleName), out viewModel);
            return viewModel;
        }

        public IView ActivateView(string regionName, string moduleName, Action<IView, IViewModel> parameterizeAction)
        {
            var key = Tuple.Create(regionName, moduleName);
            IViewModel viewModel;
            if (!_Active.TryGetValue(key, out viewModel))
            {
                Func<IViewModel> create;
                if (!_Modules.TryGetValue(moduleName, out create))
                {
                    throw new InvalidOperationException("Modul " + moduleName + " ist nicht registriert.");
                }

                viewModel = create();
                _Active[key] = viewModel;
            }

            if (parameterizeAction != null)
            {
                parameterizeAction(null, viewModel);
            }

            return null;
        }

        public IView ActivateView(string regionName, string moduleName)
        {
            return ActivateView(regionName, moduleName, (Action<IView, IViewModel>)null);
        }

        public IView ActivateView(string regionName, string moduleName, Func<IView, IViewModel, bool> parameterizeAction)
        {
            return ActivateView(regionName, moduleName, (v, vm) => parameterizeAction(v, vm));
        }

        public DialogResult ShowMessageBox(string text, string caption, DialogButtonsKind buttonsKind, DialogImageKind imageKind)
        {
            Messages.Add(Tuple.Create(text, caption, buttonsKind, imageKind));
            return Answer;
        }

        #region Von den Teilen noch nicht benutzt

        public IView ActivateView(string regionName, string moduleName, Guid viewId) { throw NotAvailable(); }
        public IView ActivateView(string regionName, string moduleName, Guid viewId, Action<IView, IViewModel> parameterizeAction) { throw NotAvailable(); }
        public IView ActivateView(string regionName, string moduleName, Guid viewId, Func<IView, IViewModel, bool> parameterizeAction) { throw NotAvailable(); }
        public IView ActivateViewDummy(string regionName, string moduleName, Guid viewId, Func<IView, IViewModel, bool> parameterizeAction) { throw NotAvailable(); }
        public void ActivateView(IView view) { throw NotAvailable(); }
        public ViewState GetViewState(string regionName, string moduleName, Guid viewId) { throw NotAvailable(); }
        public ViewState GetViewState(string regionName, string moduleName) { throw NotAvailable(); }
        public ViewDisplayState GetDisplayState(IView view) { throw NotAvailable(); }
        public void ShowView(IView view) { throw NotAvailable(); }
        public void HideView(IView view) { throw NotAvailable(); }
        public void HideView(string regionName, string moduleName) { throw NotAvailable(); }
        public void HideView(string regionName, string moduleName, Guid documentId) { throw NotAvailable(); }
        public IDisposable MoveView(IView view) { throw NotAvailable(); }
        public void CloseView(IView view, CancelableCommandParameter parameter) { throw NotAvailable(); }
        public void CloseViewModel(IViewModel viewModel, CancelableCommandParameter parameter) { throw NotAvailable(); }
        public DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageInfo image, Action<IView, IViewModel> parameterizeAction) { throw NotAvailable(); }
        public DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageKind imageKind, Action<IView, IViewModel> parameterizeAction) { throw NotAvailable(); }
        public DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageKind imageKind, Func<IView, IViewModel, bool> parameterizeAction) { throw NotAvailable(); }
        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageInfo image, Action<IView, IViewModel> parameterizeAction) { throw NotAvailable(); }
        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageInfo image, Func<IView, IViewModel, bool> parameterizeAction) { throw NotAvailable(); }
        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageKind imageKind, Action<IView, IViewModel> parameterizeAction) { throw NotAvailable(); }
        public DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageKind imageKind, Func<IView, IViewModel, bool> parameterizeAction) { throw NotAvailable(); }
        public bool SetFocus<T>(Expression<Func<T>> target) { throw NotAvailable(); }

        private static NotSupportedException NotAvailable()
        {
            return new NotSupportedException("Der Shell-Ersatz hat keine WPF-Ansichten.");
        }

        #endregion
    }
}
