// Stand-in for Basis.Tools.Logging.WacLog: the program's trace log, a TraceSource "WacLog"
// whose listeners come from the .config (system.diagnostics).
using System.Diagnostics;

namespace Basis.Tools.Logging
{
    public static class WacLog
    {
        public static readonly TraceSource Trace = new TraceSource("WacLog", SourceLevels.All);
    }
}
