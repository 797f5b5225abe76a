/*
 * Extension methods on IServiceLocator that reach the Unity container registered inside it. The
 * three shorter RegisterInstance overloads fill in a null name or ContainerControlled and end in
 * the four-argument overload. That overload picks the target container and the lifetime manager.
 * IsRegistered queries the same container, and WriteLog passes straight to LoggingHelper. Because
 * they live in the Microsoft.Practices.ServiceLocation namespace, they are in scope wherever that
 * namespace is imported.
 */
using System.Diagnostics;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Shared.Core.SharedFunctions.ContainerExtensions;

namespace Microsoft.Practices.ServiceLocation
{
    public static class DaltetecPelriroClientModulesNavigationExtensionMethods
    {
        public static void RegisterInstance<T>(this IServiceLocator serviceLocator, T instance)
        {
            serviceLocator.RegisterInstance(null, instance, LifetimePolicy.ContainerControlled);
        }

        public static void RegisterInstance<T>(this IServiceLocator serviceLocator, T instance, LifetimePolicy lifetimePolicy)
        {
            serviceLocator.RegisterInstance(null, instance, lifetimePolicy);
        }

        public static void RegisterInstance<T>(this IServiceLocator serviceLocator, string name, T instance)
        {
            serviceLocator.RegisterInstance(name, instance, LifetimePolicy.ContainerControlled);
        }

        /// <summary>
        /// Registriert die Instanz im Unity-Container hinter dem ServiceLocator, bei Global in dessen Wurzel.
        /// </summary>
        public static void RegisterInstance<T>(this IServiceLocator serviceLocator, string name, T instance, LifetimePolicy lifetimePolicy)
        {
            IUnityContainer container = serviceLocator.GetInstance<IUnityContainer>();
            // Global follows the Parent links up to the root container, so child containers below
            // it can resolve the instance as well.
            if (lifetimePolicy == LifetimePolicy.Global)
            {
                while (container.Parent != null)
                {
                    container = container.Parent;
                }
            }

            // Only External gets an ExternallyControlledLifetimeManager. Every other value, Global
            // included, gets a ContainerControlledLifetimeManager.
            LifetimeManager lifetimeManager = lifetimePolicy == LifetimePolicy.External
                ? (LifetimeManager)new ExternallyControlledLifetimeManager()
                : new ContainerControlledLifetimeManager();
            container.RegisterInstance(typeof(T), name, instance, lifetimeManager);
        }

        /// <summary>
        /// True, wenn im Unity-Container hinter dem ServiceLocator der Typ unter dem Namen registriert ist.
        /// </summary>
        public static bool IsRegistered<T>(this IServiceLocator serviceLocator, string name)
        {
            return serviceLocator.GetInstance<IUnityContainer>().IsRegistered<T>(name);
        }

        /// <summary>
        /// The locator is not used. It only makes the logging call available as an extension.
        /// </summary>
        public static void WriteLog(this IServiceLocator serviceLocator, TraceEventType eventType, string format, params object[] args)
        {
            LoggingHelper.Write(eventType, format, args);
        }
    }
}
