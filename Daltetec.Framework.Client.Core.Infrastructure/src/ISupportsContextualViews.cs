/*
 * Declares a source of contextual views, each given as two strings, a Guid and an action that
 * takes the view and its view model.
 */
using System;
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISupportsContextualViews
    {
        IEnumerable<Tuple<string, string, Guid, Action<IView, IViewModel>>> CreateContextualViews();
    }
}
