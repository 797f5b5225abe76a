// Stand-in for the startup module's resource class Daltetec.Pelriro.Client.Modules.Startup.PelriroResources
// (the shared icons of the program). The parts read it by its name through the ILocalizedResourceProvider;
// each icon here is the name of the host's icon.
namespace Daltetec.Pelriro.Client.Modules.Startup
{
    public class PelriroResources
    {
        public static readonly System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("Daltetec.Pelriro.Client.Modules.Startup.PelriroResources", typeof(PelriroResources).Assembly);
    }
}
