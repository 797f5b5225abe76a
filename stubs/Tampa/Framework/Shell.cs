// Stand-in for the Tampa host's shell: a form with menu, toolbar, the document tabs and a status
// line, over a root CAB work item that offers the database, the application service and the UI
// extension sites. How a host uses it:
//     Database database = new Database("Pelriro");          // connection string name in the .config
//     TampaShell shell = new TampaShell(database);
//     shell.AddWorkItem<ZMWorkitem>(new ContextData { PersonId = 1, Jahr = 2023, MitId = 1 });
//     Application.Run(shell);
// AddWorkItem puts the context into the work item's Items["ContextInformation"], adds the work item
// to the root work item (which builds it up: [CommandHandler] binding, OnBuiltUp) and activates it.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Tampa.Framework.Library.Services;
using Tampa.Framework.Library.Workspaces;
using Tampa.Kernel;

namespace Tampa.Framework.Library.UI
{
    public class TampaShell : Form, IApplicationService
    {
        /// <summary>The menu of the active document's commands.</summary>
        public const string WorkItemMenu = "WorkItemMenu";
        /// <summary>The toolbar of the active document's commands.</summary>
        public const string WorkItemToolBar = "WorkItemToolBar";
        /// <summary>The context menu of a list.</summary>
        public const string ListContextMenu = "ListContextMenu";
        /// <summary>The "Extras" menu.</summary>
        public const string Extras = "Extras";
        /// <summary>The workspace the documents are shown in.</summary>
        public const string DocumentWorkspace = "DocumentWorkspace";

        private readonly WorkItem _RootWorkItem = new WorkItem();
        private readonly TabWorkspace _Documents = new TabWorkspace();
        private readonly ToolStripStatusLabel _Status = new ToolStripStatusLabel();

        public TampaShell(Database database)
        {
            Text = "Finanzbuchhaltung";
            Size = new Size(1100, 720);
            StartPosition = FormStartPosition.CenterScreen;

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&Datei");
            file.DropDownItems.Add(new ToolStripMenuItem("&Drucken", null, delegate { Print(); }, Keys.Control | Keys.P));
            file.DropDownItems.Add(new ToolStripMenuItem("&Eigenschaften...", null, delegate { ShowProperties(); }, Keys.Alt | Keys.Enter));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(new ToolStripMenuItem("&Beenden", null, delegate { Close(); }));
            ToolStripMenuItem workItemMenu = new ToolStripMenuItem("&Bearbeiten");
            ToolStripMenuItem extras = new ToolStripMenuItem("E&xtras");
            ToolStripMenuItem help = new ToolStripMenuItem("&?");
            help.DropDownItems.Add(new ToolStripMenuItem("&Hilfe", null, delegate { ShowHelp(false); }, Keys.F1));
            help.DropDownItems.Add(new ToolStripMenuItem("Hilfe zum &Dokument", null, delegate { ShowHelp(true); }, Keys.Shift | Keys.F1));
            menu.Items.AddRange(new ToolStripItem[] { file, workItemMenu, extras, help });

            ToolStrip toolBar = new ToolStrip();
            toolBar.Items.Add(new ToolStripButton("Drucken", null, delegate { Print(); }) { Name = "Print" });
            toolBar.Items.Add(new ToolStripButton("Eigenschaften", null, delegate { ShowProperties(); }) { Name = "Properties" });
            toolBar.Items.Add(new ToolStripSeparator());

            StatusStrip status = new StatusStrip();
            status.Items.Add(_Status);

            _Documents.Dock = DockStyle.Fill;
            _Documents.SelectedIndexChanged += delegate { ActivateSelected(); };
            Controls.Add(_Documents);
            Controls.Add(toolBar);
            Controls.Add(menu);
            Controls.Add(status);
            MainMenuStrip = menu;

            UIExtensionSiteCollection sites = new UIExtensionSiteCollection();
            sites.RegisterSite(WorkItemMenu, workItemMenu.DropDownItems, true);
            sites.RegisterSite(Extras, extras.DropDownItems, true);
            sites.RegisterSite(WorkItemToolBar, toolBar.Items, false);

            _RootWorkItem.Services.Add<Database>(database);
            _RootWorkItem.Services.Add<IApplicationService>(this);
            _RootWorkItem.Services.Add<UIExtensionSiteCollection>(sites);
            _RootWorkItem.Workspaces.Add(_Documents, DocumentWorkspace);
        }

        /// <summary>The document shown on the selected tab.</summary>
        public TampaBaseWorkItem ActiveWorkItem
        {
            get
            {
                foreach (WorkItem workItem in _RootWorkItem.WorkItems)
                {
                    if (workItem.Status == WorkItemStatus.Active)
                    {
                        return workItem as TampaBaseWorkItem;
                    }
                }
                return null;
            }
        }

        /// <summary>Opens a document: the work item gets the context, is built up and activated.</summary>
        public TWorkItem AddWorkItem<TWorkItem>(ContextData context) where TWorkItem : TampaBaseWorkItem, new()
        {
            TWorkItem workItem = new TWorkItem();
            workItem.Items.Add(context, TampaBaseWorkItem.ContextInformation);
            _RootWorkItem.WorkItems.Add(workItem);
            workItem.Activate();
            return workItem;
        }

        /// <summary>Shows a message in the status line.</summary>
        public void ShowStatus(string text)
        {
            _Status.Text = text;
        }

        public void Print()
        {
            TampaBaseWorkItem workItem = ActiveWorkItem;
            if (workItem != null)
            {
                ShowStatus("Gedruckt in " + workItem.Print());
            }
        }

        public void ShowProperties()
        {
            TampaBaseWorkItem workItem = ActiveWorkItem;
            if (workItem != null)
            {
                workItem.ShowProperties(this);
            }
        }

        public void ShowHelp(bool helpForDocument)
        {
            TampaBaseWorkItem workItem = ActiveWorkItem;
            if (workItem != null)
            {
                workItem.ShowHelp(helpForDocument);
            }
        }

        private void ActivateSelected()
        {
            object part = _Documents.ActiveSmartPart;
            foreach (WorkItem workItem in _RootWorkItem.WorkItems)
            {
                if (workItem.SmartParts.Contains(part))
                {
                    workItem.Activate();
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _RootWorkItem.Dispose();
            base.OnFormClosed(e);
        }
    }
}
