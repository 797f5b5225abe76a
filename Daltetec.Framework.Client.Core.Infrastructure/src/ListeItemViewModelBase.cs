/*
 * One row of the list of a master/detail screen (ListeViewModelBase), showing one POCO.
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class ListeItemViewModelBase<TPoco> : TitledViewModelBase
    {
        private TPoco _Poco;
        private bool _IsDirty;

        protected ListeItemViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public TPoco Poco
        {
            get { return _Poco; }
            private set
            {
                _Poco = value;
                RaisePropertyChanged(() => Poco);
            }
        }

        /// <summary>
        /// Ob die Zeile Änderungen hat, die die Detailansicht noch nicht gespeichert hat.
        /// </summary>
        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                if (_IsDirty != value)
                {
                    _IsDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                }
            }
        }

        /// <summary>
        /// Zeigt die Poco an (auch nach dem Speichern in der Detailansicht).
        /// </summary>
        public virtual void Initialize(TPoco poco)
        {
            Poco = poco;
            IsDirty = false;
        }
    }
}
