/*
 * Writes log entries to one shared TraceSource named Daltetec at all levels, either as formatted
 * text or as the full ToString of an exception.
 */
using System.Diagnostics;
using System.Globalization;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Schreibt Protokolleinträge über System.Diagnostics.Trace (die Listener stellt die .config ein).
    /// </summary>
    public static class LoggingHelper
    {
        private static readonly TraceSource _TraceSource = new TraceSource("Daltetec", SourceLevels.All);

        public static void Write(TraceEventType eventType, string format, params object[] args)
        {
            // Without args the format is written as it is, so braces in a plain message need no
            // escaping; formatting uses the invariant culture.
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            _TraceSource.TraceEvent(eventType, 0, message);
        }

        public static void Write(TraceEventType eventType, System.Exception exception)
        {
            _TraceSource.TraceEvent(eventType, 0, exception.ToString());
        }
    }
}
