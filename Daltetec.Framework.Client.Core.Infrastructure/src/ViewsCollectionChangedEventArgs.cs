/*
 * A region reports that a view was added, removed, activated, shown or hidden.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class ViewsCollectionChangedEventArgs : EventArgs
    {
        public ViewsCollectionChangedEventArgs(object view)
        {
            View = view;
        }

        public object View { get; private set; }
    }
}
