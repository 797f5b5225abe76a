/*
 * Runs a command's work on one BackgroundWorker: ExecuteImpl hands the parameter to the worker,
 * whose DoWork calls AsyncExecute off the calling thread, and on completion ExecuteCompleted gets
 * the result, error or cancel state. CanExecuteImpl reports false while the worker is busy, so one
 * run must end before the next can start. Cancel only requests cancellation of a running job.
 */
using System.ComponentModel;
using Daltetec.Framework.Shared.Core.SharedFunctions;

 


namespace Daltetec.Framework.Client.Core.Infrastructure
{	
	public abstract class AsyncCommandBase<TViewModel>
		: CommandBase<TViewModel>, System.IDisposable
		where TViewModel : IViewModel
	{
		private BackgroundWorker BackgroundWorker;


		protected AsyncCommandBase(TViewModel viewModel, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
			: base(viewModel, viewManager, localizedResourceProvider)
		{
			this.BackgroundWorker = new BackgroundWorker();
			this.BackgroundWorker.WorkerSupportsCancellation = true;
			this.BackgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
			this.BackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
		}


		protected abstract void AsyncExecute(object param);

		protected abstract void ExecuteCompleted(RunWorkerCompletedEventArgs args);


		public override bool CanExecuteImpl(object parameter)
		{
			return !this.BackgroundWorker.IsBusy;
		}

		public override void ExecuteImpl(object parameter)
		{
			// RunWorkerAsync throws InvalidOperationException while the worker is still busy, so
			// this relies on CanExecuteImpl having returned false during a run.
			this.BackgroundWorker.RunWorkerAsync(parameter);
		}


		private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs args)
		{
			this.AsyncExecute(args.Argument);
		}

		private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
		{
			this.ExecuteCompleted(args);
		}


		public void Cancel()
		{
			if (this.BackgroundWorker.IsBusy == true)
			{
				this.BackgroundWorker.CancelAsync();
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
	{
			if (disposing)
			{
				if (this.BackgroundWorker != null)
				{
					this.BackgroundWorker.Dispose();
					// Setting the field to null makes a second Dispose call skip this block.
					this.BackgroundWorker = null;
				}
			}
		}

		#endregion
	}
}
