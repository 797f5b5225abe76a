using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace System
{
    public static class DaltetecFrameworkSharedCoreSharedFunctionsExtensionMethods
    {
        /// <summary>
        /// Führt action aus. Eine Ausnahme wird nach der Richtlinie UserFacing behandelt und nur geworfen,
        /// wenn die Richtlinie es empfiehlt.
        /// </summary>
        public static void Process(this IExceptionManager exceptionManager, Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Tuple<bool, Exception> recommendation = exceptionManager.RethrowRecommended(exception, ExceptionPolicy.UserFacing);
                if (recommendation.Item1)
                {
                    if (recommendation.Item2 == null)
                    {
                        throw;
                    }

                    throw recommendation.Item2;
                }
            }
        }
    }
}
