/*
 * Base of the entries of a screen's status bar.
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class StatusBarItemViewModelBase : TitledViewModelBase
    {
        /// <summary>
        /// Entries start visible; setting IsVisible to false hides one.
        /// </summary>
        private bool _IsVisible = true;

        protected StatusBarItemViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                // The guard keeps a repeated assignment of the same value from raising
                // PropertyChanged.
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }
    }
}
