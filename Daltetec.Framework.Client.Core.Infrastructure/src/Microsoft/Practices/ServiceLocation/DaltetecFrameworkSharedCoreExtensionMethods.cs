/*
 * Service locator shortcuts of the shared core: the UI dispatcher registered by the application,
 * whether a type is registered, and the check that a call runs on the UI thread.
 */
using System;
using System.Windows.Threading;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.ServiceLocation
{
    public static class DaltetecFrameworkSharedCoreExtensionMethods
    {
        /// <summary>
        /// Der Dispatcher des UI-Threads, den die Anwendung im Container registriert hat.
        /// </summary>
        public static Dispatcher GetDispatcher(this IServiceLocator serviceLocator)
        {
            return serviceLocator.GetInstance<Dispatcher>();
        }

        /// <summary>
        /// Ob der Typ T im Container registriert ist. Hinter dem Locator steht in der Anwendung ein Unity-Container,
        /// der gefragt wird; sonst zählt, ob der Locator T liefern kann.
        /// </summary>
        public static bool IsRegistered<T>(this IServiceLocator serviceLocator)
        {
            IUnityContainer container = TryGetInstance<IUnityContainer>(serviceLocator);
            if (container != null)
            {
                return container.IsRegistered<T>();
            }

            return TryGetInstance<T>(serviceLocator) != null;
        }

        private static T TryGetInstance<T>(IServiceLocator serviceLocator)
        {
            try
            {
                return serviceLocator.GetInstance<T>();
            }
            catch (ActivationException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Wirft InvalidOperationException, wenn der Aufruf nicht vom UI-Thread kommt.
        /// </summary>
        public static void VerifyAccess(this IServiceLocator serviceLocator)
        {
            serviceLocator.GetDispatcher().VerifyAccess();
        }
    }
}
