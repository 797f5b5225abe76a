using System;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    public interface IExceptionManager
    {
        /// <summary>
        /// Behandelt die Ausnahme nach der Richtlinie. Item1: ob der Aufrufer die Ausnahme werfen soll,
        /// Item2: die zu werfende Ausnahme, falls sie ersetzt wurde (sonst null).
        /// </summary>
        Tuple<bool, Exception> RethrowRecommended(Exception exception, ExceptionPolicy policy);

        /// <summary>
        /// Führt die Prüfung aus. Eine Ausnahme wird nach der Richtlinie UserFacing behandelt: mit rethrow geworfen,
        /// wenn die Richtlinie es empfiehlt, sonst ist das Ergebnis false.
        /// </summary>
        bool Process(Func<bool> func, bool rethrow);
    }
}
