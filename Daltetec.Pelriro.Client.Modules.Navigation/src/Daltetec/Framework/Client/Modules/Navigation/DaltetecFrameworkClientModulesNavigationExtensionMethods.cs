/*
 * Extension methods that keep the navigation tree's register view models in step with document
 * persistence. PersistDocument sends the document, its parent documents and any original to the
 * navigation cache. It then moves, inserts or removes the item in the registers' Items according
 * to the PersistAction. Afterwards the touched registers are renumbered so each OrderId equals its
 * index. Smaller helpers format released-document lists and test link and root status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Composite.Modularity;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Modules.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
   using Daltetec.Framework.Shared.Core.SharedFunctions;
   using Daltetec.Pelriro.Client.Core.GlobalCmcs;

   public static class DaltetecFrameworkClientModulesNavigationExtensionMethods
   {
      /// <summary>
      /// Builds one line per entry as UserName ("DisplayName"), putting Environment.NewLine before
      /// each entry that is not the list's first element; an empty list gives an empty string.
      /// </summary>
      public static string GetReleasedDocumentString(this List<ReleasedDocumentPoco> list)
      {
         StringBuilder stringBuilder = new StringBuilder();
         foreach (ReleasedDocumentPoco rd in list)
         {
            if (rd != list.FirstOrDefault())
            {
               stringBuilder.Append(Environment.NewLine);
            }
            stringBuilder.Append(string.Format("{0} (\"{1}\")", rd.UserName, rd.DisplayName));
         }
         return stringBuilder.ToString();
      }

      /// <summary>
      /// True only for a DirectLink folder structure whose release type is not OnlyAsLink; the
      /// direct cast throws InvalidCastException for an IDocument that is not a DocumentPoco.
      /// </summary>
      public static bool IsInternalLink(this IDocument document)
      {
         var dp = (DocumentPoco)document;
         return dp.ReleaseType != ReleaseType.OnlyAsLink && dp.FolderStructureType == FolderStructureType.DirectLink;
      }

      /// <summary>
      /// Passes no original item, so Update through this overload always throws
      /// ArgumentNullException.
      /// </summary>
      public static void PersistDocument(this INavigationCmc navCmc,
                                             RegisterViewModelBase newParentRegister,
                                             RegisterViewModelBase oldParentRegister,
                                             NavigationItemViewModelBase documentToPersist,
                                             PersistAction action)
      {
         PersistDocument(navCmc, newParentRegister, oldParentRegister, documentToPersist, null, action);
      }

      public static void PersistDocument(this INavigationCmc navCmc,
                                             RegisterViewModelBase newParentRegister,
                                             RegisterViewModelBase oldParentRegister,
                                             NavigationItemViewModelBase documentToPersist,
                                             NavigationItemViewModelBase originalItem,
                                             PersistAction action)
      {
         if (action == PersistAction.Update && originalItem == null)
         {
            // ReSharper disable once LocalizableElement
            throw new ArgumentNullException("originalItem");
         }

         IDocument newParentDP = newParentRegister.DocumentPoco;
         IDocument documentDP = documentToPersist.DocumentPoco;
         IDocument originalDocumentDP = originalItem == null
            ? null
            : originalItem.DocumentPoco;
         IDocument oldParentDP = null;
         if (oldParentRegister != null)
         {
            oldParentDP = oldParentRegister.DocumentPoco;
         }
         // The document gets its new parent before the cache call, so the persisted document
         // already points there.
         documentToPersist.DocumentPoco.Parent = newParentRegister.DocumentPoco;
         navCmc.PersistDocumentPoco(newParentDP, oldParentDP, documentDP, originalDocumentDP, action);
         switch (action)
         {
            case PersistAction.Store:
            case PersistAction.Cut:
            case PersistAction.Change:
                if (oldParentRegister != null)
                {
                    oldParentRegister.Items.Remove(documentToPersist);
                }
                // Removing first keeps the item from being listed twice when the old and new
                // register are the same.
                if (newParentRegister.Items.Contains(documentToPersist))
                {
                    newParentRegister.Items.Remove(documentToPersist);
                }

                documentToPersist.Parent = newParentRegister;
                // The document's OrderId picks the slot: inserting x at 1 into [a, b, c] gives [a,
                // x, b, c], and renumbering then sets OrderIds 0 to 3.
                newParentRegister.Items.AddOrInsert(documentToPersist.DocumentPoco.OrderId, documentToPersist);
                ResetOrderIds(oldParentRegister, newParentRegister);
                break;

            case PersistAction.Create:
            case PersistAction.Add:
            case PersistAction.Copy:
            case PersistAction.Update:
                // These items are first filled from their document, with the new register's
                // container view model, before being placed.
                documentToPersist.InizializeDocumentProperties(CancellationToken.None, documentDP, newParentRegister.NavigationItemContainerViewModel);
                documentToPersist.Parent = newParentRegister;
                newParentRegister.Items.AddOrInsert(documentToPersist.DocumentPoco.OrderId, documentToPersist);
                ResetOrderIds(oldParentRegister, newParentRegister);
                break;

            case PersistAction.Delete:
                // Delete removes the item from the new parent register, so that must be the
                // register holding it.
                newParentRegister.Items.Remove(documentToPersist);
                ResetOrderIds(oldParentRegister, newParentRegister);
                break;

            default:
                throw new NotImplementedException();
        }
        }

        /// <summary>
        /// The new register is always renumbered; the old one only when it is a different register.
        /// </summary>
        private static void ResetOrderIds(RegisterViewModelBase oldRegister, RegisterViewModelBase newRegister)
      {
         if (oldRegister == null && newRegister == null)
         {
            return;
         }

         ResetOrderIds(newRegister.Items);
         if (oldRegister != null && oldRegister != newRegister)
         {
            ResetOrderIds(oldRegister.Items);
         }
      }

      private static void ResetOrderIds(ObservableCollection<NavigationItemViewModelBase> items)
      {
         if (items == null)
         {
            return;
         }

         for (int i = 0; i < items.Count; i++)
         {
            items[i].OrderId = i;
         }
      }

      /// <summary>
      /// Checks the parent register's document, not the item's own, and is false when the item has
      /// no parent.
      /// </summary>
      public static bool IsDirectChildOfRoot(this NavigationItemViewModelBase viewModel)
      {
         return viewModel.Parent != null && viewModel.Parent.DocumentPoco.IsDirectChildOfRoot();
      }

      /// <summary>
      /// False for null or any IDocument that is not a DocumentPoco; otherwise true when the folder
      /// structure id is Guid.Empty.
      /// </summary>
      public static bool IsDirectChildOfRoot(this IDocument document)
      {
         var pr = document as DocumentPoco;
         return pr != null && pr.IdFolderStructure == Guid.Empty;
      }
   }
}
