/*
 * Runs an action on a BackgroundWorker behind the WPF command interface. Execute passes its
 * parameter to the worker, and completion goes to at most one callback: completed when no
 * exception escaped the action, otherwise error. CanExecute stays false while the worker is busy,
 * and requery is raised when work starts and ends so bound controls refresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
	public class AsyncDelegateCommand : ICommand, IDisposable
	{
		private Func<bool> _CanExecuteFunction;
		private BackgroundWorker _Worker = new BackgroundWorker { WorkerSupportsCancellation = true };

		public AsyncDelegateCommand(Action<object> action, Func<bool> canExecute = null, Action<object> completed = null, Action<Exception> error = null)
		{
			_Worker.DoWork += (s, e) =>
			{
				CommandManager.InvalidateRequerySuggested();
				action.Invoke(e.Argument);
			};
			_Worker.RunWorkerCompleted += (s, e) =>
			{
				if (completed != null && e.Error == null) completed.Invoke(e.Result);
				if (error != null && e.Error != null) error.Invoke(e.Error);
				CommandManager.InvalidateRequerySuggested();
			};
			_CanExecuteFunction = canExecute;
		}

		public void Cancel()
		{
			if (_Worker.IsBusy) _Worker.CancelAsync();
		}

		public bool CanExecute(object parameter)
		{
			// While the worker is busy, the short-circuit skips calling the user predicate.
			if (_CanExecuteFunction != null) return (!_Worker.IsBusy && _CanExecuteFunction.Invoke());

			return !_Worker.IsBusy;
		}

		public event EventHandler CanExecuteChanged
		{
			add
			{
				CommandManager.RequerySuggested += value;
			}
			remove
			{
				CommandManager.RequerySuggested -= value;
			}
		}

		public void Execute(object parameter)
		{
			// RunWorkerAsync throws if the worker is already busy.
			_Worker.RunWorkerAsync(parameter);
		}


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && _Worker != null)
			{
				_Worker.Dispose();
				// Clearing the field makes a repeated Dispose do nothing.
				_Worker = null;
			}
		}
	}
}
