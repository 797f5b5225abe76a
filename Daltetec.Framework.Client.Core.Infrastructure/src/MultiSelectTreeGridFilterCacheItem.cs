/*
 * One filtered column of the multi-select tree grid: the getter of the row property and the value
 * filtered for.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class MultiSelectTreeGridFilterCacheItem
    {
        public MultiSelectTreeGridFilterCacheItem(Delegate getPropertyDelegate)
        {
            GetPropertyDelegate = getPropertyDelegate;
        }

        public Delegate GetPropertyDelegate { get; private set; }

        public object FilterValue { get; set; }
    }
}
