/*
 * Runs appended actions one at a time, in append order, on thread-pool threads, by chaining each
 * one as a continuation of the one before. Every action gets its own CancellationTokenSource. The
 * source is held in _Pending until the action starts and in _Running while it runs, so the append
 * variants can cancel waiting actions, the running one, or both. The task returned for an action
 * completes, cancels or faults with that action. Exceptions go to Error when it has subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Daltetec.Framework.Shared.Core
{
    /// <summary>
    /// Führt die angehängten Aufträge nacheinander auf einem Thread-Pool-Thread aus. Jeder Auftrag bekommt
    /// ein eigenes CancellationToken; ein abgebrochener, noch nicht gestarteter Auftrag läuft nicht mehr.
    /// </summary>
    public class TaskQueue : ITaskQueue
    {
        /// <summary>
        /// Ein Auftrag, der nichts tut (zum Abbrechen ohne neue Arbeit).
        /// </summary>
        public static readonly Action<CancellationToken> EmptyAction = token => { };

        /// <summary>
        /// Guards _Pending, _Running and _IsDisposed. The chaining of _Last also happens under it,
        /// so concurrent appends keep one order.
        /// </summary>
        private readonly object _SyncRoot = new object();
        private readonly List<CancellationTokenSource> _Pending = new List<CancellationTokenSource>();
        private CancellationTokenSource _Running;
        private Task _Last = Task.FromResult(0);
        private bool _IsDisposed;

        public event EventHandler<ErrorEventArgs> Error;

        public Task AppendAsync(Action<CancellationToken> action)
        {
            return Append(action, false, false);
        }

        public Task CancelAppendAsync(Action<CancellationToken> action)
        {
            return Append(action, true, true);
        }

        public Task OptionalCancelAppendAsync(Action<CancellationToken> action)
        {
            return Append(action, true, false);
        }

        /// <summary>
        /// Cancels every waiting action and the running one. The returned task ends once the
        /// running action has returned, because the skipped actions finish at once.
        /// </summary>
        public Task CancelAsync()
        {
            return CancelAppendAsync(EmptyAction);
        }

        private Task Append(Action<CancellationToken> action, bool cancelPending, bool cancelRunning)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            lock (_SyncRoot)
            {
                if (_IsDisposed)
                {
                    throw new ObjectDisposedException("TaskQueue");
                }

                if (cancelPending)
                {
                    // Cancelling only marks the sources. Their actions still reach Run in turn and
                    // end as canceled without being called.
                    _Pending.ForEach(cts => cts.Cancel());
                }

                if (cancelRunning && _Running != null)
                {
                    _Running.Cancel();
                }

                // Example: with A running and B waiting, CancelAppendAsync(C) cancels B's source
                // and A's token. B's task ends canceled without running, and C starts after A
                // returns.
                var source = new CancellationTokenSource();
                _Pending.Add(source);
                var completion = new TaskCompletionSource<object>();
                // The continuation runs whatever way the previous task ended. Because it uses the
                // default scheduler, actions never run on the caller's synchronization context.
                _Last = _Last.ContinueWith(_ => Run(action, source, completion), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
                return completion.Task;
            }
        }

        private void Run(Action<CancellationToken> action, CancellationTokenSource source, TaskCompletionSource<object> completion)
        {
            lock (_SyncRoot)
            {
                // Once removed from _Pending, this action can only be reached by cancelRunning,
                // not by cancelPending.
                _Pending.Remove(source);
                _Running = source;
            }

            try
            {
                if (source.IsCancellationRequested)
                {
                    completion.SetCanceled();
                    return;
                }

                action(source.Token);
                completion.SetResult(null);
            }
            catch (OperationCanceledException)
            {
                // Any OperationCanceledException counts as cancellation here, not only one raised
                // from this action's token.
                completion.SetCanceled();
            }
            catch (Exception exception)
            {
                EventHandler<ErrorEventArgs> handler = Error;
                if (handler == null)
                {
                    completion.SetException(exception);
                    return;
                }

                // Wer Error abonniert, behandelt die Ausnahme; die Aufgabe endet dann normal, außer der
                // Handler wirft selbst.
                try
                {
                    handler(this, new ErrorEventArgs(exception));
                    completion.SetResult(null);
                }
                catch (Exception handlerException)
                {
                    completion.SetException(handlerException);
                }
            }
            finally
            {
                lock (_SyncRoot)
                {
                    // _Running is cleared under the lock before the source is disposed, so Append
                    // can never cancel a disposed source through _Running.
                    _Running = null;
                }

                source.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path acts, and repeated calls return early. After this, Append throws
        /// ObjectDisposedException. Actions already queued still end as canceled. The running
        /// action stops only if it observes its token.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            lock (_SyncRoot)
            {
                if (_IsDisposed)
                {
                    return;
                }

                _IsDisposed = true;
                _Pending.ForEach(cts => cts.Cancel());
                if (_Running != null)
                {
                    _Running.Cancel();
                }
            }
        }
    }
}
