/*
 * Declares a way to attach an execute action to a command chosen by name.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISetCommandAction
    {
        void SetCommandAction(string commandName, Action<object> execute);
    }
}
