/*
 * Base of the commands that act on one view model: CanExecuteImpl and ExecuteImpl hold the
 * command's logic; CanExecuteChanged follows the WPF CommandManager.
 */
using System;
using System.Windows.Input;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class CommandBase<TViewModel> : ICommand
        where TViewModel : IViewModel
    {
        protected CommandBase(TViewModel viewModel, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
        {
            ViewModel = viewModel;
            ViewManager = viewManager;
            LocalizedResourceProvider = localizedResourceProvider;
        }

        public TViewModel ViewModel { get; private set; }

        protected IViewManager ViewManager { get; private set; }

        /// <summary>Der ServiceLocator des ViewModels.</summary>
        protected Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator
        {
            // Read from the view model on each access, not stored here.
            get { return ViewModel.ServiceLocator; }
        }

        protected ILocalizedResourceProvider LocalizedResourceProvider { get; private set; }

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF requeries CanExecute
        /// on its own triggers; this class has no way to raise the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract bool CanExecuteImpl(object parameter);

        public abstract void ExecuteImpl(object parameter);

        public bool CanExecute(object parameter)
        {
            return CanExecuteImpl(parameter);
        }

        /// <summary>
        /// CanExecuteImpl is checked again here, so a call made when execution is not allowed,
        /// including one from code, does nothing and reports nothing.
        /// </summary>
        public void Execute(object parameter)
        {
            if (CanExecuteImpl(parameter))
            {
                ExecuteImpl(parameter);
            }
        }
    }
}
