/*
 * Base class for creating WCF channels to the application server. Subclasses build the concrete
 * ChannelWrapper in CreateFrameworkBasicsChannel, and CreateChannel passes the configured
 * DnsIdentity on to it. ServerAdress is read lazily from the client endpoint named
 * FrameworkBasicsEndpoint in the exe configuration. Setting it clears the module address cache of
 * the RemoteModuleLoader this class owns. ExecuteAction and ExecuteFunc create one channel per
 * call and dispose of it afterwards, and duplex channels are always refused.
 */
using System;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Daltetec.Framework.Client.Core.Infrastructure;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Erzeugt die WCF-Kanäle zum Anwendungsserver. Die Serveradresse ist die des Endpunkts
    /// "FrameworkBasicsEndpoint" in der .config, solange sie nicht gesetzt wird.
    /// </summary>
    public abstract class ChannelFactoryWrapperBase : IChannelFactoryWrapper
    {
        /// <summary>
        /// Created with this instance as its owner, so it can query the base service through
        /// ExecuteFunc; the addresses it caches depend on ServerAdress.
        /// </summary>
        protected readonly RemoteModuleLoader _RemoteModuleLoader;
        private Uri _ServerAdress;

        protected ChannelFactoryWrapperBase(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
            _RemoteModuleLoader = new RemoteModuleLoader(this);
            // Starts with no message credential type until a caller sets one.
            MessageCredentialType = MessageCredentialType.None;
        }

        protected IServiceLocator ServiceLocator { get; private set; }

        public MessageCredentialType MessageCredentialType { get; set; }

        public string UserName { get; set; }

        public SecureString Password { get; set; }

        public ICertificateValidator CertificateValidator { get; set; }

        /// <summary>
        /// Die DNS-Identität der Endpunkte (leer: keine).
        /// </summary>
        public string DnsIdentity { get; set; }

        public Uri ServerAdress
        {
            get
            {
                // The configuration is read only while no address is set. It is read again on each
                // get until an address is found. If several endpoints share the name, the last one
                // wins; if there is none, the result stays null.
                if (_ServerAdress == null)
                {
                    ServiceModelSectionGroup serviceModel = ConfigurationHelper.GetServiceModel(ConfigurationHelper.GetConfiguration());
                    foreach (ChannelEndpointElement endpointElement in serviceModel.Client.Endpoints)
                    {
                        if (endpointElement.Name == "FrameworkBasicsEndpoint")
                        {
                            _ServerAdress = endpointElement.Address;
                        }
                    }
                }

                return _ServerAdress;
            }
            set
            {
                _ServerAdress = value;
                // The cached module addresses were fetched from the previous server, so they are
                // dropped.
                _RemoteModuleLoader.Reset();
            }
        }

        protected abstract ChannelWrapper<T> CreateFrameworkBasicsChannel<T>(INavigationContext navigationContext, string dnsIdentity, bool isTransaction) where T : class;

        public IChannelWrapper<TChannel> CreateChannel<TChannel>(INavigationContext navigationContext, bool isTransaction = false) where TChannel : class
        {
            return CreateFrameworkBasicsChannel<TChannel>(navigationContext, DnsIdentity, isTransaction);
        }

        public IChannelWrapper<TChannel> CreateDuplexChannel<TChannel>(InstanceContext callbackInstance, INavigationContext navigationContext) where TChannel : class
        {
            // Always throws, for every contract.
            throw new NotSupportedException("Duplex-Kanäle bietet der Anwendungsserver nicht an.");
        }

        public void ExecuteAction<TChannel>(Action<TChannel> action, INavigationContext navigationContext) where TChannel : class
        {
            // The using block disposes of the channel even when the action throws, which closes
            // it, or aborts it when it is faulted.
            using (IChannelWrapper<TChannel> channel = CreateChannel<TChannel>(navigationContext))
            {
                channel.ExecuteAction(action);
            }
        }

        public TResult ExecuteFunc<TChannel, TResult>(Func<TChannel, TResult> func, INavigationContext navigationContext) where TChannel : class
        {
            using (IChannelWrapper<TChannel> channel = CreateChannel<TChannel>(navigationContext))
            {
                return channel.ExecuteFunc(func);
            }
        }
    }
}
