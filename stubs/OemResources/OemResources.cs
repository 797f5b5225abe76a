// Stand-in for the host's OEM resource class Daltetec.Framework.Client.Modules.OemResources.Views.OemResources
// (the product name and the product-information folder under the common application data folder).
// The parts read it by its name through the ILocalizedResourceProvider.
namespace Daltetec.Framework.Client.Modules.OemResources.Views
{
    public class OemResources
    {
        public static readonly System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("Daltetec.Framework.Client.Modules.OemResources.Views.OemResources", typeof(OemResources).Assembly);
    }
}
