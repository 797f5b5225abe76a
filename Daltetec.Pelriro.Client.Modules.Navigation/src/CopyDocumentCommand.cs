/*
 * Puts a document on the clipboard for copying. It differs from the cut command only in the action
 * it reports, and leaves enabling entirely to the base rules.
 */
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class CopyDocumentCommand : CopyCutDocumentCommandBase
    {
        public CopyDocumentCommand(NavigationItemViewModelBase vm, IViewManager viewManager, 
            ILocalizedResourceProvider localizedResourceProvider) : base(vm, viewManager, localizedResourceProvider)
        {}

        protected override ClipboardAction ClipboardAction => ClipboardAction.Copy;
    }
}
