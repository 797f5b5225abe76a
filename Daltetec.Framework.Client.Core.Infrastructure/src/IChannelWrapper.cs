/*
 * Wraps a WCF ClientBase for TChannel. As an ICommunicationObject and IDisposable, it is opened,
 * closed and disposed like a channel, and calls run through ExecuteAction or ExecuteFunc.
 */
using System;
using System.ServiceModel;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IChannelWrapper<TChannel> : ICommunicationObject, IDisposable where TChannel : class
    {
        ClientBase<TChannel> Client { get; }

        void ExecuteAction(System.Action<TChannel> action);

        TResult ExecuteFunc<TResult>(System.Func<TChannel, TResult> func);
    }
}
