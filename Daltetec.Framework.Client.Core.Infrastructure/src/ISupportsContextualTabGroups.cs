/*
 * Declares a view model that builds its contextual ribbon tab groups for a given ribbon.
 */
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISupportsContextualTabGroups : IViewModel
    {
        IEnumerable<IRibbonContextualTabGroup> CreateRibbonContextualTabGroups(IRibbon ribbon);
    }
}
