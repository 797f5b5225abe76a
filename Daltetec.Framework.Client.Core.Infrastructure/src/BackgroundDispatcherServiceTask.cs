/*
 * Handle for one batch of work routed through a BackgroundDispatcherService. Callers enqueue
 * actions with an item weight, and the service runs them on the UI thread, adds the weight to
 * CurrentItems and reports percent progress through UpdateProgress. EnqueueCompleted queues a
 * completion marker behind all earlier actions and detaches the owner, so any later enqueue
 * throws; Dispose does the same.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Threading;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public sealed class BackgroundDispatcherServiceTask : ProgressBase, IDisposable
    {
		#region Fields
        
        private BackgroundDispatcherService _Owner;
        
		private int _Percent;
        private double _AvgThroughput;

		#endregion

		#region Constructors
        
		public BackgroundDispatcherServiceTask(BackgroundDispatcherService owner, int totalItems, CancellationToken token, object userState)
            : base(userState)
        {
            _Owner = owner;
            TotalItems = totalItems;
            Token = token;
        }
        
		#endregion

        #region Properties

		public int CurrentItems { get; set; } // WARNING: NUR IM UI-THREAD ÄNDERN!!!

        public int TotalItems { get; private set; }

        public CancellationToken Token { get; private set; }
        #endregion

		#region Methods

		public void EnqueueInvoke(int itemDelta, Action action)
		{
			// The plain action is wrapped to always report finished, so the service never
			// re-queues it.
			EnqueueInvoke(itemDelta, _ =>
				{
					action();
					return true;
				});
		}

		public void EnqueueInvoke(int itemDelta, Func<bool, bool> action)
		{
			if (itemDelta < 0)
				throw new ArgumentException("itemDelta muste be 0 or greater", "itemDelta");

			// Locking against EnqueueCompleted ensures no action can be queued after the
			// completion marker.
			lock (this)
			{
				if (_Owner != null)
					_Owner.Enqueue(this, itemDelta, action);
				else
					throw new ObjectDisposedException(
						"Nachdem EnqueueCompleted oder Dispose an einem BackgroundDispatcherServiceTask aufgerufen wurden, kann er keine neuen Aktionen aufnehmen.");
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				EnqueueCompleted();
			}
		}

		public void EnqueueCompleted()
		{
			lock (this)
			{
				if (_Owner != null)
				{
					// The marker count lets the service recognise this entry and run it even when
					// the token is cancelled, so Completed is raised on the UI thread after every
					// earlier entry of this task.
					_Owner.Enqueue(this, BackgroundDispatcherService._COMPLETEDCOUNT, _ =>
						{
							RaiseCompleted();
							return true;
						});
					_Owner = null;
				}
			}
		}

		internal void UpdateProgress(int newPercent, double uiThroughput)
		{
			// Each new sample is averaged with the running value, halving the weight of older
			// samples, e.g. a running 100 and a sample of 50 give 75; a running value of zero
			// simply takes the sample.
			if (_AvgThroughput > 0)
			{
				_AvgThroughput = (_AvgThroughput + uiThroughput) / 2.0;
			}
			else
			{
				_AvgThroughput = uiThroughput;
			}

			// ProgressChanged is raised only when the whole-number percent changes, although the
			// throughput average is updated on every call.
			if (_Percent != newPercent)
			{
				_Percent = newPercent;
				RaiseProgressChanged(_Percent, _AvgThroughput);
			}
		}
		#endregion
	}
}
