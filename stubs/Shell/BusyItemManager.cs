// Stand-in for the WPF shell's busy indicator service (IBusyItemManager of the host program): counts
// the busy requests per item; while the count is above zero the item is busy and shows the localized
// busy text of the latest request.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Shell
{
    public class BusyItemManager : IBusyItemManager
    {
        private readonly ILocalizedResourceProvider _LocalizedResourceProvider;
        private readonly Dictionary<IBusyItem, int> _Counts = new Dictionary<IBusyItem, int>();

        public BusyItemManager(ILocalizedResourceProvider localizedResourceProvider)
        {
            _LocalizedResourceProvider = localizedResourceProvider;
        }

        public TaskScheduler IncreaseBusyness(IBusyItem busyItem, string busyTextResourceKey, string busyTextResourceBaseKey)
        {
            lock (_Counts)
            {
                int count;
                _Counts.TryGetValue(busyItem, out count);
                _Counts[busyItem] = count + 1;
                busyItem.IsBusy = true;
                if (busyTextResourceKey != null)
                {
                    busyItem.BusyText = _LocalizedResourceProvider.GetString(busyTextResourceKey, busyTextResourceBaseKey);
                }
            }

            return TaskScheduler.Default;
        }

        public void DecreaseBusyness(IBusyItem busyItem)
        {
            lock (_Counts)
            {
                int count;
                if (!_Counts.TryGetValue(busyItem, out count))
                {
                    return;
                }

                if (count > 1)
                {
                    _Counts[busyItem] = count - 1;
                    return;
                }

                _Counts.Remove(busyItem);
                busyItem.IsBusy = false;
                busyItem.BusyText = null;
            }
        }

        public Task SurroundBusyAsync(IBusyItem busyItem, Action asyncAction)
        {
            return SurroundBusyAsync(busyItem, null, null, asyncAction);
        }

        public Task SurroundBusyAsync(IBusyItem busyItem, Func<Task> asyncAction)
        {
            return SurroundBusyAsync(busyItem, null, null, asyncAction);
        }

        public Task SurroundBusyAsync(IBusyItem busyItem, string busyTextResourceKey, string busyTextResourceBaseKey, Action asyncAction)
        {
            return SurroundBusyAsync(busyItem, busyTextResourceKey, busyTextResourceBaseKey, () => Task.Run(asyncAction));
        }

        public Task SurroundBusyAsync(IBusyItem busyItem, string busyTextResourceKey, string busyTextResourceBaseKey, Func<Task> asyncAction)
        {
            IncreaseBusyness(busyItem, busyTextResourceKey, busyTextResourceBaseKey);
            Task task;
            try
            {
                task = asyncAction();
            }
            catch
            {
                DecreaseBusyness(busyItem);
                throw;
            }

            return task.ContinueWith(t =>
            {
                DecreaseBusyness(busyItem);
                return t;
            }, TaskScheduler.Default).Unwrap();
        }
    }
}
