/*
 * Shared base for copy and cut commands on a navigation item. Executing it passes the item's view
 * model, the current company and the subclass's ClipboardAction to the clipboard manager. The
 * command is enabled only for documents whose folder structure type is not Database and only when
 * access control grants Modify for the Aktenstruktur_aendern function permission in the current
 * company. All services are resolved once in the constructor.
 */
#region Referenzen

using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Shared.Core.Allgemein;

#endregion

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	public abstract class CopyCutDocumentCommandBase : CommandBase<NavigationItemViewModelBase>
	{
	#region Private Felder

		private IClipboardManager _ClipboardManager;
		private INavigationCmc _NavigationCmc;
		private IAccessControlCmc _AccessControlCmc;
		private IExceptionManager _ExceptionManager;

	#endregion

	#region Geschützte Eigenschaften

		/// <summary>
		/// Set by each subclass; selects whether the clipboard entry counts as a copy or a cut.
		/// </summary>
		protected abstract ClipboardAction ClipboardAction { get; }

	#endregion

	#region Konstruktor

		public CopyCutDocumentCommandBase(NavigationItemViewModelBase vm,
											IViewManager viewManager,
											ILocalizedResourceProvider localizedResourceProvider)
			: base(vm, viewManager, localizedResourceProvider)
		{
			_ClipboardManager = ServiceLocator.GetInstance<IClipboardManager>();
			_NavigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
			_AccessControlCmc = ServiceLocator.GetInstance<IAccessControlCmc>();
			_ExceptionManager = ServiceLocator.GetInstance<IExceptionManager>();
		}

	#endregion

	#region Methoden überschreiben

		public override bool CanExecuteImpl(object parameter)
		{
			// The && short-circuits, so database items never reach the access-control query; null
			// goes in as the first and last arguments.
			return ViewModel.DocumentPoco.FolderStructureType != FolderStructureType.Database &&
				_AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Modify,
								_NavigationCmc.CurrentCompany, FunctionPermissionResourceIds.Aktenstruktur_aendern, null);
		}

		public override void ExecuteImpl(object parameter)
		{
			// The company current at execution time is stored with the entry.
			_ClipboardManager.Set(ViewModel, _NavigationCmc.CurrentCompany, ClipboardAction);
		}

	#endregion
	}
}
