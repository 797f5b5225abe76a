/*
 * Marks a document for moving by supplying the cut action to the shared copy/cut base, which does
 * the clipboard work, and changes only when the command is enabled.
 */
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;


namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class CutDocumentCommand : CopyCutDocumentCommandBase
    {
        public CutDocumentCommand(NavigationItemViewModelBase vm, IViewManager viewManager, 
            ILocalizedResourceProvider localizedResourceProvider) : base(vm, viewManager, localizedResourceProvider) {}

        protected override ClipboardAction ClipboardAction => ClipboardAction.Cut;

        public override bool CanExecuteImpl(object parameter)
        {
            bool ret = true;
            // This check runs before the base rules so that a function-tree document stays refused
            // even when it is unreleased.
            if (this.ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.FunctionTree)
            {
                ret = false;
            }

            if (ret)
            {
                ret = base.CanExecuteImpl(parameter);
                // Reached only when the base refused; an unreleased document turns that refusal
                // into true, and any other document stays refused.
                if (ret == false)
                {
                    if (this.ViewModel.DocumentPoco.ReleaseType == ReleaseType.Unreleased)
                    {
                        ret = true;
                    }
                }
            }

            return ret;
        }
    }
}
