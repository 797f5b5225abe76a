// Stand-in for Prism 2: Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<T>, an ICommand
// that calls the given delegates.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _ExecuteMethod;
        private readonly Func<T, bool> _CanExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            _ExecuteMethod = executeMethod;
            _CanExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Handlers are held by strong references until they are removed, so a listener is kept
        /// alive by the command. Prism 2 keeps these handlers as weak references.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            return _CanExecuteMethod == null || _CanExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            _ExecuteMethod(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute((T)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }
    }
}
