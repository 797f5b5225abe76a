/*
 * A button of a dialog: its caption comes from resources, and pressing it closes the dialog with
 * its DialogResult.
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class DialogButtonViewModelBase : TitledViewModelBase
    {
        protected DialogButtonViewModelBase(IServiceLocator serviceLocator, DialogResult dialogResult)
            : base(serviceLocator)
        {
            DialogResult = dialogResult;
        }

        public DialogResult DialogResult { get; private set; }
    }
}
