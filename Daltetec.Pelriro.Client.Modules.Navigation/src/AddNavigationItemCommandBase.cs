/*
 * Adds new entries below a register in the navigation tree through a modal OK/Cancel dialog;
 * subclasses choose the dialog view and its title key. The command can run only for a register
 * that is selected in the tree and is not a direct child of the root. ExecuteImpl opens the dialog
 * with InitAddDocumentView as its initialiser. That initialiser sets the window properties, passes
 * a setup tuple to the dialog view model and stores the view model in _AddNavigationViewModel.
 * When the dialog returns OK and that field is set, the dialog's SelectedObject is handed to the
 * subclass's AddNewFolderStructureEntries.
 */
#region Referenzen

using System;
using Daltetec.Framework.Client.Core.Infrastructure;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.AccessControl;
using System.Windows;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;


#endregion

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	public abstract class AddNavigationItemCommandBase : CommandBase<RegisterViewModel>
	{

	#region Protected Felder

		/// <summary>
		/// Set in InitAddDocumentView to the dialog view model, or to null when it does not
		/// implement ISelectedObject; in that case ExecuteImpl adds nothing even after OK.
		/// </summary>
		protected ISelectedObject _AddNavigationViewModel;

	#endregion

	#region Konstruktor

		/// <summary>
		/// The caches and the exception manager are resolved once per command instance; the private
		/// setters leave subclasses read-only access.
		/// </summary>
		public AddNavigationItemCommandBase(RegisterViewModel registerViewModel,
											IViewManager viewManager,
											ILocalizedResourceProvider localizedResourceProvider)
			: base(registerViewModel, viewManager, localizedResourceProvider)
		{
			NavigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
			AccessControlCmc = ServiceLocator.GetInstance<IAccessControlCmc>();
			ExceptionManager = ServiceLocator.GetInstance<IExceptionManager>();
		}

	#endregion

	#region Public Eigenschaften

		/// <summary>
		/// View name passed to ActivateViewAsDialog; each subclass picks which dialog opens.
		/// </summary>
		public abstract string ViewModelConstant { get; }

	#endregion

	#region Protected Eigenschaften

		protected INavigationCmc NavigationCmc { get; private set; }

		protected IAccessControlCmc AccessControlCmc { get; private set; }

		protected IExceptionManager ExceptionManager { get; private set; }

	#endregion

	#region Überschriebene Methoden

		/// <summary>
		/// The root-child check runs first, so a register directly under the root is refused even
		/// when it is selected.
		/// </summary>
		public override bool CanExecuteImpl(object parameter)
		{
			if (ViewModel.IsDirectChildOfRoot())
				return false;

			// Voraussetzungen prüfen (RegisterViewModel muss ausgewählt sein und eine Aktenstruktur sein)
			if (ViewModel.IsSelectedInTree && 
				ViewModel.IsRegister)
				return true;

			return false;
		}

		public override void ExecuteImpl(object parameter)
		{

			// ResourceKey für DialogTitel holen
			var dialogTitleResourceKey = GetDialogTitleResourceKey();

			// InitAddDocumentView goes in as the initialiser callback; the OK branch below relies
			// on it having stored the dialog view model.
			var result = ServiceLocator.GetInstance<IViewManager>().ActivateViewAsDialog(
						ViewModelConstant, DialogButtonsKind.OkCancel, null, InitAddDocumentView);

			//Dialog mit JA Bestätigt?
			if (result == DialogResult.OK && _AddNavigationViewModel != null)
			{
				//Projektierung anlegen
				AddNewFolderStructureEntries(_AddNavigationViewModel.SelectedObject);
			}
		}

		/// <summary>
		/// Virtual defaults: a modal, fixed-size window centred on its owner.
		/// </summary>
		protected virtual void InitializeViewStartupProperties(IView view)
		{
			view.IsModal = true;
			view.ResizeMode = ResizeMode.NoResize;
			view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}

		protected virtual void InitAddDocumentView(IView view, IViewModel viewModel)
		{
			//es ist noch keine Fenstervorinitialiserung vorhanden-> Standard initialisieren
			InitializeViewStartupProperties(view);

			// Setup-Parameter an das Dialog-ViewModel übergeben
			var setupTeardown = viewModel as ISetupTeardown;
			if (setupTeardown != null)
			{
				// Tuple of true, the register's DocumentPoco and the company type of the current
				// company.
				setupTeardown.SetupParameter = Tuple.Create<bool, DocumentPoco, CompanyType>(true, ViewModel.DocumentPoco, NavigationCmc.CurrentCompany.CompanyType);
			}

			// Titel des Dialogs setzen
			var titleResourceKey = GetDialogTitleResourceKey();
			// Uses the same key as GetDialogTitleResourceKey, looked up in the
			// NavigationResourceStrings resources.
			viewModel.SetTitleResourceKeys(titleResourceKey, typeof(NavigationResourceStrings).FullName);

			// Navigationsviewmodel sichern
			_AddNavigationViewModel = viewModel as ISelectedObject;
		}

		/// <summary>
		/// Receives the dialog's SelectedObject; ExecuteImpl ignores the returned bool.
		/// </summary>
		protected abstract bool AddNewFolderStructureEntries(object pocoList);

		protected abstract string GetDialogTitleResourceKey();

		#endregion
	}
}
