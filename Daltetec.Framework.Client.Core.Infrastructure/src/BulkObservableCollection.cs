/*
 * An ObservableCollection for large amounts of items: AddRange and RemoveRange announce a whole
 * range at once (or as Reset where the consumer cannot take ranges), SuspendNotifications holds
 * back all announcements until the last token is disposed and then announces one Reset, and with a
 * dispatcher set, announcements made on another thread are raised on the dispatcher's thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class BulkObservableCollection<T> : ObservableCollection<T>, IBulkCollection
    {
        private Dispatcher _Dispatcher;
        /// <summary>
        /// Counts the open suspend tokens. Tokens nest, and notifications return only when the
        /// count is back to zero.
        /// </summary>
        private int _SuspendCount;
        /// <summary>
        /// Set when a collection change was swallowed during suspension, so Resume raises its
        /// single Reset only if something changed.
        /// </summary>
        private bool _ChangedWhileSuspended;

        public BulkObservableCollection()
        {
        }

        public BulkObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// A null dispatcher turns marshalling off; IsMarshallingEnabled can also be switched off
        /// later while the dispatcher stays set.
        /// </summary>
        public void SetDispatcher(Dispatcher dispatcher)
        {
            _Dispatcher = dispatcher;
            IsMarshallingEnabled = dispatcher != null;
        }

        public bool IsMarshallingEnabled { get; set; }

        /// <summary>
        /// Ob AddRange/RemoveRange eine Bereichsmeldung (statt Reset) auslösen.
        /// </summary>
        public bool SupportsRangeNotification { get; set; }

        public bool IsNotificationsSuspended
        {
            get { return _SuspendCount > 0; }
        }

        /// <summary>
        /// Example: with two tokens out, disposing the first leaves the count at 1 and raises
        /// nothing. Disposing the second brings it to 0 and raises Count, Item[] and Reset if
        /// anything changed meanwhile.
        /// </summary>
        public IDisposable SuspendNotifications()
        {
            Interlocked.Increment(ref _SuspendCount);
            return new SuspendToken(this);
        }

        /// <summary>
        /// The input is read once into a list. Items are added to Items directly, bypassing the
        /// per-item events. startIndex is the old Count, so adding 3 items to 5 announces an Add at
        /// index 5.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            List<T> items = collection.ToList();
            if (items.Count == 0)
            {
                return;
            }

            CheckReentrancy();
            int startIndex = Count;
            foreach (T item in items)
            {
                Items.Add(item);
            }

            OnRangeChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, startIndex));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            // Where(Items.Remove) removes items while the list is built and keeps only those
            // actually found. Each input entry removes one occurrence, so a value given twice
            // removes two copies. If nothing was found, no event is raised.
            List<T> items = collection.Where(Items.Remove).ToList();
            if (items.Count == 0)
            {
                return;
            }

            CheckReentrancy();
            // Entfernte Elemente liegen nicht zusammenhängend; eine Bereichsmeldung ohne Index trägt nur
            // eine Liste, die WPF nicht annimmt, daher Reset.
            OnRangeChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        void IBulkCollection.AddRange(IEnumerable collection)
        {
            AddRange(collection.Cast<T>());
        }

        void IBulkCollection.RemoveRange(IEnumerable collection)
        {
            RemoveRange(collection.Cast<T>());
        }

        private void OnRangeChanged(NotifyCollectionChangedEventArgs rangeArgs)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // Count and Item[] are raised as the base class does for single changes. The range
            // arguments are passed on only when SupportsRangeNotification is set; otherwise
            // consumers get Reset.
            OnCollectionChanged(SupportsRangeNotification ? rangeArgs : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (IsNotificationsSuspended)
            {
                _ChangedWhileSuspended = true;
                return;
            }

            Raise(() => base.OnCollectionChanged(e));
        }

        /// <summary>
        /// Property changes are dropped rather than recorded, since Resume raises Count and Item[]
        /// itself.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (IsNotificationsSuspended)
            {
                return;
            }

            Raise(() => base.OnPropertyChanged(e));
        }

        private void Raise(Action raise)
        {
            // Invoke runs synchronously at Send priority, so the calling thread waits until all
            // handlers have run on the dispatcher's thread.
            if (IsMarshallingEnabled && _Dispatcher != null && !_Dispatcher.CheckAccess())
            {
                _Dispatcher.Invoke(DispatcherPriority.Send, raise);
            }
            else
            {
                raise();
            }
        }

        private void Resume()
        {
            if (Interlocked.Decrement(ref _SuspendCount) == 0 && _ChangedWhileSuspended)
            {
                _ChangedWhileSuspended = false;
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private sealed class SuspendToken : IDisposable
        {
            private BulkObservableCollection<T> _Owner;

            public SuspendToken(BulkObservableCollection<T> owner)
            {
                _Owner = owner;
            }

            public void Dispose()
            {
                // Exchange clears the owner atomically, so disposing a token twice decrements the
                // count only once.
                BulkObservableCollection<T> owner = Interlocked.Exchange(ref _Owner, null);
                if (owner != null)
                {
                    owner.Resume();
                }
            }
        }
    }
}
