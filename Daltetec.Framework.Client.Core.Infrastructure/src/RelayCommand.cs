/*
 * An ICommand that calls the given delegates. CanExecuteChanged follows the WPF CommandManager, so
 * the UI asks again whenever the command manager requeries.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _Execute;
        private readonly Func<object, bool> _CanExecute;

        /// <summary>
        /// Only execute is required and checked at once; a null canExecute makes CanExecute return
        /// true for every parameter. The service locator is stored without a check.
        /// </summary>
        public RelayCommand(IServiceLocator serviceLocator, Action<object> execute, Func<object, bool> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            ServiceLocator = serviceLocator;
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public IServiceLocator ServiceLocator { get; private set; }

        /// <summary>
        /// Handlers are not kept by the command but handed straight to
        /// CommandManager.RequerySuggested, so CanExecute is asked again only when the command
        /// manager requeries, not for this command alone.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute == null || _CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // Execute does not call CanExecute first, so a direct call runs the action even when
            // CanExecute would return false.
            _Execute(parameter);
        }
    }
}
