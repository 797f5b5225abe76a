/*
 * Base of a document's screen (a business application opened from the navigation): it reads its
 * data in the background (DatenLesen, on its task queue, a newer read cancelling an older one),
 * keeps the document properties the data depends on, shows the busy state and the status bar
 * entries, and offers the data for printing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class BusinessApplicationViewModelBase : TitledViewModelBase, IBusinessApplicationViewModel, ISupportDocumentProperties, ISetupTeardown, IBusyItem
    {
        private readonly TaskQueue _TaskQueue = new TaskQueue();
        private bool _IsBusy;
        private string _BusyText;
        private bool _DocumentPropertiesAccepted;
        private string _AktuelleAnsicht;

        protected BusinessApplicationViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            StatusBarItems = new ObservableCollection<StatusBarItemViewModelBase>();
            Properties = new ObservableCollection<IDocumentPropertyViewModel>();
        }

        public DocumentPoco DocumentPoco { get; set; }

        public bool PropertiesOnly { get; set; }

        /// <summary>Druckt das Dokument (von der Fachanwendung gesetzt).</summary>
        public System.Windows.Input.ICommand PrintCommand { get; protected set; }

        /// <summary>Zeigt die Druckvorschau des Dokuments (von der Fachanwendung gesetzt).</summary>
        public System.Windows.Input.ICommand PrintPreviewCommand { get; protected set; }

        public object SetupParameter { get; set; }

        public ObservableCollection<StatusBarItemViewModelBase> StatusBarItems { get; private set; }

        #region Busy

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    RaisePropertyChanged(() => IsBusy);
                }
            }
        }

        public string BusyText
        {
            get { return _BusyText; }
            set
            {
                if (_BusyText != value)
                {
                    _BusyText = value;
                    RaisePropertyChanged(() => BusyText);
                }
            }
        }

        #endregion

        #region Dokumenteigenschaften

        public ObservableCollection<IDocumentPropertyViewModel> Properties { get; private set; }

        IEnumerable<IDocumentPropertyViewModel> ISupportDocumentProperties.Properties
        {
            get { return Properties; }
        }

        public bool CanSelectDocumentProperties
        {
            get { return Properties.Any(p => p.IsVisible); }
        }

        public bool IsExtendedModeActive { get; set; }

        /// <summary>
        /// Ob die Dokumenteigenschaften bestätigt sind und die Daten gelesen werden.
        /// </summary>
        public bool DocumentPropertiesAccepted
        {
            get { return _DocumentPropertiesAccepted; }
            set
            {
                if (_DocumentPropertiesAccepted != value)
                {
                    _DocumentPropertiesAccepted = value;
                    RaisePropertyChanged(() => DocumentPropertiesAccepted);
                }
            }
        }

        public void WriteDocumentProperties()
        {
            Properties.AllExecute(p => p.UpdatePoco());
        }

        public void ReadDocumentProperties()
        {
            Properties.AllExecute(p => p.UpdateValue());
        }

        public virtual Tuple<string, string> GetPropertiesHelpInformation()
        {
            return null;
        }

        /// <summary>
        /// Erweiterte Eigenschaften sind nur im erweiterten Modus sichtbar.
        /// </summary>
        public void ResetPropertiesVisibility()
        {
            Properties.AllExecute(p => p.IsVisible = !p.IsExtendedProperty || IsExtendedModeActive);
        }

        /// <summary>
        /// Setzt alle Dokumenteigenschaften auf ihren Standardwert.
        /// </summary>
        protected void InitializeDocumentPropertyDefaultValues()
        {
            Properties.AllExecute(p => p.ResetValue());
        }

        /// <summary>
        /// Ändert die Dokumenteigenschaft mit dem Schlüssel key.
        /// </summary>
        protected void UpdatePropertyValue<T>(string key, Action<T> update) where T : IDocumentPropertyViewModel
        {
            Properties.Where(p => p.PropertyKey == key).OfType<T>().AllExecute(update);
        }

        #endregion

        #region Daten lesen

        public Task SetupAsync()
        {
            return _TaskQueue.AppendAsync(token =>
            {
                DatenLesen(token, Properties);
                IsSetupDone = true;
            });
        }

        public Task TeardownAsync()
        {
            return _TaskQueue.CancelAppendAsync(token =>
            {
                Teardown();
                IsTeardownDone = true;
            });
        }

        /// <summary>
        /// Liest die Daten neu; ein noch laufendes Lesen wird abgebrochen.
        /// </summary>
        public void Refresh(IEnumerable<IDocumentPropertyViewModel> changedItems)
        {
            _TaskQueue.CancelAppendAsync(token => DatenLesen(token, changedItems));
        }

        /// <summary>
        /// Liest die Daten des Dokuments (im Hintergrund); changedItems sind die geänderten Dokumenteigenschaften.
        /// </summary>
        protected virtual void DatenLesen(CancellationToken token, IEnumerable<IDocumentPropertyViewModel> changedItems)
        {
        }

        protected virtual void Teardown()
        {
            ServiceLocator.InvokeOnUi(() => StatusBarItems.Clear());
        }

        #endregion

        #region Statusleiste, Druck, Ansicht

        /// <summary>
        /// Aktualisiert die eigenen Einträge der Statusleiste (nach dem Lesen der Daten, im UI-Thread).
        /// </summary>
        protected virtual void UpdateStatusBarItems()
        {
        }

        /// <summary>
        /// Die Anzahl der gedruckten Elemente: (angezeigte, alle).
        /// </summary>
        protected virtual Tuple<int, int> GetPrintItemsCount(ReportTemplateType reportTemplateType)
        {
            return Tuple.Create(0, 0);
        }

        /// <summary>
        /// Eine leere Datenquelle für einen Bericht, die die Ansichten füllen.
        /// </summary>
        protected ReportData GetReportDataSource()
        {
            return new ReportData { DataSources = new List<ReportKeyValuePair>(), Parameters = new List<ReportKeyValuePair>() };
        }

        public virtual bool CanOpen()
        {
            return true;
        }

        public string AktuelleAnsicht
        {
            get { return _AktuelleAnsicht; }
            private set
            {
                if (_AktuelleAnsicht != value)
                {
                    _AktuelleAnsicht = value;
                    RaisePropertyChanged(() => AktuelleAnsicht);
                }
            }
        }

        public virtual void SetzeAktuelleAnsicht(string name)
        {
            AktuelleAnsicht = name;
        }

        public virtual IEnumerable<IRibbonContextualTabGroup> CreateRibbonContextualTabGroups(IRibbon ribbon)
        {
            return Enumerable.Empty<IRibbonContextualTabGroup>();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _TaskQueue.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
