/*
 * Marks an IBusyItem as busy around work. IncreaseBusyness takes resource keys for the busy text,
 * returns a TaskScheduler, and pairs with DecreaseBusyness for the same item. The
 * SurroundBusyAsync overloads wrap either a synchronous Action or a task-returning Func and return
 * a Task to await. Two of these overloads also take the text keys.
 */
using System;
using System.Threading.Tasks;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IBusyItemManager
    {
        TaskScheduler IncreaseBusyness(IBusyItem busyItem, string busyTextResourceKey, string busyTextResourceBaseKey);

        void DecreaseBusyness(IBusyItem busyItem);

        Task SurroundBusyAsync(IBusyItem busyItem, Action asyncAction);

        Task SurroundBusyAsync(IBusyItem busyItem, Func<Task> asyncAction);

        Task SurroundBusyAsync(IBusyItem busyItem, string busyTextResourceKey, string busyTextResourceBaseKey, Action asyncAction);

        Task SurroundBusyAsync(IBusyItem busyItem, string busyTextResourceKey, string busyTextResourceBaseKey, Func<Task> asyncAction);
    }
}
