/*
 * Abstract base for business view models that load their results as a stream: DatenLesen hands a
 * StreamedState and three callbacks to the StreamManager that the subclass creates. The prepare
 * callback builds fresh Items and FilteredItems lists and resets the status bar. The update
 * callback runs off the UI thread and turns each batch of POCOs into view models in parallel,
 * keeping their order, then appends them to Items. The complete callback drops both lists unless
 * the stream finished and queues the final status text, while progress events from the stream
 * manager keep the text and progress bar current. Every status bar change is queued through
 * BackgroundDispatcherService, and the subclass supplies the stream manager, the view model
 * factory and the resource keys for the status text.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
   public abstract class StreamedBusinessApplicationViewModelBase<TService, TPoco, TViewModel> : BusinessApplicationViewModelBase
      where TService : class
   {
      /// <summary>
      /// Null until the first prepare callback, and set back to null when a stream ends without
      /// completing.
      /// </summary>
      private BulkObservableCollection<TViewModel> _Items;
      /// <summary>
      /// Created up front so the constructor can give it a dispatcher before any stream runs.
      /// </summary>
      private BulkObservableCollection<TViewModel> _FilteredItems = new BulkObservableCollection<TViewModel>();
      private IBusyItemManager _BusyItemManager;
      private Stopwatch _Stopwatch = new Stopwatch();
      /// <summary>
      /// Set from the task's TotalItems on each batch and shown in the progress text.
      /// </summary>
      private int _TotalCount;
      /// <summary>
      /// Reset to 0 on prepare; set to the Items count when the state's Update first reports true.
      /// </summary>
      private int _VisibleCount;

      /// <summary>
      /// Called from the base constructor, before the subclass constructor body runs, so the
      /// override must not rely on subclass fields.
      /// </summary>
      protected abstract StreamManagerBase<TService, TPoco> CreateStreamManager();
      /// <summary>
      /// Runs in parallel across a batch, so implementations must tolerate concurrent calls and
      /// should check the token.
      /// </summary>
      protected abstract TViewModel CreateViewModel(CancellationToken token, TPoco poco);
      protected abstract ResourceKey GetResourceKeyForStatusText(ResourceType resourceType);

      protected ProgressStatusBarItemViewModel PocoProgressStatus { get; private set; }
      protected TitledStatusBarItemViewModel StatusText { get; private set; }

      protected BackgroundDispatcherService BackgroundDispatcherService { get; private set; }

      /// <summary>
      /// Stellt den StreamManager für das streamen der POCOs bereit.
      /// </summary>
      protected StreamManagerBase<TService, TPoco> StreamManager { get; private set; }

      /// <summary>
      /// Anzahl der Ergebnisse die nach Beginn des Streamings angezeigt werden.
      /// Der Standardwert ist 500.
      /// </summary>
      public virtual int NotifyCount
      {
         // Passed to StreamedState.Prepare together with each new Items list.
         get { return 500; }
      }
      
      /// <summary>
      /// Definiert, ob das Streaming der Daten komplett abgeschlossen ist.
      /// </summary>
      protected bool IsStreamingDone { get; private set; }

      /// <summary>
      /// Zeigt die Ergebnisse vorschau bis die Streaming-Datenabfrage beendet ist.
      /// </summary>
      public virtual BulkObservableCollection<TViewModel> Items
      {
         get
         {
            return _Items;
         }

         set
         {
            if (_Items != value)
            {
               _Items = value;
               RaisePropertyChanged(() => Items);
            }
         }
      }

      /// <summary>
      /// Stellt die Standard-Ergebnisliste dar.
      /// Bis die Streaming-Datenabfrage beendet ist, wird an Stelle der FilteredItmes Liste die Items-Liste angezeigt.
      /// </summary>
      public BulkObservableCollection<TViewModel> FilteredItems
      {
         get
         {
            return _FilteredItems;
         }

         set
         {
            if (_FilteredItems != value)
            {
               _FilteredItems = value;
               RaisePropertyChanged(() => FilteredItems);
            }
         }
      }

      protected StreamedBusinessApplicationViewModelBase(IServiceLocator serviceLocator)
         : base(serviceLocator)
      {
         // Must be set before InitializeStatusBarItems, which queues all its work on this service.
         BackgroundDispatcherService = serviceLocator.GetInstance<BackgroundDispatcherService>();
         StreamManager = CreateStreamManager();
         StreamManager.ProgressChanged += OnStreamManagerProgressChanged;

         _BusyItemManager = ServiceLocator.GetInstance<IBusyItemManager>();
         FilteredItems.SetDispatcher(ServiceLocator.GetDispatcher());
         InitializeStatusBarItems();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (StreamManager != null)
            {
               StreamManager.ProgressChanged -= OnStreamManagerProgressChanged;
               StreamManager = null;
            }
         }

         base.Dispose(disposing);
      }

      protected override void DatenLesen(CancellationToken token, IEnumerable<IDocumentPropertyViewModel> changedItems)
      {
         // Base reading runs first; streaming is skipped when only properties are requested or the
         // token is already cancelled.
         base.DatenLesen(token, changedItems);

         if (PropertiesOnly)
         {
            return;
         }

         if (token.IsCancellationRequested)
         {
            return;
         }

         //Im Streamingprozess sollte kein Zugriff auf den ServiceLocator erfolgen (macht die Verarbeitung nur langsamer)!
         StreamManager.StreamData(token, new StreamedState(_BusyItemManager, this), StreamingPrepareAction,
            StreamingUpdateAction, StreamingCompleteAction);
      }

      /// <summary>
      /// Aktionen welche vor dem What-Values lesen ausgeführt werden. 
      /// </summary>
      protected virtual void StreamingPrepareAction(object userState, CancellationToken cancellationToken)
      {
         //Busy-Status aktivieren.
         //Die deaktivierung erfolgt in der Complete-Aktion.
         var state = (StreamedState)userState;
         // The increment happens before the cancellation check, so it counts even when preparation
         // stops early.
         state.Increment();

         if (cancellationToken.IsCancellationRequested)
         {
            return;
         }

         _Stopwatch.Start();
         _VisibleCount = 0;

         // Each run gets new collections instead of clearing the old ones, and each must be bound
         // to the UI dispatcher before use.
         Items = new BulkObservableCollection<TViewModel>();
         Items.SetDispatcher(ServiceLocator.GetDispatcher());
         state.Prepare(Items, NotifyCount);

         FilteredItems = new BulkObservableCollection<TViewModel>();
         FilteredItems.SetDispatcher(ServiceLocator.GetDispatcher());

         if (cancellationToken.IsCancellationRequested)
         {
            return;
         }

         // updateOnly = true skips adding the status bar items a second time and only resets their
         // text and progress.
         InitializeStatusBarItems(true);

         // Left unchanged when preparation is cancelled before reaching this line.
         IsStreamingDone = false;
      }

      /// <summary>
      /// Aktion für das auslesen der DB-Ergebnisse im Streamingprozess.
      /// </summary>
      protected virtual void StreamingUpdateAction(object userState, BackgroundDispatcherServiceTask task, IEnumerable<TPoco> pocos)
      {
         // Throws when called on the UI dispatcher thread, because the parallel view model
         // creation must not block the UI.
         if (ServiceLocator.GetDispatcher().CheckAccess())
         {
            throw new InvalidOperationException();
         }

         _TotalCount = task.TotalItems;

         var state = (StreamedState)userState;
         // AsOrdered keeps Items in stream order even though CreateViewModel runs in parallel;
         // ToList forces all creation to finish before AddRange.
         List<TViewModel> viewModels = pocos.AsParallel().AsOrdered().Select(x => CreateViewModel(task.Token, x)).ToList();

         //Items ist BulkObservableCollection (BackgroundDispatcherService-Task ist somit notwendig)
         Items.AddRange(viewModels);

         // When Update reports true, the current count is stored for the progress text and the
         // state is decremented, pairing with the Increment in the prepare callback.
         if (state.Update(Items))
         {
            _VisibleCount = Items.Count;
            state.Decrement();
         }

         // Reports the batch size to the task with an empty action; no other work is queued here.
         task.EnqueueInvoke(viewModels.Count, () => { });
      }

      private void OnStreamManagerProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         var key = GetResourceKeyForStatusText(ResourceType.IsStreaming);
         // Three format arguments: loaded count (0 when Items is null), total count and visible
         // count, e.g. 1200, 5000 and 500.
         StatusText.LocalizedPropertyContainer.SetResourceKeys(() => StatusText.Title, key.Key, key.BaseKey, new object[]
         {
            Items.WhenNotNull(i => i.Count, 0), _TotalCount, _VisibleCount
         });
         // The first progress event switches the bar from indeterminate to the reported
         // percentage.
         PocoProgressStatus.IsIndeterminate = false;
         PocoProgressStatus.Value = e.Percent;
      }

      protected virtual void StreamingCompleteAction(object userState, StreamStatus status)
      {
         // Any status other than Complete discards both lists, so bindings and GetPrintItemsCount
         // then see nothing.
         if (status != StreamStatus.Complete)
         {
            Items = null;
            FilteredItems = null;
         }

         _Stopwatch.Stop();

         var state = (StreamedState)userState;

         // The state is closed and then disposed on every outcome, including cancellation.
         state.Close();
         state.Dispose();

         var resourceType = status == StreamStatus.Complete
               ? ResourceType.StreamingComplete
               : ResourceType.StreamingCancelled;

         ResourceKey key = GetResourceKeyForStatusText(resourceType);

         this.BackgroundDispatcherService.Enqueue(new Action(() =>
         {
            PocoProgressStatus.IsVisible = false;
            // Items is read when the queued action runs, so a discarded list is reported as 0.
            StatusText.LocalizedPropertyContainer.SetResourceKeys(() => StatusText.Title, key.Key, key.BaseKey, new object[] { Items.WhenNotNull(i => i.Count, 0) });
         }));
         this.BackgroundDispatcherService.Enqueue(new Action(UpdateStatusBarItems));

         // Set even when the stream was cancelled, so it marks the end of the stream, not success.
         IsStreamingDone = true;
      }

      /// <summary>
      /// StatusBar-Elemente die auch während des Streamings verwendet werden, erhalten hier ihre Inialisierung.
      /// Es muss auf Threadsicherheit geachtet werden, da das Streaming in einem eigenen Thread gestartet wird.
      /// </summary>
      /// <param name="updateOnly">legt fest, ob es sich um einen ersten Aufruf dieser Methode handelt.</param>
      protected virtual void InitializeStatusBarItems(bool updateOnly = false)
      {
         // On the first call the separator, StatusText and PocoProgressStatus are created inside
         // the queued action, so both properties stay null until that action has run.
         if (!updateOnly)
         {
            this.BackgroundDispatcherService.Enqueue(new Action(() =>
            {
               StatusBarItems.Add(new SeparatorStatusBarViewModel(ServiceLocator));
               StatusText = new TitledStatusBarItemViewModel(ServiceLocator);
               StatusBarItems.Add(StatusText);
               PocoProgressStatus = new ProgressStatusBarItemViewModel(ServiceLocator);
               StatusBarItems.Add(PocoProgressStatus);
            }));
         }

         if (DocumentPropertiesAccepted)
         {
            // The key is resolved on the calling thread; only the property changes are queued.
            ResourceKey key = GetResourceKeyForStatusText(ResourceType.Initialize);
            this.BackgroundDispatcherService.Enqueue(new Action(() =>
            {
               StatusText.IsVisible = true;
               // Shows the initialize text and a fresh indeterminate bar with range 0 to 100;
               // otherwise both items are hidden.
               StatusText.LocalizedPropertyContainer.SetResourceKeys(() => StatusText.Title, key.Key, key.BaseKey);
            }));
            this.BackgroundDispatcherService.Enqueue(new Action(() =>
            {
               PocoProgressStatus.IsIndeterminate = true;
               PocoProgressStatus.IsVisible = true;
               PocoProgressStatus.Minimum = 0.0;
               PocoProgressStatus.Maximum = 100.0;
               PocoProgressStatus.Value = 0.0;
            }));
         }
         else
         {
            this.BackgroundDispatcherService.Enqueue(new Action(() =>
               {
                  StatusText.IsVisible = false;
                  PocoProgressStatus.IsVisible = false;
               }));
         }
      }

      /// <summary>
      /// Liefert aus dem Streaming-Items (<see cref="Items"/> und/oder <see cref="FilteredItems"/> die aktual angezeigte Anzahl an Ergebnissen.
      /// Bis das Streaming-Prozess beendet ist, sind in den <see cref="FilteredItems"/> noch keine Ergebnisse vorhanden. 
      /// </summary>
      /// <returns>Tuple&lt;BasisCount, ExtentedCount&gt;</returns>
      protected override Tuple<int, int> GetPrintItemsCount(ReportTemplateType reportTemplateType)
      {
         // Returns (FilteredItems count, Items count), each 0 when the list is null; during
         // streaming with 800 loaded this gives (0, 800).
         return Tuple.Create(FilteredItems.WhenNotNull(i => i.Count, 0), Items.WhenNotNull(i => i.Count, 0));
      }

      protected override void Teardown()
      {
         base.Teardown();
      }
   }
}
