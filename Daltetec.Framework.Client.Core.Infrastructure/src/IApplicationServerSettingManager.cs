/*
 * Loads and saves application server entries and picks or stores the last-connected one.
 * GetLastConnectedApplicationServer takes its candidates as a parameter, so the caller supplies a
 * list, such as one returned by GetAll.
 */
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IApplicationServerSettingManager
    {
        IEnumerable<IApplicationServerInfo> GetAll();

        void Save(IEnumerable<IApplicationServerInfo> appServerInfos);

        IApplicationServerInfo GetLastConnectedApplicationServer(IEnumerable<IApplicationServerInfo> lastServers);

        void SaveLastConnectedApplicationServer(IApplicationServerInfo lastServer);
    }
}
