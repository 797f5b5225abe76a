/*
 * Gives access to the resources in ManualDefinedResources.resx; the views and view models read them by key through
 * ILocalizedResourceProvider with the base name of this class.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class ManualDefinedResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal ManualDefinedResources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Daltetec.Framework.Client.Core.Infrastructure.ManualDefinedResources", typeof(ManualDefinedResources).Assembly);
                }

                return resourceMan;
            }
        }
    }
}
