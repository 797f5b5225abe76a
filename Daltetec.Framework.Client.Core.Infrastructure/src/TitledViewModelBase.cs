/*
 * A view model with a title and an icon, which can be set from resources through its
 * LocalizedPropertyContainer.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class TitledViewModelBase : ViewModelBase, ITitledItem, ILocalizedPropertyContainerProvider
    {
        private string _Title;
        private object _Icon;
        private LocalizedPropertyContainer _LocalizedPropertyContainer;

        protected TitledViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public string Title
        {
            get { return _Title; }
            set
            {
                // Strings are compared by value, so assigning an equal text raises nothing.
                if (_Title != value)
                {
                    _Title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public object Icon
        {
            get { return _Icon; }
            set
            {
                // Icon is an object, so != compares references: a different instance with the same
                // content still raises PropertyChanged.
                if (_Icon != value)
                {
                    _Icon = value;
                    RaisePropertyChanged(() => Icon);
                }
            }
        }

        public LocalizedPropertyContainer LocalizedPropertyContainer
        {
            // The container is created on first read with the LocalizedResourceProvider held at
            // that moment and is then kept, so every later read returns the same instance.
            get { return _LocalizedPropertyContainer ?? (_LocalizedPropertyContainer = new LocalizedPropertyContainer(LocalizedResourceProvider)); }
        }
    }
}
