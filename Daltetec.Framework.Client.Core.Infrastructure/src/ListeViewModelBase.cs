/*
 * The list of a master/detail screen (StreamedMainViewModelBase): its rows (ListeItems), the
 * selected row, which is announced to the detail view through SelectedItemChanged, and the reports
 * the list offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class ListeViewModelBase<TListeItemViewModel, TPoco> : FilteringViewModelBase<TListeItemViewModel>, ISupportsReporting
        where TListeItemViewModel : ListeItemViewModelBase<TPoco>
    {
        private TListeItemViewModel _SelectedItem;

        protected ListeViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            UpdateFilteredItemsRequested = new EventContainer<EventArgs>();
        }

        public event EventHandler<ItemChangedEventArgs<TPoco>> SelectedItemChanged;

        public BulkObservableCollection<TListeItemViewModel> ListeItems
        {
            get { return Children; }
            set
            {
                if (Children != value)
                {
                    Children = value;
                    RaisePropertyChanged(() => ListeItems);
                }
            }
        }

        public TListeItemViewModel SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    if (value != null)
                    {
                        SelectedItemChanged.SafeInvoke(this, new ItemChangedEventArgs<TPoco>(value.Poco) { IsDirtyPoco = value.IsDirty });
                    }
                }
            }
        }

        /// <summary>
        /// Wird ausgelöst, bevor die Berichtsdaten gelesen werden, damit die Ansicht FilteredChildren aktualisiert.
        /// </summary>
        public EventContainer<EventArgs> UpdateFilteredItemsRequested { get; private set; }

        public EventContainer<ReportTemplateTypeEventArgs> ReportDataChanged { get; set; }

        public abstract IEnumerable<ReportTemplateType> ReportTemplateTypes { get; }

        public abstract ReportData GetReportData(CancellationToken token, ReportTemplateType reportTemplateType);

        /// <summary>
        /// Erzeugt die Zeile zu einer Poco.
        /// </summary>
        public abstract TListeItemViewModel GetNewListeItem(TPoco poco, CancellationToken token);

        /// <summary>
        /// Zeigt die gespeicherte Poco in ihrer Zeile an; eine neue Poco bekommt eine neue Zeile.
        /// </summary>
        public virtual void UpdateRow(TPoco poco)
        {
            TListeItemViewModel row = ListeItems.FirstOrDefault(item => Equals(item.Poco, poco));
            if (row != null)
            {
                row.Initialize(poco);
            }
            else
            {
                ListeItems.Add(GetNewListeItem(poco, CancellationToken.None));
            }
        }

        /// <summary>
        /// Wählt (im UI-Thread) die erste Zeile aus, sobald es eine gibt.
        /// </summary>
        public virtual void SetSelectedItem(CancellationToken token)
        {
            ServiceLocator.InvokeOnUi(() =>
            {
                if (!token.IsCancellationRequested && SelectedItem == null)
                {
                    SelectedItem = ListeItems.FirstOrDefault();
                }
            });
        }
    }
}
