/*
 * Exposes titled child items and the currently selected one.
 */
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IContainerItem
    {
        IEnumerable<ITitledItem> Items { get; }
        ITitledItem SelectedItem { get; }
    }
}
