/*
 * Reads the POCOs of a screen from a service in chunks, in the background: prepare runs first,
 * then update for each chunk, then complete with how the streaming ended. The progress of the
 * items handed to the UI is announced through ProgressChanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// A derived class supplies GetTotalCount and ReadChunks for one service contract; StreamData
    /// opens the channel and drives both.
    /// </summary>
    public abstract class StreamManagerBase<TService, TPoco>
        where TService : class
    {
        protected StreamManagerBase(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
        }

        protected IServiceLocator ServiceLocator { get; private set; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Die Anzahl der POCOs, die ReadChunks liefern wird.
        /// </summary>
        protected abstract int GetTotalCount(TService service, CancellationToken token);

        /// <summary>
        /// Liest die POCOs abschnittweise vom Dienst.
        /// </summary>
        protected abstract IEnumerable<IEnumerable<TPoco>> ReadChunks(TService service, CancellationToken token);

        public Task StreamData(CancellationToken token, object userState,
            Action<object, CancellationToken> prepare,
            Action<object, BackgroundDispatcherServiceTask, IEnumerable<TPoco>> update,
            Action<object, StreamStatus> complete)
        {
            // The work runs on a thread-pool thread, so prepare, update and complete are all
            // called off the calling thread. Failures in prepare, in the channel or in update end
            // as StreamStatus.Error rather than faulting the returned task, which finishes after
            // complete returns.
            return Task.Run(() =>
            {
                // The status starts as Complete and is changed only by cancellation or by an
                // exception; the finally passes whichever holds last.
                StreamStatus status = StreamStatus.Complete;
                try
                {
                    // prepare runs inside the try and before the channel is opened, so an
                    // exception there skips the streaming and reports Error.
                    prepare(userState, token);
                    INavigationContext context = ServiceLocator.GetInstance<INavigationContextProvider>().Context;
                    using (IChannelWrapper<TService> channel = ServiceLocator.GetInstance<IChannelFactoryWrapper>().CreateChannel<TService>(context))
                    using (BackgroundDispatcherServiceTask task = ServiceLocator.GetInstance<BackgroundDispatcherService>().CreateTask(channel.ExecuteFunc(s => GetTotalCount(s, token)), token, userState))
                    {
                        // The task's progress is raised again with this manager as sender, for as
                        // long as the task lives inside the using block.
                        task.ProgressChanged += (s, e) => ProgressChanged.SafeInvoke(this, e);
                        foreach (IEnumerable<TPoco> chunk in channel.ExecuteFunc(s => ReadChunks(s, token)))
                        {
                            // The token is checked before each chunk is handed to update, so a
                            // chunk read after cancellation is dropped, while the chunk already in
                            // update is finished.
                            if (token.IsCancellationRequested)
                            {
                                break;
                            }

                            update(userState, task, chunk);
                        }
                    }

                    // This second check also catches a cancellation that arrives during the last
                    // update. If the token is cancelled while the final chunk is being updated,
                    // the loop ends normally and the status still becomes CancellationRequested.
                    if (token.IsCancellationRequested)
                    {
                        status = StreamStatus.CancellationRequested;
                    }
                }
                catch (Exception exception)
                {
                    // An exception overrides any cancellation; it is logged and not rethrown.
                    status = StreamStatus.Error;
                    LoggingHelper.Write(TraceEventType.Error, "Streaming von {0} fehlgeschlagen: {1}", typeof(TPoco).Name, exception);
                }
                finally
                {
                    // complete runs exactly once, in the finally, after success, cancellation or
                    // error alike.
                    complete(userState, status);
                }
            });
        }
    }
}
