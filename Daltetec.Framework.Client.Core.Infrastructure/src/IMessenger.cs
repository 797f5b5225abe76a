/*
 * Message bus keyed by message type. Register ties a recipient object to an Action<TMessage>, with
 * overloads adding a token object, a flag for derived message types, or both. Send takes a message
 * with an optional token. The TTarget overload needs both type arguments written out, since
 * TTarget cannot be inferred. The Unregister overloads range from a recipient alone to recipient,
 * token and action.
 */
using System;
using Microsoft.Practices.Composite;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IMessenger
    {
        void Register<TMessage>(
            object recipient, Action<TMessage> action);

        void Register<TMessage>(
            object recipient, object token, Action<TMessage> action);

        void Register<TMessage>(
            object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action);

        void Register<TMessage>(
            object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action);

        void Send<TMessage>(TMessage message);
        void Send<TMessage, TTarget>(TMessage message);

        void Send<TMessage>(TMessage message, object token);

        void Unregister(object recipient);

        void Unregister<TMessage>(object recipient);

        void Unregister<TMessage>(object recipient, object token);

        void Unregister<TMessage>(object recipient, Action<TMessage> action);

        void Unregister<TMessage>(object recipient, object token, Action<TMessage> action);
    }
}
