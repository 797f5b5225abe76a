/*
 * Toggles whether the bound register is expanded each time it runs, and it can always run.
 */
#region Referenzen

using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

#endregion

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	public class CollapseCommand : CommandBase<RegisterViewModel>
	{
	#region Konstruktoren
		public CollapseCommand(RegisterViewModel vm,
								IViewManager viewManager,
								ILocalizedResourceProvider localizedResourceProvider)
			: base(vm, viewManager, localizedResourceProvider)
		{
		}
	#endregion

	#region Abstrakte Methoden

		public override bool CanExecuteImpl(object parameter)
		{
			return true;
		}

		public override void ExecuteImpl(object parameter)
		{
			// Running it twice restores the earlier state; it does not check selection or whether
			// the register has children.
			ViewModel.IsExpanded = !ViewModel.IsExpanded;
		}

	#endregion

	}
}
