/*
 * Base for small view models whose Title and Icon raise change notifications and are filled from
 * resources: the constructor hands the same resource provider to a LocalizedPropertyContainer on
 * which subclasses bind resource keys.
 */
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Ein leichtes ViewModel mit Titel und Symbol, die über den LocalizedPropertyContainer aus Ressourcen gesetzt werden.
    /// </summary>
    public abstract class LocalizedViewModel : NotifyPropertyChangedBase, ITitledItem, ILocalizedPropertyContainerProvider
    {
        private string _Title;
        private object _Icon;

        protected LocalizedViewModel(ILocalizedResourceProvider localizedResourceProvider)
        {
            LocalizedResourceProvider = localizedResourceProvider;
            LocalizedPropertyContainer = new LocalizedPropertyContainer(localizedResourceProvider);
        }

        public ILocalizedResourceProvider LocalizedResourceProvider { get; private set; }

        public LocalizedPropertyContainer LocalizedPropertyContainer { get; private set; }

        public string Title
        {
            get { return _Title; }
            set
            {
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
                // Equal values raise no notification; the icon is compared by reference because it
                // is typed as object, so a different but equal object still notifies.
                if (_Icon != value)
                {
                    _Icon = value;
                    RaisePropertyChanged(() => Icon);
                }
            }
        }
    }
}
