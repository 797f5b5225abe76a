/*
 * Provides a progress base with a one-time completion and a service that runs queued work on a WPF
 * Dispatcher. ProgressBase raises ProgressChanged and Completed, lets one instance forward
 * another's events through Attach, and lets a thread block until completion through Wait.
 * BackgroundDispatcherService runs a background consumer that waits for a data signal and then
 * invokes Dequeue on the dispatcher at background priority. There, queued actions run in slices of
 * at most 300 ms and update their task's progress. On dispose the consumer is told to quit, drains
 * the remaining entries without retries, and the wait handles are released.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class ProgressBase
    {
        #region Konstruktoren

        private ProgressBase()
        {}

        protected ProgressBase(object userState)
        {
            UserState = userState;
        }

        #endregion Konstruktoren

        #region Eigenschaften

        public object UserState { get; private set; }
        private bool IsCompleted { get; set; }

        #endregion Eigenschaften

        #region Methoden

        public void Wait()
        {
            // If already completed, CreateCompletedToken returns null, which using accepts, so
            // Wait returns at once; otherwise disposing the token blocks until Completed fires.
            using (CreateCompletedToken())
            {}

            if (!IsCompleted)
            {
                throw new InvalidOperationException();
            }
        }

        public void Attach(ProgressBase target)
        {
            // Forwards the target's progress and completion to this instance; both handlers remove
            // themselves when the target completes, which RaiseCompleted demands because it throws
            // if any subscriber is left afterwards.
            EventHandler<ProgressChangedEventArgs> progressChanged = (s, e) => RaiseProgressChanged(e.Percent, e.UIThroughput);
            EventHandler<CompletedEventArgs> completed = null;

            completed = (s, e) =>
            {
                target.ProgressChanged -= progressChanged;
                target.Completed -= completed;
                RaiseCompleted();
            };

            target.ProgressChanged += progressChanged;
            target.Completed += completed;
        }

        protected void RaiseProgressChanged(double percent, double uiThroughput)
        {
            _ProgressChanged.SafeInvoke(this, new ProgressChangedEventArgs(UserState, percent, uiThroughput));
        }

        protected void RaiseCompleted()
        {
            // The lock and IsCompleted flag make completion happen once per instance; later calls
            // do nothing. Handlers run while the lock is held.
            lock (this)
            {
                if (!IsCompleted)
                {
                    IsCompleted = true;
                    _Completed.SafeInvoke(this, new CompletedEventArgs(UserState));

                    // Every subscriber has to unsubscribe itself from both events inside its
                    // Completed handler; any handler still attached makes this throw
                    // InvalidOperationException.
                    if (_Completed != null)
                    {
                        throw new InvalidOperationException("Events wurden nicht korrekt abgemeldet");
                    }

                    if (_ProgressChanged != null)
                    {
                        throw new InvalidOperationException("Events wurden nicht korrekt abgemeldet");
                    }
                }
            }
        }

        protected IDisposable CreateCompletedToken()
        {
            // The check and the subscription done in the CompletedToken constructor share the lock
            // with RaiseCompleted, so completion cannot fire between them and leave the token
            // waiting forever.
            lock (this)
            {
                if (IsCompleted)
                {
                    return null;
                }

                return new CompletedToken(this);
            }
        }

        #endregion Methoden

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged
        {
            add
            {
                _ProgressChanged += value;
            }
            remove
            {
                _ProgressChanged -= value;
            }
        }

        public event EventHandler<CompletedEventArgs> Completed
        {
            add
            {
                _Completed += value;
            }
            remove
            {
                _Completed -= value;
            }
        }

        private event EventHandler<ProgressChangedEventArgs> _ProgressChanged;

        private event EventHandler<CompletedEventArgs> _Completed;

        /// <summary>
        /// Subscribes to Completed on construction; Dispose blocks on the reset event until
        /// OnCompleted sets it, and OnCompleted unsubscribes itself to satisfy the rule in
        /// RaiseCompleted.
        /// </summary>
        private class CompletedToken : IDisposable
        {
            #region Konstruktoren

            public CompletedToken(ProgressBase owner)
            {
                owner.Completed += OnCompleted;
            }

            #endregion Konstruktoren

            #region Felder

            private ManualResetEventSlim _Completed = new ManualResetEventSlim();

            #endregion Felder

            #region Methoden

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_Completed != null)
                    {
                        _Completed.Wait();
                        _Completed.Dispose();
                        _Completed = null;
                    }
                }
            }

            private void OnCompleted(object sender, CompletedEventArgs e)
            {
                var source = (ProgressBase)sender;
                source.Completed -= OnCompleted;
                _Completed.Set();
            }

            #endregion Methoden
        }
    }

    public class BackgroundDispatcherService : IDisposable
    {
		#region Fields
		
		/// <summary>
		/// Time budget in milliseconds for one Dequeue pass on the UI thread.
		/// </summary>
		const int _Latency = 300;
        private Dispatcher _Dispatcher;
        private Task _ConsumerTask;
        private ManualResetEvent _DataAdded = new ManualResetEvent(false);
        private ManualResetEvent _Quit = new ManualResetEvent(false);

        /// <summary>
        /// Sentinel item count that marks completion entries; Dequeue runs them without
        /// cancellation checks or progress counting.
        /// </summary>
        internal const int _COMPLETEDCOUNT = -3756236;
        /// <summary>
        /// Entries hold the task, the item weight and the action; the action receives whether a
        /// retry is allowed and returns true when it is done.
        /// </summary>
        private ConcurrentQueue<Tuple<BackgroundDispatcherServiceTask, int, Func<bool, bool>>> _UIWorker = new ConcurrentQueue<Tuple<BackgroundDispatcherServiceTask, int, Func<bool, bool>>>();

        /// <summary>
        /// Items per second measured over the previous Dequeue pass; it is passed to the progress
        /// updates made in the next pass.
        /// </summary>
        private double _LastThroughput;

		#endregion

		#region Constructors

		public BackgroundDispatcherService(Dispatcher dispatcher)
        {
            _Dispatcher = dispatcher;
            _ConsumerTask = Task.Run(() => Consume());
        }

		#endregion

		#region Methods


		public void Enqueue(Action action)
		{
			// A one-item task whose disposal right after the enqueue queues its completion marker
			// directly behind the action.
			using (var task = CreateTask(1, CancellationToken.None))
			{
				task.EnqueueInvoke(1, action);
			}
		}

		public BackgroundDispatcherServiceTask CreateTask(int totalItems, CancellationToken token, object userState = null)
		{
			return new BackgroundDispatcherServiceTask(this, totalItems, token, userState);
		}

		/// <summary>
		/// Function returns true if finished, otherwise needs a retry
		/// </summary>
		internal void Enqueue(BackgroundDispatcherServiceTask dispatcherServiceTask, int itemDelta, Func<bool, bool> action)
		{
			_UIWorker.Enqueue(Tuple.Create(dispatcherServiceTask, itemDelta, action));
			_DataAdded.Set();
		}
		private void Dequeue(bool retryAllowed)
		{
			_Dispatcher.VerifyAccess();

			Stopwatch sw = Stopwatch.StartNew();
			var startCount = 0;
			var updateCount = 0;
			// Only the entries present at the start count toward the limit, so entries re-queued
			// during this pass cannot keep it running; cancelled entries and completion markers do
			// not add to startCount.
			var queueCount = _UIWorker.Count;
			Tuple<BackgroundDispatcherServiceTask, int, Func<bool, bool>> next = null;
			while (startCount < queueCount && sw.ElapsedMilliseconds < _Latency && _UIWorker.TryDequeue(out next))
			{
				if (next.Item2 == _COMPLETEDCOUNT)
				{
					next.Item3(false);
				}
				else
				{
					// Entries of a cancelled task are dropped without running and without counting
					// items.
					if (!next.Item1.Token.IsCancellationRequested)
					{
						var oldCount = next.Item1.CurrentItems;
						var finished = next.Item3(retryAllowed);
						if (finished)
						{
							next.Item1.CurrentItems += next.Item2;
							updateCount += next.Item2;
						}
						else
						{
							// During the final drain retries are refused, so an action returning
							// false there throws.
							if (!retryAllowed)
							{
								throw new InvalidOperationException("BackgroundDispatcherService does not allow a task to return false if retryAllowed was false.");
							}
							_UIWorker.Enqueue(next);
							_DataAdded.Set();
						}

						if (next.Item1.CurrentItems - oldCount > 0)
						{
							// Example: 25 of 200 items gives 25 / 2.0 = 12 percent.
							var newPercent = (int)(next.Item1.CurrentItems / (next.Item1.TotalItems / 100.0));
							next.Item1.UpdateProgress(newPercent, _LastThroughput);
						}

						startCount++;
					}
				}
			}
			sw.Stop();
			// Example: 40 items in 200 ms gives 200 items per second; Math.Max avoids a zero
			// divisor when the pass takes under 1 ms.
			_LastThroughput = updateCount * 1000.0 / Math.Max(1, sw.ElapsedMilliseconds);

			if (_UIWorker.IsEmpty)
			{
				// The signal is reset only once the queue is empty, so the consumer keeps calling
				// Dequeue while entries remain.
				_DataAdded.Reset();
				if (!_UIWorker.IsEmpty)
				{
					_DataAdded.Set();
				}
			}
		}

		private void Consume()
		{
			var handles = new WaitHandle[] { _Quit, _DataAdded };
			// WaitAny returns the lowest signalled index, so _Quit at index 0 wins when both are
			// set; the loop continues only while data alone is signalled.
			while(WaitHandle.WaitAny(handles) == 1)
			{
				_Dispatcher.Invoke(new Action<bool>(Dequeue), DispatcherPriority.Background, new object[] { true });
			}
			// After quitting, the remaining entries are drained with retries disallowed.
			while (_UIWorker.Count > 0)
			{
				_Dispatcher.Invoke(new Action<bool>(Dequeue), DispatcherPriority.Background, new object[] { false });
			}
			if (_UIWorker.Count > 0)
				throw new InvalidOperationException("Einträge wurden nicht verarbeitet.");
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Quit();
			}
		}

		private void Quit()
		{
			// The continuation disposes the wait handles only after the consumer has finished with
			// them; a second call finds _ConsumerTask null and does nothing.
			lock (this)
			{
				if (_ConsumerTask != null)
				{
					_ConsumerTask.ContinueWith(t =>
						{
							if (_DataAdded != null)
							{
								_DataAdded.Dispose();
								_DataAdded = null;
							}
							if (_Quit != null)
							{
								_Quit.Dispose();
								_Quit = null;
							}
						});
					_Quit.Set();
					// Blocks the caller until the consumer has drained the queue through the
					// dispatcher.
					if (_Dispatcher.CheckAccess())
					{
						var frame = new DispatcherFrame();
						_ConsumerTask.ContinueWith(t => frame.Continue = false);
						Dispatcher.PushFrame(frame);
					}
					_ConsumerTask.Wait();
					_ConsumerTask = null;
					_Dispatcher = null;
				}
			}
		}

		#endregion
	}
}
