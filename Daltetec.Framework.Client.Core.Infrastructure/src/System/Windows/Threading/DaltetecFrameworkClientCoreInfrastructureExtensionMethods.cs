/*
 * Dispatcher helpers for running work on the UI thread. TryPushFrame queues an action and pumps a
 * nested frame until the action completes. It runs the action directly instead when the dispatcher
 * has processing disabled, or when the current thread holds the write lock of the Unity
 * container's ReaderWriterLockExtension. SafeAsyncInvoke runs a handler in place on the dispatcher
 * thread and queues it from any other thread.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.Unity;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

#nullable enable
namespace System.Windows.Threading
{
    /// <summary>
    /// The class that contains the extension methods for the Dispatcher class.
    /// </summary>
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Cached accessor to the dispatcher's private processing-disabled counter, built on first
        /// use.
        /// </summary>
        private static Func<Dispatcher, int>? _DisableProcessingCountFunc;

        /// <summary>
        /// Cached accessor to the extension's private ReaderWriterLockSlim field, built on first
        /// use.
        /// </summary>
        private static Func<ReaderWriterLockExtension, ReaderWriterLockSlim>? _ReaderWriterLockFunc;

        /// <summary>
        /// Attempts to push a frame if the task scheduler and DispatcherSynchronizationContext have no locks acquired.
        /// This is not the best way to determine if a deadlock would occur but it is the best way available.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="action">A method to invoke.</param>
        /// <param name="priority">The priority method for calling a method to invoke.</param>
        public static void TryPushFrame(this Dispatcher dispatcher, Action action, DispatcherPriority priority = DispatcherPriority.Loaded)
        {
            _DisableProcessingCountFunc ??= CoreHelper.GetFieldAccessor<Dispatcher, int>("_disableProcessingCount");
            // A nonzero count means DisableProcessing is in effect, and Dispatcher.PushFrame
            // throws InvalidOperationException in that state.
            int lockCount = _DisableProcessingCountFunc.Invoke(dispatcher);

            IServiceLocator _serviceLocator = ServiceLocatorFactory.CurrentServiceLocator;

            // Configure returns the ReaderWriterLockExtension instance that has been added to the
            // container.
            ReaderWriterLockExtension readerWriterLockExtension = _serviceLocator.GetInstance<IUnityContainer>().Configure<ReaderWriterLockExtension>();
            _ReaderWriterLockFunc ??= CoreHelper.GetFieldAccessor<ReaderWriterLockExtension, ReaderWriterLockSlim>("readerWriterLock");

            ReaderWriterLockSlim? readerWriterLock = _ReaderWriterLockFunc.Invoke(readerWriterLockExtension);
            // IsWriteLockHeld reports only on the calling thread, so a write lock taken by another
            // thread does not count.
            if (readerWriterLock.IsWriteLockHeld)
            {
                lockCount++;
            }

            // Example: a processing count of 0 with no write lock held gives lockCount 0 and the
            // queued path; a count of 1 or a held write lock runs the action inline.
            if (lockCount == 0)
            {
                // Invoke action asynchronously on the Dispatcher at the given priority.
                DispatcherOperation dispatchOperation = dispatcher.BeginInvoke(action, priority);

                // Create nested dispatcher frame and completing it when the actions finishes execution.
                DispatcherFrame nestedFrame = new DispatcherFrame();
                EventHandler? completed = null;
                completed = delegate (object? _, EventArgs _)
                {
                    // The handler removes itself, so it runs once and leaves no subscription
                    // behind.
                    dispatchOperation.Completed -= completed!;
                    nestedFrame.Continue = false;
                };
                dispatchOperation.Completed += completed;

                // This will block the application until nested dispatch frame will complete.
                Dispatcher.PushFrame(nestedFrame);
                // The operation has normally completed when the frame exits, so Wait just returns
                // its status.
                dispatchOperation.Wait();
            }
            else
            {
                // The Dispatcher thread has acquired one or more locks. Skip pushing a frame to avoid a deadlock.
                action();
            }
        }

        /// <summary>
        /// Invokes the event handler safely and aysnchronously.
        /// </summary>
        /// <param name="eventHandler"></param>
        /// <param name="dispatcher"></param>
        /// <param name="priority"></param>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeAsyncInvoke(this Delegate? eventHandler, Dispatcher dispatcher, DispatcherPriority priority, params object?[] args)
        {
            if (eventHandler is not null)
            {
                // On the dispatcher thread the handler runs immediately and priority is ignored;
                // DynamicInvoke wraps handler exceptions in TargetInvocationException.
                if (dispatcher.CheckAccess())
                {
                    eventHandler.DynamicInvoke(args);
                }
                else
                {
                    // From any other thread the call is queued at the given priority and returns
                    // at once; exceptions from the handler surface on the dispatcher thread, not
                    // here.
                    dispatcher.BeginInvoke(eventHandler, priority, args);
                }
            }
        }
    }
}
