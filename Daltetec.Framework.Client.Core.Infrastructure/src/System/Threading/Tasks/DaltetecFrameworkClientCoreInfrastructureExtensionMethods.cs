/*
 * Blocks until a task finishes while the calling thread's Dispatcher keeps processing messages, so
 * a UI thread still redraws and handles input during the wait. A nested DispatcherFrame is pushed,
 * and a continuation clears its Continue flag once the task ends in any state. After the frame
 * exits, the first overload surfaces failures through Wait and the second hands the task to
 * HandleExceptions with the given exception manager.
 */
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Threading.Tasks;
using System.Windows.Threading;

#nullable enable
namespace System.Threading.Tasks
{
    /// <summary>
    /// The class that contains the extension methods for the Task class.
    /// </summary>
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Waits the with pumping.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <exception cref="ArgumentNullException">task</exception>
        public static void WaitWithPumping(this Task task)
        {
            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            DispatcherFrame nestedFrame = new DispatcherFrame();
            // Passing TaskScheduler.Default runs the continuation on the thread pool, so the frame
            // is released no matter which scheduler is current.
            _ = task.ContinueWith(
                _ => nestedFrame.Continue = false,
                TaskScheduler.Default);

            Dispatcher.PushFrame(nestedFrame);
            // The task has completed by now, so Wait returns at once or throws AggregateException
            // for a faulted or canceled task.
            task.Wait();
        }

        /// <summary>
        /// Waits the with pumping.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="exceptionManager">The exceptionManager.</param>
        /// <exception cref="System.ArgumentNullException">task</exception>
        public static void WaitWithPumping(this Task task, IExceptionManager exceptionManager)
        {
            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            DispatcherFrame nestedFrame = new DispatcherFrame();
            _ = task.ContinueWith(
                _ => nestedFrame.Continue = false,
                TaskScheduler.Default);

            Dispatcher.PushFrame(nestedFrame);
            task.HandleExceptions(exceptionManager);
        }
    }
}
