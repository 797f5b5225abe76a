/*
 * Extension methods for navigation view models that build context menu entries against the
 * navigation resource strings, fill titles from document templates, and find or start the business
 * application behind a document. GetBusinessApplicationViewModel first searches the navigation
 * cache's open applications for one whose document shares the folder structure id. Only if none
 * matches does it load the module and resolve its view model from the service locator.
 * IsBusinessApplicationRunning uses the same search without starting anything.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Modules.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Practices.Composite.Modularity;
    using Daltetec.Framework.Shared.Core.SharedFunctions;

    public static class DaltetecFrameworkClientModulesNavigationViewModelsExtensionMethods
   {
      /// <summary>
      /// Builds an entry with no command, title, shortcut or icon and an empty child array.
      /// </summary>
      public static ContextMenuItemViewModel CreateContextMenuSeparator(this NavigationItemViewModelBase nv)
      {
         return nv.CreateContextMenuItemViewModel(null, null, null, null, new ContextMenuItemViewModel[] { });
      }

      public static ContextMenuItemViewModel CreateContextMenuItemViewModel(
         this NavigationItemViewModelBase nv,
         ICommand command,
         string titleResourceKey,
         string shortcutResourceKey,
         string iconResourceKey,
         params ContextMenuItemViewModel[] children)
      {
         // Title and shortcut keys are looked up in the NavigationResourceStrings resources and
         // the icon key in the fixed startup resource name, both through the item's service
         // locator.
         return ContextMenuItemViewModel.CreateInstance(
            nv.ServiceLocator,
            command,
            titleResourceKey,
            shortcutResourceKey,
            typeof(NavigationResourceStrings).FullName,
            iconResourceKey,
            "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources",
            children);
      }

      public static IBusinessApplicationViewModel GetBusinessApplicationViewModel(
         this DocumentViewModel documentViewModel)
      {
         IBusinessApplicationViewModel businessApplicationViewModel =
            FindStartedApp(documentViewModel);
         if (businessApplicationViewModel == null)
         {
            businessApplicationViewModel = StartBusinessApplication(documentViewModel);
         }

         return businessApplicationViewModel;
      }

      public static bool IsBusinessApplicationRunning(this DocumentViewModel documentViewModel)
      {
         IBusinessApplicationViewModel businessApplicationViewModel =
            FindStartedApp(documentViewModel);
         return businessApplicationViewModel != null;
      }

      public static void FillTitle(this TitledViewModelBase vm, DocumentTemplatePoco documentTemplatePoco)
      {
         // A localized title is used only when both the resource key and the resource name are
         // set; otherwise the template's display name is taken as is.
         if (!string.IsNullOrEmpty(documentTemplatePoco.ResxKeyTitle) && !string.IsNullOrEmpty(documentTemplatePoco.ResxNameTitle))
         {
            vm.Title = vm.ServiceLocator.GetInstance<ILocalizedResourceProvider>().GetString(
               documentTemplatePoco.ResxKeyTitle,
               documentTemplatePoco.ResxNameTitle);
         }
         else
         {
            vm.Title = documentTemplatePoco.DisplayName;
         }
      }

      private static IBusinessApplicationViewModel StartBusinessApplication(DocumentViewModel documentViewModel)
      {
         var moduleManager = documentViewModel.ServiceLocator.GetInstance<IModuleManager>();
         try
         {
            // Module muss nur einmal "LoadBatell.." werden. Danach ist es im Cache
            moduleManager.LoadModule(documentViewModel.ModuleName);
         }
         catch (ModuleNotFoundException)
         {
            // Bei Modul, das nicht getrennt vom Host existiert wird es nicht gefunden.
            // z.B.: "Daltetec.Dummy.Client.Modules.DummyApplication"
         }
         // The application view model is resolved with the module name as registration name; when
         // the module was not found above, this depends on the host having registered it.
         var newApp = documentViewModel.ServiceLocator.GetInstance<IViewModel>(documentViewModel.ModuleName);

         // ViewModelBase ist im normalen Ablauf der unterste ITreeNode und dann "Parent"
         if (newApp.ServiceLocator.GetInstance<DocumentPoco>().IdFolderStructure == Guid.Empty)
         {
            // If the Document is the child of the RootDocument then the newApp is the Parent of Document and needs some ITreeNodes to
            // be able to access the correct Element in the Tree.
            // The newApp is the first Element required to be filled.
            newApp.ServiceLocator.RegisterInstance(documentViewModel.DocumentPoco, Daltetec.Framework.Shared.Core.SharedFunctions.ContainerExtensions.LifetimePolicy.ContainerControlled);
            newApp.ServiceLocator.RegisterInstance(documentViewModel, Daltetec.Framework.Shared.Core.SharedFunctions.ContainerExtensions.LifetimePolicy.ContainerControlled);
         }

         // The as cast yields null when the resolved view model is not an
         // IBusinessApplicationViewModel.
         return newApp as IBusinessApplicationViewModel;
      }

      private static IBusinessApplicationViewModel FindStartedApp(
         DocumentViewModel documentViewModel)
      {
         INavigationCmc navigationCmc = documentViewModel.ServiceLocator.GetInstance<INavigationCmc>();
         // Returns the first open application whose own document has the same folder structure id
         // as this document, or null when none matches; documents sharing an id therefore share
         // one application.
         foreach (IBusinessApplicationViewModel app in navigationCmc.OpenApplicationViewModels)
         {
            if (app.ServiceLocator.GetInstance<DocumentPoco>().IdFolderStructure ==
                documentViewModel.DocumentPoco.IdFolderStructure)
            {
               return app;
            }
         }
         return null;
      }
   }
}
