/*
 * A status bar entry showing a text and an icon, set from resources through its
 * LocalizedPropertyContainer.
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class TitledStatusBarItemViewModel : StatusBarItemViewModelBase
    {
        public TitledStatusBarItemViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }
    }
}
