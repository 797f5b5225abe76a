// Stand-in for the WPF shell: the manager of a window's setup and teardown, which reports Disposed once the
// window's views are torn down and its container is released.
using System;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class SetupTeardownManager
    {
        public event EventHandler Disposed;

        internal void RaiseDisposed()
        {
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }
}
