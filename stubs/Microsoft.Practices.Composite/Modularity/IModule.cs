// Stand-in for Prism 2: Microsoft.Practices.Composite.Modularity.IModule, the entry of a module that the
// host initializes.
namespace Microsoft.Practices.Composite.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
