/*
 * Resolves a display title for a navigation item, preferring its own display name and falling back
 * to a localized string.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Text;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
   using Microsoft.Practices.ServiceLocation;

   internal static class DaltetecFrameworkSharedCoreBusinessEntitiesNavigationExtensionMethods
   {
      internal static string GetTitle(this INavigationItem navigationItemPoco, IServiceLocator serviceLocator)
      {
         if (!string.IsNullOrEmpty(navigationItemPoco.DisplayName))
         {
            return navigationItemPoco.DisplayName;
         }

         // The fallback looks up the item's title resource key in the resource it names, using the
         // provider from the given service locator.
         ILocalizedResourceProvider localizedResourceProvider = 
            serviceLocator.GetInstance<ILocalizedResourceProvider>();
         return localizedResourceProvider.GetString(
            navigationItemPoco.ResxKeyTitle,
            navigationItemPoco.ResxNameTitle);
      }
   }
}
