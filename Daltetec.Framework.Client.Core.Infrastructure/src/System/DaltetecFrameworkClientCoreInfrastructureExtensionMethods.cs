/*
 * Extension methods that run a delegate or event handler synchronously on a given WPF Dispatcher,
 * and do nothing when the handler is null. Each overload passes the delegate and its arguments to
 * Dispatcher.Invoke. That call blocks the caller until every handler in the invocation list has
 * run on the dispatcher thread, so exceptions thrown by handlers reach the caller.
 */
using System.Runtime.CompilerServices;
using System.Windows.Threading;
#nullable enable
namespace System
{
    /// <summary>
    /// The class that contains the extension methods for the EventHandler class.
    /// </summary>
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Invokes the event handler delegate.
        /// </summary>
        /// <param name="eventHandler"></param>
        /// <param name="dispatcher"></param>
        /// <param name="args"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeInvoke(this Delegate? eventHandler, Dispatcher dispatcher, params object?[] args)
        {
            // An event with no subscribers is null, so this check turns raising it into a no-op.
            if (eventHandler is not null)
            {
                // The args are passed by position and must match the delegate's parameter list in
                // count and type, e.g. (sender, eventArgs) for an EventHandler.
                dispatcher.Invoke(eventHandler, args);
            }
        }

        /// <summary>
        /// Invokes the event handler delegate.
        /// </summary>
        /// <param name="eventHandler"></param>
        /// <param name="dispatcher"></param>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeInvoke(this EventHandler? eventHandler, Dispatcher dispatcher, object? sender, EventArgs? eventArgs)
        {
            if (eventHandler is not null)
            {
                // All subscribers run in subscription order on the dispatcher thread before this
                // call returns.
                dispatcher.Invoke(eventHandler, sender, eventArgs);
            }
        }

        /// <summary>
        /// Invokes the event handler delegate.
        /// </summary>
        /// <typeparam name="TEventArgs"></typeparam>
        /// <param name="eventHandler"></param>
        /// <param name="dispatcher"></param>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeInvoke<TEventArgs>(this EventHandler<TEventArgs>? eventHandler, Dispatcher dispatcher, object? sender, TEventArgs? eventArgs) where TEventArgs : EventArgs
        {
            if (eventHandler is not null)
            {
                // Same path as the untyped overload, with eventArgs typed as TEventArgs; it may be
                // null.
                dispatcher.Invoke(eventHandler, sender, eventArgs);
            }
        }
    }
}
