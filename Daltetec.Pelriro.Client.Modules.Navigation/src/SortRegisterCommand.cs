/*
 * Sorts a register's child documents alphabetically by name and renumbers their OrderId values to
 * match the new positions. The list is sorted in place, and only children whose OrderId actually
 * changes are written back through the navigation model cache.
 */
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  public class SortRegisterCommand : CommandBase<RegisterViewModel>
  {
    public SortRegisterCommand(RegisterViewModel viewModel, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
      : base(viewModel, viewManager, localizedResourceProvider)
    {
    }

    #region Methods and Properties
    /// <summary>
    /// Always enabled.
    /// </summary>
    public override bool CanExecuteImpl(object parameter)
    {
      return true;
    }

    public override void ExecuteImpl(object parameter)
    {
      List<DocumentPoco> children = ViewModel.DocumentPoco.Children;
      // Sorts the DocumentPoco Children list in place.
      children.Sort(new DocumentPocoComparer());
      INavigationCmc navigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
      for (int i = 0; i < children.Count; i++)
      {
        DocumentPoco child = children[i];
        // The list index becomes the new OrderId, e.g. "B"(0) and "A"(1) become "A"(0) and "B"(1),
        // so both are persisted; a child already at its index is skipped.
        if (child.OrderId != i)
        {
          child.OrderId = i;

          NavigationItemViewModelBase childVM = (NavigationItemViewModelBase)navigationCmc.FindViewModel(d => d.Equals(child));
          // Each changed child is persisted on its own, matched to its view model by equality with
          // the DocumentPoco.
          navigationCmc.PersistDocument(ViewModel, ViewModel, childVM, PersistAction.Change);
        }
      }
    }

    private class DocumentPocoComparer : IComparer<DocumentPoco>
    {
      #region IComparer<DocumentPoco> Members

      /// <summary>
      /// Uses string.CompareTo, which is a culture-sensitive comparison, and calls it on
      /// x.DocumentName, so every child needs a non-null name.
      /// </summary>
      public int Compare(DocumentPoco x, DocumentPoco y)
      {
        return x.DocumentName.CompareTo(y.DocumentName);
      }

      #endregion
    }
    #endregion
  }
}
