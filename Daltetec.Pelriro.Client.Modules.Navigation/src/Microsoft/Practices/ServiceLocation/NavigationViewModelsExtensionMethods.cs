/*
 * Extension methods that turn navigation resource keys into localized text and show it in message
 * boxes. Every lookup goes through GetStringFromLocalResource, which fixes the resource name to
 * NavigationResourceStrings. The permission helpers build a comma-separated list of permission
 * names from a flags value. AddOrInsert places an item in a non-generic list at a given index.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Modules.Navigation;

namespace Microsoft.Practices.ServiceLocation
{
   public static class DaltetecFrameworkClientModulesNavigationViewModelsExtensionMethods
   {
      public static DialogResult ShowLocalizedMessageBox(
         this IViewManager viewManager,
         ILocalizedResourceProvider localizedResourceProvider,
         string dialogTitleResourceKey,
         string dialogTextResourceKey,
         DialogButtonsKind buttonKind,
         DialogImageKind imageKind,
         params object[] dialogTextParameters)
      {
         // Each format parameter is passed through XText, whose ToString escapes XML markup, so
         // "<" becomes "&lt;". With params and no arguments the array is empty, not null, so the
         // format branch still runs and leaves text without placeholders unchanged.
         string dialogText = dialogTextParameters != null
            ? string.Format(
               GetStringFromLocalResource(localizedResourceProvider, dialogTextResourceKey),
               dialogTextParameters.Select(p => new XText(p.ToString()).ToString()).ToArray())
            : GetStringFromLocalResource(localizedResourceProvider, dialogTextResourceKey);
         string dialogTitle = GetStringFromLocalResource(localizedResourceProvider, dialogTitleResourceKey);

         return viewManager.ShowMessageBox(
            dialogText,
            dialogTitle,
            buttonKind,
            imageKind);
      }

      public static string GetStringFromLocalResource(
         this ILocalizedResourceProvider localizedResourceProvider,
         string key)
      {
         return localizedResourceProvider.GetString(
            key,
            typeof(NavigationResourceStrings).FullName);
      }

      private static string GetFailedPermissionText(this ILocalizedResourceProvider localizedResourceProvider,
                                                  AccessControlPermissions requestedPermissions)
      {
         StringBuilder stringBuilder = new StringBuilder();
         SetPermissionMessage(localizedResourceProvider,
                              requestedPermissions,
                              AccessControlPermissions.Load,
                              stringBuilder);
         SetPermissionMessage(localizedResourceProvider,
                              requestedPermissions,
                              AccessControlPermissions.Update,
                              stringBuilder);
         SetPermissionMessage(localizedResourceProvider,
                              requestedPermissions,
                              AccessControlPermissions.Persist,
                              stringBuilder);
         SetPermissionMessage(localizedResourceProvider,
                              requestedPermissions,
                              AccessControlPermissions.Delete,
                              stringBuilder);
         // Every matched permission appends its text plus ", ", so the last two characters are
         // cut; for Load and Delete this leaves the two localized texts joined by one comma. With
         // no match the result is empty.
         if (stringBuilder.Length > 2)
         {
            return stringBuilder.ToString().Substring(0, stringBuilder.Length - 2);
         }
         return string.Empty;
      }

      private static void SetPermissionMessage(this ILocalizedResourceProvider localizedResourceProvider,
                                             AccessControlPermissions requestedPermissions,
                                             AccessControlPermissions permissionToCheck,
                                             StringBuilder stringBuilder)
      {
         // A permission counts only when all its bits are set in the requested value; its text
         // comes from the key Permission_ followed by the enum name, such as Permission_Load.
         if ((requestedPermissions & permissionToCheck) == permissionToCheck)
         {
            stringBuilder.Append(GetStringFromLocalResource(localizedResourceProvider, string.Format("Permission_{0}", permissionToCheck)));
            stringBuilder.Append(", ");
         }
      }
   }
}

namespace System.Collections.Generic
{
   internal static class DaltetecFrameworkClientModulesNavigationViewModelsExtensionMethods
   {
      /// <summary>
      /// An index past the end appends instead of throwing; an index equal to Count inserts at the
      /// end, and any other index goes to Insert unchanged.
      /// </summary>
      public static void AddOrInsert(this System.Collections.IList list, int index, object v)
      {
         if (index > list.Count)
         {
            list.Add(v);
            return;
         }
         list.Insert(index, v);
      }
   }
}
