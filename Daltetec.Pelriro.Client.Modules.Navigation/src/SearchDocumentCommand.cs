/*
 * Shows a resizable modal search dialog and, on OK, selects the found item in the navigation tree.
 * Before the item is selected, the container switches to its root filter group and every ancestor
 * register is expanded. The dialog view model reaches ExecuteImpl through a local variable that
 * the dialog initialiser closure assigns. The command can always run.
 */
#region Referenzen

using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Microsoft.Practices.ServiceLocation;
using System.Windows;

#endregion

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	public class SearchDocumentCommand : CommandBase<NavigationContainerViewModel>
	{

	#region Private Felder

		private readonly NavigationSearchManager _SearchManager;

	#endregion

	#region Konstruktoren

		public SearchDocumentCommand(NavigationContainerViewModel vm,
								IViewManager viewManager,
								ILocalizedResourceProvider localizedResourceProvider)
			: base(vm, viewManager, localizedResourceProvider)
		{
			_SearchManager = ServiceLocator.GetInstance<NavigationSearchManager>();
		}

	#endregion

	#region Methoden überschreiben

		public override bool CanExecuteImpl(object parameter)
		{
			// Man kann die Ausführung der Suche immer starten
			return true;
		}

		public override void ExecuteImpl(object parameter)
		{
			// Assigned inside the initialiser lambda below and read after the dialog closes.
			ISelectedObject vm = null;

			//Dokumentenauswahldialog anzeigen starten
			var result = ServiceLocator.GetInstance<IViewManager>().ActivateViewAsDialog("NavigationModuleSearchView", DialogButtonsKind.OkCancel, null,
							(v, vm2) =>
							{
								v.ResizeMode = ResizeMode.CanResizeWithGrip;
								v.StartupWidth = 400.0;
								v.StartupHeight = 300.0;
								v.IsModal = true;
								v.WindowStartupLocation = WindowStartupLocation.CenterOwner;

								// Titel des Anwendungsauswahldialogs setzen
								vm2.SetTitleResourceKeys("DialogTitle_Search", typeof(NavigationResourceStrings).FullName);

								// A direct cast: a dialog view model that does not implement
								// ISelectedObject throws InvalidCastException here.
								vm = (ISelectedObject)vm2;
							});

			// Wenn OK wurde=> ausgewähltes Dokument holen
			if (result == DialogResult.OK)
			{
				// A selection that is not a NavigationItemViewModelBase leaves the tree unchanged.
				var resultVM = vm.SelectedObject as NavigationItemViewModelBase;
				if (resultVM != null)
				{
					// Order: root filter group first, then the ancestors are expanded, and only
					// then is the item marked selected.
					ViewModel.SelectRootFilterGroup();
					ExpandParent(resultVM.Parent);
					//Dem Dokument im Navigationsbaum den Fokus geben
					resultVM.IsSelectedInTree = true;
				}
			}
		}

		/// <summary>
		/// Walks upward recursively. For an item in C under B under A, it expands C, then B, then
		/// A, and stops where Parent is null. A null argument throws at the first line.
		/// </summary>
		private void ExpandParent(RegisterViewModelBase registerViewModel)
		{
			registerViewModel.IsExpanded = true;
			if (registerViewModel.Parent != null)
			{
				ExpandParent(registerViewModel.Parent);
			}
		}
	#endregion
	}

}
