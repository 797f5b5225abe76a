/*
 * A region manager reports that a region was added or removed.
 */
using System;
using Microsoft.Practices.Composite.Regions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class RegionsCollectionChangedEventArgs : EventArgs
    {
        public RegionsCollectionChangedEventArgs(IRegion region)
        {
            Region = region;
        }

        public IRegion Region { get; private set; }
    }
}
