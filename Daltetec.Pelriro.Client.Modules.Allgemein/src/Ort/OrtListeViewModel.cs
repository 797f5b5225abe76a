/*
 * Loads all places from the master-data service into OrtItems and exposes the selected row's
 * OrtPoco. SetupAsync queues DatenAufbereiten on the TaskQueue. That method fetches the pocos
 * inside a busy indicator and exception handling, builds one OrtListeItemViewModel per poco and
 * appends them in one step. TeardownAsync runs through the same queue and drops the service
 * reference. Saving depends on a selection that carries a poco.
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

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Ort
{
    /// <summary>	   
    /// Schnittstelle:		OrtListeViewmodel.cs
    /// Beschreibung:		ViewModel: Liste Orte
    /// </summary>
    public class OrtListeViewModel : TitledViewModelBase, ISetupTeardown, ISelectedObject, IBusyItem
    {
        /// <summary>
        /// Reader of the place data; TeardownAsync sets it to null.
        /// </summary>
        private IBasisStammdatenCmc _StammdatenCmc;
        /// <summary>
        /// Runs setup and teardown work and hands DatenAufbereiten its CancellationToken.
        /// </summary>
        private TaskQueue _TaskQueue;
        /// <summary>
        /// Created in the constructor and only appended to by loads. Replacing it through OrtItems
        /// raises PropertyChanged.
        /// </summary>
        private BulkObservableCollection<OrtListeItemViewModel> _OrtItems;
        private OrtListeItemViewModel _SelectedItem;
        /// <summary>
        /// Row count of the latest completed load.
        /// </summary>
        private int _RecordCount;
        private bool _IsBusy;


        public OrtListeViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            _OrtItems = new BulkObservableCollection<OrtListeItemViewModel>();
            _StammdatenCmc = base.ServiceLocator.GetInstance<IBasisStammdatenCmc>();
            _TaskQueue = new TaskQueue();
            Title = LocalizedResourceProvider.GetString("OrtListe_Title",
                                                        typeof(AllgemeinResources).FullName );
            DisableImplicitSave = true;

        }  //public OrtListeViewModel(IServiceLocator serviceLocator):base(serviceLocator)

        public BulkObservableCollection<OrtListeItemViewModel> OrtItems
        {
            get
            {
                return _OrtItems;
            }
            set
            {
                if (_OrtItems != value)
                {
                    _OrtItems = value;
                    RaisePropertyChanged(() => OrtItems);
                }
            }
        }

        public OrtListeItemViewModel SelectedItem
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
        /// Returns early when cancellation was requested before starting, after the GetAllOrte
        /// call, or after all rows were built. Only a load that passes all three checks changes
        /// RecordCount and OrtItems.
        /// </summary>
        private void DatenAufbereiten( CancellationToken token )
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            // The busy manager gets this view model, the OrtListe_Loading_Text key with its
            // resource type, and the work wrapped in ExceptionManager.Process. WaitWithPumping
            // waits on the returned task before DatenAufbereiten returns.
            ServiceLocator
                .GetInstance<IBusyItemManager>()
                .SurroundBusyAsync(
                                   this,
                                   "OrtListe_Loading_Text",
                                   typeof(AllgemeinResources).FullName,
                                   () => ExceptionManager.Process(() =>
                                                                  {
                                                                      List<OrtPoco> ortListe = _StammdatenCmc.GetAllOrte();
                                                                      if (token.IsCancellationRequested)
                                                                      {
                                                                          return;
                                                                      }

                                                                      List<OrtListeItemViewModel> items = new List<OrtListeItemViewModel>();
                                                                      // Each poco becomes one row through Initialize. A
                                                                      // null entry in the list would fail there, because
                                                                      // OrtListeItemViewModel.Initialize does not check
                                                                      // for null.
                                                                      ortListe.AllExecute(ort =>
                                                                                          {
                                                                                              OrtListeItemViewModel item = new OrtListeItemViewModel(ServiceLocator);
                                                                                              item.Initialize(ort);
                                                                                              items.Add(item);
                                                                                          });
                                                                      if (token.IsCancellationRequested)
                                                                      {
                                                                          return;
                                                                      }

                                                                      // Example: 1,200 places give 1,200 rows, RecordCount
                                                                      // 1,200 and a single AddRange. An empty list gives
                                                                      // RecordCount 0 and no new rows.
                                                                      this.RecordCount = items.Count;
                                                                      this.OrtItems.AddRange(items);
                                                                  }))
                .WaitWithPumping();
        }

        public object SetupParameter { get; set; }

        /// <summary>
        /// Queues a load and returns its task; awaiting it tells when the load has filled OrtItems
        /// or stopped on cancellation.
        /// </summary>
        public Task SetupAsync()
        {
            return _TaskQueue.AppendAsync(DatenAufbereiten);
        }

        /// <summary>
        /// Cancels through the queue and appends an action that sets _StammdatenCmc to null,
        /// releasing the service reference.
        /// </summary>
        public Task TeardownAsync()
        {
            return _TaskQueue.CancelAppendAsync(_ =>
            {
                _StammdatenCmc = null;
            });
        }

        /// <summary>
        /// True only while SelectedObject is non-null.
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
        /// The selected row's OrtPoco, or null with no selection. It has no notification of its
        /// own; only SelectedItem raises PropertyChanged.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.OrtPoco;
                }

                return null;
            }
            
        }
        
        #region Implementation of IBusyItem

        /// <summary>
        /// Change-notifying flag of IBusyItem. Nothing in this class sets it, so its value comes
        /// only from callers of the setter.
        /// </summary>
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

        /// <summary>
        /// Stored in LocalizedPropertyContainer instead of a backing field.
        /// </summary>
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

    }  //public class OrtListeViewModel : TitledViewModelBase, ISetupTeardown, ISelectedObject, IBusyItem
}  //namespace Daltetec.Pelriro.Client.Modules.Allgemein.Ort
