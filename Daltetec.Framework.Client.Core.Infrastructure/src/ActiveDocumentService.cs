/*
 * Holds the view model of the currently selected document and notifies subscribers when a
 * different one is selected. Handlers are kept on a private event that is exposed through explicit
 * add and remove accessors. The setter raises that event with this service as sender, and handlers
 * read SelectedDocument for the new value.
 */
using System;

#nullable enable
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// The ActiveDocumentService class.
    /// </summary>
    public sealed class ActiveDocumentService : IActiveDocumentService
    {
        private IViewModel? _SelectedDocument;

        /// <summary>
        /// Gets or sets the selected document.
        /// </summary>
        /// <value>The selected document.</value>
        public IViewModel? SelectedDocument
        {
            get { return _SelectedDocument; }
            set
            {
                // Interface types compare by reference, so assigning the same instance again
                // raises nothing.
                if (_SelectedDocument != value)
                {
                    _SelectedDocument = value;
                    _SelectedDocumentChanged.SafeInvoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The selected document changed.
        /// </summary>
        private event EventHandler? _SelectedDocumentChanged;
        /// <summary>
        /// Occurs when [selected document changed].
        /// </summary>
        public event EventHandler? SelectedDocumentChanged
        {
            add { _SelectedDocumentChanged += value; }
            remove { _SelectedDocumentChanged -= value; }
        }
    }
}
