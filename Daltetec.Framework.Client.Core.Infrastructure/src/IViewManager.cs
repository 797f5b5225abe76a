/*
 * Declares the manager that activates, shows, hides, moves and closes views in named regions and
 * opens modules as dialogs. A view is addressed by region name, module name and, optionally, a
 * Guid. Most activation overloads accept a callback that receives the view and its view model,
 * either as an Action or as a Func returning a boolean. Closing takes a CancelableCommandParameter
 * for either a view or a view model.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
	public interface IViewManager
	{
		IView ActivateView(string regionName, string moduleName);
        IView ActivateView(string regionName, string moduleName, Guid viewId);

        IView ActivateView(string regionName, string moduleName, Action<IView, IViewModel> parameterizeAction);
        IView ActivateView(string regionName, string moduleName, Func<IView, IViewModel, bool> parameterizeAction);
        IView ActivateView(string regionName, string moduleName, Guid viewId, Action<IView, IViewModel> parameterizeAction);
        IView ActivateView(string regionName, string moduleName, Guid viewId, Func<IView, IViewModel, bool> parameterizeAction);

        /// <summary>
        /// Takes the same arguments as the ActivateView overload with a Guid and a Func callback.
        /// </summary>
        IView ActivateViewDummy(string regionName, string moduleName, Guid viewId, Func<IView, IViewModel, bool> parameterizeAction);

        void ActivateView(IView view);

        /// <summary>
        /// ViewState is a flags enum, so the result may combine several values, for example Exists
        /// together with Inactive.
        /// </summary>
        ViewState GetViewState(string regionName, string moduleName, Guid viewId);
        ViewState GetViewState(string regionName, string moduleName);
        ViewDisplayState GetDisplayState(IView view);

        void ShowView(IView view);

        void HideView(IView view);

        void HideView(string regionName, string moduleName);

        void HideView(string regionName, string moduleName, Guid documentId);

        /// <summary>
        /// Returns an IDisposable, which a caller can place in a using block.
        /// </summary>
        IDisposable MoveView(IView view);

        void CloseView(IView view, CancelableCommandParameter parameter);

        void CloseViewModel(IViewModel viewModel, CancelableCommandParameter parameter);

        /// <summary>
        /// Dialog overloads differ in how buttons are given, as a DialogButtonsKind or a list of
        /// DialogButtonViewModelBase, and how the image is given, as DialogImageInfo or
        /// DialogImageKind. Not every combination exists; for example, there is no overload with
        /// DialogButtonsKind, DialogImageInfo and a Func callback.
        /// </summary>
        DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageInfo image, Action<IView, IViewModel> parameterizeAction);

        DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageKind imageKind, Action<IView, IViewModel> parameterizeAction);

        DialogResult ActivateViewAsDialog(string moduleName, DialogButtonsKind buttonKind, DialogImageKind imageKind, Func<IView, IViewModel, bool> parameterizeAction);

        DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageInfo image, Action<IView, IViewModel> parameterizeAction);

        DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageInfo image, Func<IView, IViewModel, bool> parameterizeAction);

        DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageKind imageKind, Action<IView, IViewModel> parameterizeAction);

        DialogResult ActivateViewAsDialog(string moduleName, IEnumerable<DialogButtonViewModelBase> buttons, DialogImageKind imageKind, Func<IView, IViewModel, bool> parameterizeAction);

        /// <summary>
        /// Shows a text and a caption without a module, using the same button and image kinds as
        /// the dialogs.
        /// </summary>
        DialogResult ShowMessageBox(string text, string caption, DialogButtonsKind buttonsKind, DialogImageKind imageKind);

        /// <summary>
        /// Takes the target as an expression tree, so the member is named without a string literal.
        /// </summary>
        bool SetFocus<T>(Expression<Func<T>> target);
	}
}
