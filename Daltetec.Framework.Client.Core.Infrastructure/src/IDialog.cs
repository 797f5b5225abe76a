/*
 * Dialog model: an observable collection of buttons plus the view model shown as content.
 */
using System.Collections.ObjectModel;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IDialog
    {
        ObservableCollection<DialogButtonViewModelBase> Buttons { get; set; }

        IViewModel ContentViewModel { get; set; }
    }
}
