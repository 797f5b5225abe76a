/*
 * Event data carrying an exception, which is set once in the constructor.
 */
using System;

namespace Daltetec.Framework.Shared.Core
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
