/*
 * The detail view of a master/detail screen: edits the POCO selected in the list, saves it and
 * announces the saved POCO through PocoSaved.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class DetailItemViewModelBase<TPoco> : TitledViewModelBase, ISupportsReporting
    {
        private TPoco _Poco;
        private bool _IsDirty;

        protected DetailItemViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public event EventHandler<ItemChangedEventArgs<TPoco>> PocoSaved;

        public TPoco Poco
        {
            get { return _Poco; }
            private set
            {
                _Poco = value;
                RaisePropertyChanged(() => Poco);
            }
        }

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
        /// Ob die Änderungen gespeichert werden können (z.B. keine Eingabefehler).
        /// </summary>
        public virtual bool CanSave
        {
            get { return IsDirty; }
        }

        public EventContainer<ReportTemplateTypeEventArgs> ReportDataChanged { get; set; }

        public abstract IEnumerable<ReportTemplateType> ReportTemplateTypes { get; }

        public abstract ReportData GetReportData(CancellationToken token, ReportTemplateType reportTemplateType);

        /// <summary>
        /// Zeigt die Poco an; die Eigenschaften füllt Initialize() der Ableitung.
        /// </summary>
        public void Initialize(TPoco poco)
        {
            Poco = poco;
            Initialize();
        }

        protected abstract void Initialize();

        /// <summary>
        /// Speichert die Änderungen in die Poco und beim Server; liefert false, wenn nicht gespeichert wurde.
        /// </summary>
        protected abstract bool SavePocoImpl(TPoco poco);

        public void SavePoco()
        {
            if (SavePocoImpl(Poco))
            {
                IsDirty = false;
                PocoSaved.SafeInvoke(this, new ItemChangedEventArgs<TPoco>(Poco));
            }
        }

        /// <summary>
        /// Verwirft zwischengespeicherte Daten der Detailansicht (vor dem Neuladen).
        /// </summary>
        public virtual void ClearCmcCache()
        {
        }
    }
}
