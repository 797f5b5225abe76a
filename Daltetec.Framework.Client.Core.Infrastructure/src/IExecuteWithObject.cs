/*
 * Callback bound to a Target, run with an object parameter, plus MarkForDeletion.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IExecuteWithObject
    {
        object Target { get; }

        void ExecuteWithObject(Object parameter);
        void MarkForDeletion();
    }
}
