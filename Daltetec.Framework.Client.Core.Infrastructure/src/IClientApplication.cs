/*
 * Application identity Guid plus log-on and log-off calls.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IClientApplication
    {
        Guid AppGuid { get; }
        void Logoff();
        void LogOn(bool forceShow);
    }
}
