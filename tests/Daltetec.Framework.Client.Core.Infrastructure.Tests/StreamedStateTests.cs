/*
 * Follows a StreamedState through a chunked load into a BulkObservableCollection while a screen
 * shows busy. The handler adds 1 for each Reset and 100 for any other change, so the total proves
 * that only Reset notifications were sent.
 */
using System.Collections.Specialized;
using Xunit;

namespace Daltetec.Framework.Client.Core.Infrastructure.Tests
{
    public class StreamedStateTests
    {
        private sealed class Screen : IBusyItem
        {
            public bool IsBusy { get; set; }

            public string BusyText { get; set; }
        }

        [Fact]
        public void ShowsBusyAndHoldsNotificationsBackUntilTheFirstItemsAreIn()
        {
            var host = new Host();
            var screen = new Screen();
            var items = new BulkObservableCollection<int>();
            int resets = 0;
            items.CollectionChanged += (s, e) => resets += e.Action == NotifyCollectionChangedAction.Reset ? 1 : 100;
            var state = new StreamedState(host.BusyItemManager, screen);

            state.Increment();
            state.Increment();
            state.Prepare(items, 2);
            Assert.True(screen.IsBusy);
            Assert.Equal("Daten werden geladen ...", screen.BusyText);

            // With one item, below the 2 passed to Prepare, Update returns false and nothing is
            // raised.
            items.AddRange(new[] { 1 });
            Assert.False(state.Update(items));
            Assert.Equal(0, resets);

            // With three items Update returns true and one Reset is raised. Notifications stay
            // suspended afterwards, and after two Increments and one Decrement the screen is still
            // busy.
            items.AddRange(new[] { 2, 3 });
            Assert.True(state.Update(items));
            state.Decrement();
            Assert.Equal(1, resets);
            Assert.True(items.IsNotificationsSuspended);
            Assert.True(screen.IsBusy);

            items.AddRange(new[] { 4 });
            // Close raises the final Reset, resumes notifications and clears the busy state.
            state.Close();

            Assert.Equal(2, resets);
            Assert.False(items.IsNotificationsSuspended);
            Assert.False(screen.IsBusy);
        }
    }
}
