// Stand-in for the shell's Prism module manager: a module of the catalog is initialized once when it is first
// loaded; a name not in the catalog raises ModuleNotFoundException.
using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Modularity;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class ModuleManager : IModuleManager
    {
        private readonly Dictionary<string, Func<IModule>> _Catalog = new Dictionary<string, Func<IModule>>();
        private readonly HashSet<string> _Loaded = new HashSet<string>();

        public void AddModule(string moduleName, Func<IModule> createModule)
        {
            _Catalog[moduleName] = createModule;
        }

        public void LoadModule(string moduleName)
        {
            Func<IModule> createModule;
            if (!_Catalog.TryGetValue(moduleName, out createModule))
            {
                throw new ModuleNotFoundException(moduleName, "Das Modul " + moduleName + " ist nicht im Katalog.");
            }

            if (_Loaded.Add(moduleName))
            {
                createModule().Initialize();
            }
        }
    }
}
