// Stand-in for Prism 2: Microsoft.Practices.Composite.Modularity.ModuleNotFoundException, thrown when a module
// name is not in the catalog.
using System;

namespace Microsoft.Practices.Composite.Modularity
{
    public class ModuleNotFoundException : Exception
    {
        public ModuleNotFoundException(string moduleName, string message)
            : base(message)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }
}
