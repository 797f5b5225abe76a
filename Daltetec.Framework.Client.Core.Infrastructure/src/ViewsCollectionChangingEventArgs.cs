/*
 * A region reports that a view is about to be added, removed, activated, shown or hidden; a
 * handler may cancel it.
 */
using System.ComponentModel;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class ViewsCollectionChangingEventArgs : CancelEventArgs
    {
        public ViewsCollectionChangingEventArgs(object view)
        {
            View = view;
        }

        public object View { get; private set; }
    }
}
