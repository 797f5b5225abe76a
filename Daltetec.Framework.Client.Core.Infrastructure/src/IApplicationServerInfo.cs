/*
 * Read-write settings for one application server: address, labels, last connection time, version,
 * default flag, user name and Windows-authentication flag.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IApplicationServerInfo
    {
        Uri Address { get; set; }

        string DisplayName { get; set; }

        string Information { get; set; }

        DateTime LastConnected { get; set; }

        string Version { get; set; }

        bool UseAsDefault { get; set; }

        string UserName { get; set; }

        bool UseWinAuth { get; set; }
    }
}
