/*
 * Supplies the register-specific parts of a shared add-item command: the view-model constant, the
 * dialog title key, the dialog start size, an extra permission check, and the handling of the
 * dialog's returned entries. The base class calls these overrides. The returned entries must
 * arrive as a list of DocumentPoco. Each entry is wrapped in a fresh view model from the service
 * locator and persisted through the navigation cache under the command's own view model. The first
 * new item is then selected later through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Client.Modules.Navigation.Commands;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Navigation.Commands
{
    /// <summary>
    /// Command that creates a new <see cref="RegisterViewModel"/> for the <see cref="NavigationItemViewModelBase"/> instance on which the command is executed.
    /// </summary>
    public class AddRegisterCommand : AddNavigationItemCommandBase
    {
        /// <summary>
        /// Constant referencing the <see cref="RegisterViewModelBase"/> to be used for this command.
        /// </summary>
        public override string ViewModelConstant
        {
            get { return "AddRegister"; }
        }

        /// <inheritdoc/>
        public AddRegisterCommand(RegisterViewModel vm, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
            : base(vm, viewManager, localizedResourceProvider)
        { }

        /// <inheritdoc/>
        public override bool CanExecuteImpl(object parameter)
        {
            var canExecute = base.CanExecuteImpl(parameter);
            // The && short-circuits, so the permission check for the current company runs only
            // when the base check already passed.
            return canExecute && AccessControlCmc.IsAccessAllowed(null, AccessControlPermissions.Add,
                NavigationCmc.CurrentCompany, FunctionPermissionResourceIds.Aktenstruktur_aendern);
        }

        /// <inheritdoc/>
        protected override void InitializeViewStartupProperties(IView view)
        {
            base.InitializeViewStartupProperties(view);

            // These assignments come after the base call, so they replace any size the base sets.
            view.StartupHeight = 400.0;
            view.StartupWidth = 600.0;
        }

        /// <inheritdoc/>
        protected override bool AddNewFolderStructureEntries(object pocoList)
        {
            var localPocoList = pocoList as List<DocumentPoco>;
            // Any other type, including null, yields false and saves nothing.
            var result = localPocoList != null;
            if (result)
            {
                RegisterViewModelBase viewModelToSelect = null;
                foreach (var poco in localPocoList)
                {
                    var folder = ((NavigationItemViewModelBase) ViewModel).DocumentPoco;
                    // Every entry gets its own view-model instance, and the entry is set on it
                    // before it is persisted.
                    var newViewModel = ServiceLocator.GetInstance<RegisterViewModelBase>();
                    ((RegisterViewModel) newViewModel).SetPoco(poco);

                    ServiceLocator.GetInstance<INavigationCmc>().PersistDocument((RegisterViewModelBase) ViewModel, null, newViewModel);
                    // Only the first entry is kept for selection: with three entries, the first
                    // one is selected.
                    if (viewModelToSelect == null)
                    {
                        viewModelToSelect = newViewModel;
                    }
                }

                if (viewModelToSelect != null)
                {
                    // The selection is queued at ApplicationIdle priority, so it runs after the
                    // dispatcher's pending higher-priority work.
                    ServiceLocator.GetDispatcher().BeginInvoke(new Action(() =>
                    {
                        ((NavigationItemViewModelBase) ViewModel).NavigationItemContainerViewModel.SelectedItem = viewModelToSelect;
                    }), DispatcherPriority.ApplicationIdle);
                }
            }

            // This is true for any list, even an empty one, which selects nothing.
            return result;
        }

        /// <inheritdoc/>
        protected override string GetDialogTitleResourceKey()
        {
            return "DialogTitle_AddRegister";
        }
    }
}
