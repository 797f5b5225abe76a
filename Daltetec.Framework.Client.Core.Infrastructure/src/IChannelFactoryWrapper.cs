/*
 * Creates WCF client channels for a server address, exposing the credential type, user name,
 * SecureString password and certificate validator used. ExecuteAction and ExecuteFunc run a single
 * call on a TChannel without handing the channel to the caller.
 */
using System;
using System.Security;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IChannelFactoryWrapper
    {
        System.ServiceModel.MessageCredentialType MessageCredentialType { get; }

        string UserName { get; }

        SecureString Password { get; }

        Uri ServerAdress { get; }

        ICertificateValidator CertificateValidator { get; }


        /// <summary>
        /// Returns a disposable wrapper that the caller disposes. isTransaction defaults to false,
        /// and the duplex variant below adds an InstanceContext for server callbacks.
        /// </summary>
        IChannelWrapper<TChannel> CreateChannel<TChannel>(INavigationContext navigationContext, bool isTransaction = false) where TChannel : class;

        IChannelWrapper<TChannel> CreateDuplexChannel<TChannel>(System.ServiceModel.InstanceContext callbackInstance, INavigationContext navigationContext) where TChannel : class;

        void ExecuteAction<TChannel>(Action<TChannel> action, INavigationContext navigationContext) where TChannel : class;
        
        TResult ExecuteFunc<TChannel, TResult>(Func<TChannel, TResult> func, INavigationContext navigationContext) where TChannel : class;
    }
}
