/*
 * Names the resources in DialogResources.resx: the views and view models read them by key through
 * ILocalizedResourceProvider with the full name of this class as base name.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class DialogResources
    {
        internal DialogResources()
        {
        }
    }
}
