/*
 * Counts outstanding load steps against one busy item and controls when a bulk collection's change
 * notifications are suspended. Increment and Decrement raise and lower the busy indicator in
 * pairs. Close releases both suspension tokens and decrements until the count is back at zero.
 * Prepare suspends notifications and records a threshold. Update is then called as items arrive:
 * once the collection reaches the threshold it lifts that first suspension and takes a fresh one
 * if the collection is not already suspended. Every public method is synchronized on the instance,
 * so these steps never interleave across threads.
 */
using System;
using System.Runtime.CompilerServices;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class StreamedState: IDisposable
    {
        #region Public Constructors

        public StreamedState(IBusyItemManager busyItemManager, IBusyItem busyItem)
        {
            _BusyItem = busyItem;
            _BusyItemManager = busyItemManager;
        }

        #endregion Public Constructors

        #region Public Methods

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Increment()
        {
            _Count++;
            // Each call adds one level of busyness with the loading text resource, so each
            // Increment needs a matching Decrement to clear the indicator.
            _BusyItemManager.IncreaseBusyness(_BusyItem, "DatenLaden_Text", "Daltetec.Framework.Client.Core.Infrastructure.ManualDefinedResources");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Decrement()
        {
            _Count--;
            _BusyItemManager.DecreaseBusyness(_BusyItem);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Close()
        {
            if (_PrepareNotificationsToken != null)
            {
                _PrepareNotificationsToken.Dispose();
                _PrepareNotificationsToken = null;
            }

            if (_NotificationsToken != null)
            {
                _NotificationsToken.Dispose();
                _NotificationsToken = null;
            }

            // Goes through Decrement so the busy manager gets one DecreaseBusyness call for every
            // unmatched Increment, e.g. a count of 3 gives three calls; a count at or below zero
            // gives none.
            while (_Count > 0)
            {
                Decrement();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Prepare(IBulkCollection c, int notifyCount)
        {
            _PrepareNotificationsToken = c.SuspendNotifications();
            _NotifyCount = notifyCount;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Update(IBulkCollection c)
        {
            // Below the threshold nothing changes, and the suspension taken in Prepare stays in
            // place.
            if (c.Count < _NotifyCount)
            {
                return false;
            }

            if (_PrepareNotificationsToken != null)
            {
                _PrepareNotificationsToken.Dispose();
                _PrepareNotificationsToken = null;
            }

            // True is returned only when this call took a new suspension; if the collection still
            // reports suspended after the Prepare token is released, no token is taken and false
            // is returned.
            if (!c.IsNotificationsSuspended)
            {
                _NotificationsToken = c.SuspendNotifications();
                return true;
            }

            return false;
        }

        #endregion Public Methods

        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing always goes through Close, so tokens are released and the busy count
                // unwinds exactly as with an explicit Close.
                Close();
            }
        }

        #endregion Protected Methods

        #region Private Fields

        private IBusyItemManager _BusyItemManager;
        private IBusyItem _BusyItem;
        private int _Count;
        private IDisposable _NotificationsToken;
        private IDisposable _PrepareNotificationsToken;
        private int _NotifyCount;

        #endregion Private Fields

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
