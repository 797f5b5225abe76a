/*
 * Wraps a WCF ClientBase client for one service contract. Both public constructors build a private
 * ChannelClient, from either a named endpoint configuration or a binding. Each gets an address
 * that carries a DNS identity if one is given. ExecuteAction and ExecuteFunc call the client's
 * channel proxy directly. The ICommunicationObject members forward to the client, and Dispose
 * closes it, falling back to Abort when it is faulted or when closing fails.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Ein WCF-Client für den Dienstvertrag TChannel, an die Adresse des Anwendungsservers gebunden.
    /// </summary>
    public class ChannelWrapper<TChannel> : IChannelWrapper<TChannel> where TChannel : class
    {
        private readonly ChannelClient _Client;

        public ChannelWrapper(ChannelFactoryWrapperBase owner, INavigationContext navigationContext, bool isModuleChannel, string endpointConfigurationName, Uri address, string dnsIdentity, bool isTransaction)
            : this(new ChannelClient(endpointConfigurationName, CreateAddress(address, dnsIdentity)))
        {
        }

        public ChannelWrapper(ChannelFactoryWrapperBase owner, INavigationContext navigationContext, bool isModuleChannel, Binding binding, Uri address, string dnsIdentity, bool isTransaction)
            : this(new ChannelClient(binding, CreateAddress(address, dnsIdentity)))
        {
        }

        private ChannelWrapper(ChannelClient client)
        {
            _Client = client;
        }

        public ClientBase<TChannel> Client
        {
            get { return _Client; }
        }

        /// <summary>
        /// The same client seen as ICommunicationObject, so that the forwarding members below reach
        /// its explicit interface members.
        /// </summary>
        private ICommunicationObject CommunicationObject
        {
            get { return _Client; }
        }

        public void ExecuteAction(Action<TChannel> action)
        {
            // Proxy returns ClientBase.Channel, which the client creates once and reuses, so every
            // call on this wrapper goes through one shared proxy.
            action(_Client.Proxy);
        }

        public TResult ExecuteFunc<TResult>(Func<TChannel, TResult> func)
        {
            return func(_Client.Proxy);
        }

        private static EndpointAddress CreateAddress(Uri address, string dnsIdentity)
        {
            // With a null or empty identity the address is plain; otherwise the endpoint expects
            // the server to present the given DNS identity.
            return dnsIdentity.IsNullOrEmpty()
                ? new EndpointAddress(address)
                : new EndpointAddress(address, EndpointIdentity.CreateDnsIdentity(dnsIdentity));
        }

        #region ICommunicationObject

        public CommunicationState State
        {
            get { return CommunicationObject.State; }
        }

        public event EventHandler Closed { add { CommunicationObject.Closed += value; } remove { CommunicationObject.Closed -= value; } }

        public event EventHandler Closing { add { CommunicationObject.Closing += value; } remove { CommunicationObject.Closing -= value; } }

        public event EventHandler Faulted { add { CommunicationObject.Faulted += value; } remove { CommunicationObject.Faulted -= value; } }

        public event EventHandler Opened { add { CommunicationObject.Opened += value; } remove { CommunicationObject.Opened -= value; } }

        public event EventHandler Opening { add { CommunicationObject.Opening += value; } remove { CommunicationObject.Opening -= value; } }

        public void Abort()
        {
            CommunicationObject.Abort();
        }

        public void Close()
        {
            CommunicationObject.Close();
        }

        public void Close(TimeSpan timeout)
        {
            CommunicationObject.Close(timeout);
        }

        public IAsyncResult BeginClose(AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginClose(callback, state);
        }

        public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginClose(timeout, callback, state);
        }

        public void EndClose(IAsyncResult result)
        {
            CommunicationObject.EndClose(result);
        }

        public void Open()
        {
            CommunicationObject.Open();
        }

        public void Open(TimeSpan timeout)
        {
            CommunicationObject.Open(timeout);
        }

        public IAsyncResult BeginOpen(AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginOpen(callback, state);
        }

        public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginOpen(timeout, callback, state);
        }

        public void EndOpen(IAsyncResult result)
        {
            CommunicationObject.EndOpen(result);
        }

        #endregion

        /// <summary>
        /// Schließt den Client; ein gestörter Kanal wird abgebrochen.
        /// </summary>
        public void Dispose()
        {
            // Close on a faulted channel throws, so a faulted client is aborted at once.
            if (State == CommunicationState.Faulted)
            {
                Abort();
                return;
            }

            try
            {
                // Close can throw CommunicationException or TimeoutException; in either case Abort
                // releases the client, so Dispose does not pass these on. Other exceptions still
                // propagate.
                Close();
            }
            catch (CommunicationException)
            {
                Abort();
            }
            catch (TimeoutException)
            {
                Abort();
            }
        }

        /// <summary>
        /// Needed because ClientBase is abstract and its Channel property is protected; Proxy makes
        /// the channel reachable for the wrapper.
        /// </summary>
        private sealed class ChannelClient : ClientBase<TChannel>
        {
            public ChannelClient(string endpointConfigurationName, EndpointAddress address)
                : base(endpointConfigurationName, address)
            {
            }

            public ChannelClient(Binding binding, EndpointAddress address)
                : base(binding, address)
            {
            }

            public TChannel Proxy
            {
                get { return Channel; }
            }
        }
    }
}
