/*
 * A separator line between status bar entries.
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class SeparatorStatusBarViewModel : StatusBarItemViewModelBase
    {
        public SeparatorStatusBarViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }
    }
}
