// Stand-in for Tampa.Framework.Library.TampaBaseWorkItem: the CAB work item of a Tampa document,
// with its database, document cache and properties, and the host's print, help and property
// dialog for it.
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Tampa.Framework.Library.Services;
using Tampa.Framework.Library.UI;
using Tampa.Framework.Library.WorkItemProperties;
using Tampa.Kernel;
using Tampa.Kernel.Services;
using Tampa.Print;
using Tampa.Print.Interfaces;

namespace Tampa.Framework.Library
{
    public abstract class TampaBaseWorkItem : WorkItem
    {
        public const string ContextInformation = "ContextInformation";

        private readonly PropertyContainer _Properties = new PropertyContainer();
        private DocumentCache _Cache;

        public Database Database
        {
            get { return Services.Get<Database>(); }
        }

        public DocumentCache Cache
        {
            get
            {
                if (_Cache == null)
                {
                    _Cache = new DocumentCache(Database, Items.Get<ContextData>(ContextInformation), Services);
                }
                return _Cache;
            }
        }

        public PropertyContainer Properties
        {
            get { return _Properties; }
        }

        public virtual ISmartPartInfo SmartPartInfo
        {
            get { return new SmartPartInfo(GetType().Name, string.Empty); }
        }

        public override void OnBuiltUp(string id)
        {
            base.OnBuiltUp(id);
            ISupportsProperties supportsProperties = this as ISupportsProperties;
            if (supportsProperties != null)
            {
                // Reading the defaults adds the work item's properties to its container.
                PropertyList defaults = supportsProperties.DefaultProperties;
                ContextData context = Items.Get<ContextData>(ContextInformation);
                if (context != null)
                {
                    supportsProperties.ApplyPersonDefaults(context.PersonId);
                }
            }
        }

        /// <summary>The sections printed for the document.</summary>
        public virtual List<ISection> GetPrintData()
        {
            return new List<ISection>();
        }

        protected virtual HelpContext GetDefaultHelpContext(bool helpForDocumentCalled)
        {
            return null;
        }

        /// <summary>Prints the document: the sections are written to a file; returns its name.</summary>
        public string Print()
        {
            return PrintService.Print(SmartPartInfo.Title, GetPrintData());
        }

        /// <summary>Shows the help for the document or, from its property dialog, for the page.</summary>
        public void ShowHelp(bool helpForDocumentCalled)
        {
            HelpService.ShowHelp(GetDefaultHelpContext(helpForDocumentCalled));
        }

        internal HelpContext DefaultHelpContext(bool helpForDocumentCalled)
        {
            return GetDefaultHelpContext(helpForDocumentCalled);
        }

        /// <summary>Shows the property dialog if the work item has property pages; true when it was accepted.</summary>
        public bool ShowProperties(IWin32Window owner)
        {
            ISupportsProperties supportsProperties = this as ISupportsProperties;
            if (supportsProperties == null)
            {
                return false;
            }
            using (PropertyDialog dialog = new PropertyDialog(this, supportsProperties))
            {
                return dialog.ShowDialog(owner) == DialogResult.OK;
            }
        }
    }
}
