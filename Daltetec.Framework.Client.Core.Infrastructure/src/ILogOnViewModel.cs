/*
 * Log-on view model. It holds the selected server from a bulk collection of recent servers and
 * keeps passwords as SecureString: current, new and its repeat. It also has a ChangePassword flag
 * and a double PasswordComplexity.
 */
using System.ComponentModel;
using System.Security;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ILogOnViewModel : IViewModel, INotifyPropertyChanged, ISetupTeardownDone, IBusyItem
    {
        IApplicationServerInfo SelectedApplicationServer { get; set; }

        BulkObservableCollection<IApplicationServerInfo> RecentlyConnectedApplicationServers { get; set; }

        SecureString Password { get; set; }

        bool ChangePassword {get; set;}

        SecureString NewPassword { get; set; }

        SecureString ValidateNewPassword { get; set; }

        double PasswordComplexity { get; set; }
    }
}
