/*
 * Shortcuts on IServiceLocator for calling remote service channels and for running code on the UI
 * thread. The channel helpers resolve IChannelFactoryWrapper and pass it the delegate together
 * with the navigation context current at call time. The InvokeOnUi overloads get the dispatcher
 * from the locator and marshal a call onto its thread; the Action form is routed through the Func
 * form.
 */
using System;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Windows.Threading;

#nullable enable
namespace Microsoft.Practices.ServiceLocation
{
    /// <summary>
    /// ServiceLocator extension.
    /// </summary>
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Executes the channel action.
        /// </summary>
        /// <typeparam name="T">Type of channel.</typeparam>
        /// <param name="serviceLocator">service locator.</param>
        /// <param name="action">action to be performed.</param>
        public static void ExecuteChannelAction<T>(this IServiceLocator serviceLocator, Action<T> action) where T : class
        {
            // INavigationContextProvider is resolved on every call, so a context change between
            // calls is picked up.
            serviceLocator.GetInstance<IChannelFactoryWrapper>().ExecuteAction<T>(action, serviceLocator.GetInstance<INavigationContextProvider>().Context);
        }

        /// <summary>
        /// Executes the channel function.
        /// </summary>
        /// <typeparam name="T">Type of channel.</typeparam>
        /// <typeparam name="TResult">Type of result.</typeparam>
        /// <param name="serviceLocator">service locator.</param>
        /// <param name="func">action to be performed.</param>
        /// <returns>ExceptionResult of type TResult.</returns>
        public static TResult? ExecuteChannelFunc<T, TResult>(this IServiceLocator serviceLocator, Func<T, TResult> func) where T : class
        {
            // The result is whatever ExecuteFunc returns, and the signature allows it to be null.
            return serviceLocator.GetInstance<IChannelFactoryWrapper>().ExecuteFunc<T, TResult>(func, serviceLocator.GetInstance<INavigationContextProvider>().Context);
        }

        /// <summary>
        /// Invokes a function on the UI thread.
        /// </summary>
        /// <typeparam name="T">The type of the T.</typeparam>
        /// <param name="serviceLocator">The service locator.</param>
        /// <param name="f">The f.</param>
        /// <returns>Returns type of T.</returns>
        public static T InvokeOnUi<T>(this IServiceLocator serviceLocator, Func<T> f)
        {
            Dispatcher dispatcher = serviceLocator.GetDispatcher();

            // Off the UI thread, Dispatcher.Invoke blocks until f has run there and returns its
            // value; exceptions thrown by f propagate to this caller.
            if (!dispatcher.CheckAccess())
            {
                return dispatcher.Invoke(f);
            }

            // Already on the UI thread, f is called directly.
            return f();
        }

        /// <summary>
        /// Invokes a action on the UI thread.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        /// <param name="a">The a.</param>
        public static void InvokeOnUi(this IServiceLocator serviceLocator, Action a)
        {
            // The Func<object>? type argument only gives the lambda a return type; the null it
            // returns is discarded.
            serviceLocator.InvokeOnUi<Func<object>?>(() =>
            {
                a();
                return null;
            });
        }
    }
}
