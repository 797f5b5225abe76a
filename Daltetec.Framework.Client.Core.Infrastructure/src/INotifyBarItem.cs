/*
 * Notification bar: a command, settable visibility and an observable collection of status bar item
 * view models.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface INotifyBarItem
    {
        ICommand NotificationBarCommand { get; }

        ObservableCollection<StatusBarItemViewModelBase> NotificationBarItems { get; set; }
        bool IsNotificationBarVisible { get; set; }
    }
}
