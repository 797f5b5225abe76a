/*
 * Reads the system.serviceModel settings from the executable's configuration file and rebuilds
 * parts of them in code. ResolveBinding creates the binding type of an endpoint element and
 * applies its named binding configuration. ApplyBehavior adds the endpoint behaviors of its named
 * behavior configuration. Callers get the section group through
 * GetServiceModel(GetConfiguration()) and pass it on.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Liest die WCF-Einstellungen (system.serviceModel) aus der .config der Anwendung.
    /// </summary>
    public static class ConfigurationHelper
    {
        public static Configuration GetConfiguration()
        {
            // ConfigurationUserLevel.None opens the application's own configuration file, not a
            // per-user one.
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }

        public static ServiceModelSectionGroup GetServiceModel(Configuration configuration)
        {
            return ServiceModelSectionGroup.GetSectionGroup(configuration);
        }

        /// <summary>
        /// Erzeugt die Bindung des Endpunkts mit ihrer benannten Konfiguration.
        /// </summary>
        public static Binding ResolveBinding(ServiceModelSectionGroup serviceModel, ChannelEndpointElement endpointElement)
        {
            BindingCollectionElement bindingCollection = serviceModel.Bindings[endpointElement.Binding];
            // The binding collection supplies the binding type; Activator needs its parameterless
            // constructor.
            Binding binding = (Binding)Activator.CreateInstance(bindingCollection.BindingType);
            if (!endpointElement.BindingConfiguration.IsNullOrEmpty())
            {
                // A named configuration that cannot be found is reported as a configuration error
                // instead of being ignored.
                IBindingConfigurationElement configuration = bindingCollection.ConfiguredBindings.FirstOrDefault(b => b.Name == endpointElement.BindingConfiguration);
                if (configuration == null)
                {
                    throw new ConfigurationErrorsException("Bindungskonfiguration {0} fehlt.".FormatWith(endpointElement.BindingConfiguration));
                }

                configuration.ApplyConfiguration(binding);
            }

            return binding;
        }

        /// <summary>
        /// Fügt dem Endpunkt die Verhalten seiner behaviorConfiguration hinzu.
        /// </summary>
        public static void ApplyBehavior(ServiceModelSectionGroup serviceModel, ServiceEndpoint endpoint, ChannelEndpointElement endpointElement)
        {
            if (endpointElement.BehaviorConfiguration.IsNullOrEmpty())
            {
                return;
            }

            EndpointBehaviorElement behaviors = serviceModel.Behaviors.EndpointBehaviors[endpointElement.BehaviorConfiguration];
            // CreateBehavior is not public on BehaviorExtensionElement, so it is reached through
            // reflection.
            MethodInfo createBehavior = typeof(BehaviorExtensionElement).GetMethod("CreateBehavior", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (BehaviorExtensionElement element in behaviors)
            {
                var behavior = (IEndpointBehavior)createBehavior.Invoke(element, null);
                // The behaviors collection is keyed by type, and Add would throw for a second
                // behavior of the same type. Removing first lets the configured behavior replace
                // an existing one.
                endpoint.Behaviors.Remove(behavior.GetType());
                endpoint.Behaviors.Add(behavior);
            }
        }
    }
}
