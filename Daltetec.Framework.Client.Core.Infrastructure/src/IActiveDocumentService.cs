/*
 * Selected document view model plus a change event. The EventHandler carries no value, so handlers
 * re-read SelectedDocument.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IActiveDocumentService
    {
        IViewModel SelectedDocument { get; }

        event EventHandler SelectedDocumentChanged;
    }
}
