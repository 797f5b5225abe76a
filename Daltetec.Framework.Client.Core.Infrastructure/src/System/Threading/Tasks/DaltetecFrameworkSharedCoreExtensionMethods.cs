/*
 * Hands the exceptions of a finished task to the exception manager.
 */
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace System.Threading.Tasks
{
    public static class DaltetecFrameworkSharedCoreExtensionMethods
    {
        /// <summary>
        /// Wartet auf die Aufgabe; Ausnahmen gehen nach der allgemeinen Richtlinie an den exceptionManager
        /// und werden geworfen, wenn er es empfiehlt.
        /// </summary>
        public static void HandleExceptions(this Task task, IExceptionManager exceptionManager)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException aggregateException)
            {
                foreach (Exception exception in aggregateException.Flatten().InnerExceptions)
                {
                    Tuple<bool, Exception> result = exceptionManager.RethrowRecommended(exception, ExceptionPolicy.General);
                    if (result.Item1)
                    {
                        throw result.Item2 ?? exception;
                    }
                }
            }
        }
    }
}
