/*
 * Loads all countries from the master-data service into a bindable list of row view models and
 * exposes the selected row's poco. SetupAsync queues DatenAufbereiten on a TaskQueue. That method
 * fetches the pocos inside a busy indicator and exception handling, wraps each one in a
 * LandListeItemViewModel and appends them to LandItems. TeardownAsync goes through the same queue
 * and clears the service reference. Saving is allowed only while a row with a poco is selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;
using Microsoft.Practices.ServiceLocation;
using System.Threading;
using Daltetec.Framework.Shared.Core;
using System.Threading.Tasks;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Land
{
    /// <summary>	   
    /// Schnittstelle:		LandListeViewmodel.cs
    /// Beschreibung:		ViewModel; beinhaltet alle Aktionen zu den Listeneintraegen
    /// </summary>
    public class LandListeViewModel : TitledViewModelBase, ISetupTeardown, ISelectedObject, IBusyItem
    {
        /// <summary>
        /// Service that DatenAufbereiten uses to read the countries; TeardownAsync sets it to null.
        /// </summary>
        private IBasisStammdatenCmc _StammdatenCmc;
        /// <summary>
        /// Queue that runs setup and teardown work and supplies the CancellationToken that
        /// DatenAufbereiten checks.
        /// </summary>
        private TaskQueue _TaskQueue;
        /// <summary>
        /// Created once in the constructor and filled by AddRange. Assigning a new collection
        /// through LandItems raises PropertyChanged, so bindings switch over.
        /// </summary>
        private BulkObservableCollection<LandListeItemViewModel> _LandItems;
        private LandListeItemViewModel _SelectedItem;
        /// <summary>
        /// Number of rows produced by the last completed load, set just before the rows are added.
        /// </summary>
        private int _RecordCount;
        private bool _IsBusy;

        public LandListeViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            _LandItems = new BulkObservableCollection<LandListeItemViewModel>();
            _StammdatenCmc = base.ServiceLocator.GetInstance<IBasisStammdatenCmc>();
            _TaskQueue = new TaskQueue();
            Title = LocalizedResourceProvider.GetString("LandListe_Title",
                                                        typeof(AllgemeinResources).FullName );
            DisableImplicitSave = true;
        }

        public BulkObservableCollection<LandListeItemViewModel> LandItems
        {
            get
            {
                return _LandItems;
            }
            set
            {
                if (_LandItems != value)
                {
                    _LandItems = value;
                    RaisePropertyChanged(() => LandItems);
                }
            }
        }

        public LandListeItemViewModel SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        public int RecordCount
        {
            get
            {
                return _RecordCount;
            }
            set
            {
                if (_RecordCount != value)
                {
                    _RecordCount = value;
                    RaisePropertyChanged(() => RecordCount);
                }
            }
        }

        /// <summary>
        /// Runs on the task queue with the queue's cancellation token. It checks the token three
        /// times: before starting, after the service call and after building the rows. A cancelled
        /// load therefore never touches RecordCount or LandItems, even when the service call itself
        /// has already finished.
        /// </summary>
        private void DatenAufbereiten( CancellationToken token )
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            // SurroundBusyAsync receives this view model, the resource key and type of the loading
            // text, and the work wrapped in ExceptionManager.Process. The returned task is waited
            // on with WaitWithPumping before DatenAufbereiten returns.
            ServiceLocator.GetInstance<IBusyItemManager>()
                .SurroundBusyAsync(
                                   this,
                                   "LandListe_Loading_Text",
                                   typeof(AllgemeinResources).FullName,
                                   () => ExceptionManager.Process(() =>
                                                                  {
                                                                      List<LandPoco> landListe = _StammdatenCmc.GetAllLaender();
                                                                      if (token.IsCancellationRequested)
                                                                      {
                                                                          return;
                                                                      }

                                                                      // Rows are collected in a plain list first, so they
                                                                      // can be handed to LandItems in a single AddRange
                                                                      // call.
                                                                      List<LandListeItemViewModel> items = new List<LandListeItemViewModel>();
                                                                      landListe.AllExecute(land =>
                                                                                           {
                                                                                               LandListeItemViewModel item = new LandListeItemViewModel(ServiceLocator);
                                                                                               item.Initialize(land);
                                                                                               items.Add(item);
                                                                                           });
                                                                      if (token.IsCancellationRequested)
                                                                      {
                                                                          return;
                                                                      }

                                                                      // Example: a result of 240 countries yields 240
                                                                      // rows, RecordCount becomes 240, and all rows are
                                                                      // appended at once. An empty result sets RecordCount
                                                                      // to 0 and adds nothing.
                                                                      this.RecordCount = items.Count;
                                                                      this.LandItems.AddRange(items);
                                                                  }))
                .WaitWithPumping();
        }

        public object SetupParameter { get; set; }

        /// <summary>
        /// Appends a load to the queue and returns the queue's task for it.
        /// </summary>
        public Task SetupAsync()
        {
            return _TaskQueue.AppendAsync(DatenAufbereiten);
        }

        /// <summary>
        /// Uses CancelAppendAsync with an action that clears _StammdatenCmc. The token checks in
        /// DatenAufbereiten let a running load stop early.
        /// </summary>
        public Task TeardownAsync()
        {
            return _TaskQueue.CancelAppendAsync(_ =>
            {
                _StammdatenCmc = null;
            });
        }

        /// <summary>
        /// Saving is possible only when a row is selected and that row holds a LandPoco.
        /// </summary>
        protected override bool InternalCanSave(object parameter)
        {
            if (SelectedObject != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the selected row's LandPoco, or null when nothing is selected. There is no
        /// separate change notification, only the one for SelectedItem.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.LandPoco;
                }

                return null;
            }
            
        }

        #region Implementation of IBusyItem

        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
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
            get
            {
                return LocalizedPropertyContainer.GetValue(() => BusyText);
            }
            set
            {
                LocalizedPropertyContainer.SetValue(() => BusyText, value);
            }
        }

        #endregion

    }  //public class LandListeViewModel : TitledViewModelBase, ISetupTeardown, ISelectedObject, IBusyItem
}  //namespace Daltetec.Pelriro.Client.Modules.Allgemein.Land
