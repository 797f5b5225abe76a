/*
 * Static helpers for client code: showing a message box through the IViewManager resolved from the
 * service locator, reading a localized string whose resource base is a type's full name, and
 * activating a view in a region to get back its view model.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System;
using System.Linq.Expressions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
   public static class SharedFunctions
   {
      private static string GetSecurableCategoryName(Daltetec.Framework.Shared.Core.BusinessEntities.Navigation.ICompany currentCompany)
      {
         switch (currentCompany.CompanyType)
         {
            case CompanyType.Company:
               return "Firma";
            case CompanyType.InsuranceFile:
               return "SonstigeAkte";
            case CompanyType.Lawfirm:
               return "Kanzlei";
            default:
               return string.Empty;
         }
      }
            
      public static DialogResult ShowMessageBox(IServiceLocator serviceLocator, string title, string message, DialogButtonsKind dialogButtons, DialogImageKind image)
      {
         serviceLocator.VerifyAccess();
         return serviceLocator.GetInstance<IViewManager>().ShowMessageBox(message, title, dialogButtons, image);
      }

      public static string GetResourceString<T>(this ILocalizedResourceProvider localizedResourceProvider, string resString)
      {
         // For example, T = SharedFunctions looks the string up under the base
         // Daltetec.Framework.Client.Core.Infrastructure.SharedFunctions.
         return localizedResourceProvider.GetString(resString, typeof(T).FullName);
      }

      public static IViewModel SetupViewModel(String regionName, String moduleName, IViewManager viewManager)
      {
         IViewModel vm = null;
         // vm is only set if ActivateView invokes the callback before it returns; otherwise null
         // is returned.
         viewManager.ActivateView(regionName, moduleName, (view, viewModel) => vm = viewModel);
         return vm;
      }

      public static TViewModel SetupViewModel<TViewModel>(String regionName, String moduleName, IViewManager viewManager)
      {
         // The cast through object accepts any TViewModel; a view model of another type throws
         // InvalidCastException at run time, and a null result with a value type throws
         // NullReferenceException.
         return (TViewModel)(Object)SetupViewModel(regionName, moduleName, viewManager);
      }
   }
}
