// Stand-in for Prism 2: Microsoft.Practices.Composite.Modularity.IModuleManager, which loads a module of the
// catalog by name and initializes it once.
namespace Microsoft.Practices.Composite.Modularity
{
    public interface IModuleManager
    {
        void LoadModule(string moduleName);
    }
}
