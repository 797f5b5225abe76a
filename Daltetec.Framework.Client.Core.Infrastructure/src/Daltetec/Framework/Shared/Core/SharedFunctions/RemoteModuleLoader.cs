using System;
using System.Collections.Concurrent;
using Daltetec.Framework.Shared.Core.BasicServices;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Fragt den Basisdienst nach der Adresse eines Moduldienstes und merkt sie sich je Vertrag.
    /// </summary>
    public class RemoteModuleLoader
    {
        private readonly ChannelFactoryWrapperBase _Owner;
        private readonly ConcurrentDictionary<string, string> _ModuleUrls = new ConcurrentDictionary<string, string>();

        public RemoteModuleLoader(ChannelFactoryWrapperBase owner)
        {
            _Owner = owner;
        }

        /// <summary>
        /// Die relative Adresse des Dienstes mit dem Vertrag contractName.
        /// </summary>
        public string LoadModule(string contractName, INavigationContext navigationContext)
        {
            return _ModuleUrls.GetOrAdd(contractName, name => _Owner.ExecuteFunc<IFrameworkSvc, string>(svc => svc.LoadModule(name), navigationContext));
        }

        public void Reset()
        {
            _ModuleUrls.Clear();
        }
    }
}
