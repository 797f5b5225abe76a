/*
 * Loads every bank through IBankCmc and shows each one as a BankDialogItemViewModel row, exposing
 * the chosen row's BankPoco as the dialog result. SetupAsync queues the load on a lazily created
 * task queue. The load runs inside the busy manager's busy indicator and checks the queue's
 * cancellation token before and after the query and before filling the grid. TeardownAsync queues
 * the release of the data service, and Dispose releases the queue itself, after which no new queue
 * is created.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.Bank;
using Daltetec.Framework.Shared.Core;
using Microsoft.Practices.ServiceLocation;


namespace Daltetec.Pelriro.Client.Modules.Allgemein.Bank
{
    public class BankDialogViewModel : TitledViewModelBase, ISelectedObject, IBusyItem, ISetupTeardown, IDisposable
    {
        /// <summary>
        /// Fetched once from the service locator in the constructor and cleared by TeardownAsync.
        /// </summary>
        private IBankCmc _BankCmc;
        private BulkObservableCollection<BankDialogItemViewModel> _BankItems;
        private int _RecordCount;
        private BankDialogItemViewModel _SelectedItem;
        private bool _IsBusy;
        /// <summary>
        /// Set by DisposeTaskQueue; once it is true, the TaskQueue getter stops creating a queue
        /// and returns null.
        /// </summary>
        private bool _IsSetupTeardownDisposed;
        private ITaskQueue _TaskQueue;

        public BankDialogViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            this.BankItems = new BulkObservableCollection<BankDialogItemViewModel>();
            _BankCmc = base.ServiceLocator.GetInstance<IBankCmc>();
            this.Title = this.LocalizedResourceProvider.GetString("BankListe_Title", typeof(AllgemeinResources).FullName);
            this.DisableImplicitSave = true;
        }

        public BulkObservableCollection<BankDialogItemViewModel> BankItems
        {
            get { return this._BankItems; }
            set
            {
                if (this._BankItems != value)
                {
                    this._BankItems = value;
                    this.RaisePropertyChanged(() => this.BankItems);
                }
            }
        }

        public int RecordCount
        {
            get { return this._RecordCount; }
            set
            {
                if (this._RecordCount != value)
                {
                    this._RecordCount = value;
                    this.RaisePropertyChanged(() => this.RecordCount);
                }
            }
        }

        public BankDialogItemViewModel SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                if(this._SelectedItem != value)
                {
                    this._SelectedItem = value;
                    this.RaisePropertyChanged(() => SelectedItem);
                }
            }
            
        }

        /// <summary>
        /// The task queue runs this method and supplies the token. If the token is already
        /// cancelled, the load is skipped entirely, including the busy indicator. Otherwise the
        /// busy-wrapped work is waited on through WaitWithPumping before the method returns.
        /// </summary>
        private void DatenAufbereiten(CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }
            // busy setzen
            ServiceLocator.GetInstance<IBusyItemManager>().SurroundBusyAsync(this,
                 "BankListe_Loading_Text", typeof(AllgemeinResources).FullName, () =>
                 {
                     ExceptionManager.Process(() =>
                     {

                         // Datenbank Abfrage
                         List<BankPoco> pocos = this._BankCmc.GetAllBanken();
                         // If cancellation arrives during the database query, its result is
                         // discarded and the grid and RecordCount stay unchanged.
                         if (token.IsCancellationRequested)
                         {
                             return;
                         }
                         // Daten für das Grid aufbereiten
                         List<BankDialogItemViewModel> bankenViewModel = new List<BankDialogItemViewModel>();
                         // Each poco becomes a fresh item view model. The items are collected in a
                         // local list first, so the bound collection is touched only once, by
                         // AddRange.
                         pocos.AllExecute(bank =>
                         {
                             BankDialogItemViewModel viewModel = new BankDialogItemViewModel(ServiceLocator);
                             viewModel.Initialize(bank);
                             bankenViewModel.Add(viewModel);
                         });

                         if (token.IsCancellationRequested)
                         {
                             return;
                         }

                         // In Grid zuweisen
                         this.RecordCount = bankenViewModel.Count;
                         this.BankItems.AddRange(bankenViewModel);
                     });
                 }).
                 WaitWithPumping();
        }

        public Task SetupAsync()
        {
            // The load goes through the same TaskQueue as teardown, which passes it the
            // cancellation token checked in DatenAufbereiten.
            return this.TaskQueue.AppendAsync(new Action<CancellationToken>(DatenAufbereiten));
        }

        public Task TeardownAsync()
        {
            // The queued step drops _BankCmc. Only the constructor assigns it, so this instance
            // cannot query banks again afterwards.
            return this.TaskQueue.CancelAppendAsync(new Action<CancellationToken>(token =>
            {
                this._BankCmc = null;
            }));
        }

        protected override bool InternalCanSave(object parameter)
        {
            // SelectedObject is null when nothing is selected or when the selected item never
            // received a poco, and either case blocks saving.
            return SelectedObject != null;
        }

        public object SelectedObject
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.BankPoco;
                }
                return null;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose(false) does nothing, because the queue is released only on the disposing
            // path.
            this.DisposeTaskQueue(disposing);
        }
        #endregion IDisposable

        #region IBusyItem

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    this.RaisePropertyChanged(() => IsBusy);
                }
            }
        }

        public string BusyText
        {
            get { return this.LocalizedPropertyContainer.GetValue(() => this.BusyText); }
            set { this.LocalizedPropertyContainer.SetValue(() => this.BusyText, value); }
        }
        #endregion IBusyItem

        /// <summary>
        /// Gets or sets setup parameter.
        /// </summary>
        public object SetupParameter { get; set; }

        #region TaskQueue

        protected ITaskQueue TaskQueue
        {
            get
            {
                // The queue is created on first use and subscribed to Error. After
                // DisposeTaskQueue has run, the flag blocks re-creation and callers get null.
                if (this._IsSetupTeardownDisposed == false && this._TaskQueue == null)
                {
                    this._TaskQueue = new Daltetec.Framework.Shared.Core.TaskQueue();
                    this._TaskQueue.Error += OnTaskQueueError;
                }
                return this._TaskQueue;
            }
        }

        protected void DisposeTaskQueue(bool disposing)
        {
            if (disposing)
            {
                // The flag is set before the queue is released, so a later TaskQueue access does
                // not build a new queue.
                this._IsSetupTeardownDisposed = true;

                if (this._TaskQueue != null)
                {
                    // The handler is detached before disposal, so the disposed queue keeps no
                    // reference back to this view model.
                    _TaskQueue.Error -= OnTaskQueueError;
                    ((IDisposable)this._TaskQueue).Dispose();
                    this._TaskQueue = null;
                }
            }
        }

        protected virtual void OnTaskQueueError(object sender, Daltetec.Framework.Shared.Core.ErrorEventArgs e)
        {
            Exception exception = e.Error;
            // Errors pass through two policies in turn, technical first and then user-facing, and
            // each may substitute a different exception in Item2. The error is rethrown only if
            // both policies recommend rethrowing; otherwise it ends here.
            var result = ExceptionManager.RethrowRecommended(exception, Daltetec.Framework.Shared.Core.SharedFunctions.ExceptionPolicy.Technical);
            if (result.Item1)
            {
                exception = result.Item2 ?? exception;
                result = ExceptionManager.RethrowRecommended(exception, Daltetec.Framework.Shared.Core.SharedFunctions.ExceptionPolicy.UserFacing);
                if (result.Item1)
                {
                    exception = result.Item2 ?? exception;
                    throw exception;
                }
            }
        }

        #endregion TaskQueue

    }

}
