// Stand-in for Tampa.Lists.Base ListWorkItemBase / HeaderedListWorkItem: a document that lists rows
// of its data source in a Basis grid, shows its commands in the shell's menu, toolbar and the grid's
// context menu, and edits rows in a window (New / Edit / Delete, Persist, UpdateRow). The list is
// loaded when the work item is first activated and again on Refresh.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Basis.Windows.Forms.Browser;
using Microsoft.Practices.CompositeUI.Commands;
using Tampa.Framework.Library;
using Tampa.Framework.Library.Commands;
using Tampa.Framework.Library.UI;
using Tampa.Framework.Library.Workspaces;
using Tampa.Lists.Base.Views;
using ResourceAccess = Tampa.Framework.Resources.ResourceAccess;

namespace Tampa.Lists.Base
{
    public abstract class ListWorkItemBase : TampaBaseWorkItem
    {
        private readonly CommandHolderCollection _CommandHolders = new CommandHolderCollection(null);
        private Basis.Windows.Forms.Browser.DataGridView _View;
        private UserControl _ListView;
        private bool _Shown;
        private bool _Loaded;
        private EditWindow _EditWindow;

        /// <summary>The grid of the list.</summary>
        protected Basis.Windows.Forms.Browser.DataGridView View
        {
            get { return _View; }
        }

        /// <summary>The selected rows (the current row if none is selected).</summary>
        protected DataGridRow[] SelectedRows
        {
            get { return _View == null ? new DataGridRow[0] : _View.SelectedRows; }
        }

        protected CommandHolderCollection CommandHolders
        {
            get { return _CommandHolders; }
        }

        /// <summary>The sites a list command is shown at: menu, toolbar and the grid's context menu.</summary>
        protected Collection<string> DefaultUIExtensionSites
        {
            get { return new Collection<string> { TampaShell.WorkItemMenu, TampaShell.WorkItemToolBar, TampaShell.ListContextMenu }; }
        }

        /// <summary>Whether the list needs a financial year of the client to open.</summary>
        public virtual bool CheckFinancialYearExistence
        {
            get { return true; }
        }

        /// <summary>The window info edit views are shown with.</summary>
        protected virtual WindowSmartPartInfo EditSmartPartInfo
        {
            get { return new WindowSmartPartInfo { Title = SmartPartInfo.Title }; }
        }

        public override void OnBuiltUp(string id)
        {
            base.OnBuiltUp(id);
            _View = new Basis.Windows.Forms.Browser.DataGridView { Dock = DockStyle.Fill };
            _View.InitializeLayout += delegate(object sender, InitializeLayoutEventArgs e) { OnInitializeLayout(e); };
            _View.ActiveRowChanged += OnActiveRowChanged;
            _View.RowDoubleClick += delegate { Commands["Edit"].Execute(); };
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            _View.InnerGrid.ContextMenuStrip = contextMenu;
            UIExtensionSiteCollection sites = Services.Get<UIExtensionSiteCollection>();
            if (sites != null)
            {
                sites.RegisterSite(TampaShell.ListContextMenu, contextMenu.Items, true);
            }
            _ListView = CreateListView(_View);
            SmartParts.Add(_ListView, "ListView");
            BuildUpCommands();
        }

        /// <summary>The control shown as the document: here the grid alone.</summary>
        protected virtual UserControl CreateListView(Control grid)
        {
            ListWorkItemView listView = new ListWorkItemView();
            listView.Controls.Add(grid);
            return listView;
        }

        protected virtual void BuildUpCommands()
        {
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "New", "Neu", ResourceAccess.GetIcon("New"), DefaultUIExtensionSites));
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "Edit", "Bearbeiten", ResourceAccess.GetIcon("Edit"), DefaultUIExtensionSites));
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "Delete", "Löschen", ResourceAccess.GetIcon("Delete"), DefaultUIExtensionSites));
            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "SeparatorList1", string.Empty, null, DefaultUIExtensionSites));
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "Copy", "Kopieren", ResourceAccess.GetIcon("Copy"), DefaultUIExtensionSites));
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "Paste", "Einfügen", ResourceAccess.GetIcon("Paste"), DefaultUIExtensionSites));
            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "SeparatorList2", string.Empty, null, DefaultUIExtensionSites));
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "Refresh", "Aktualisieren", ResourceAccess.GetIcon("Refresh"), DefaultUIExtensionSites));
        }

        protected CommandHolder BuildCommand(CommandTypes commandType, string name, string text)
        {
            return BuildCommand(commandType, name, text, null, null, null);
        }

        protected CommandHolder BuildCommand(CommandTypes commandType, string name, string text, Icon icon, IEnumerable<string> extensionSites)
        {
            return BuildCommand(commandType, name, text, icon, extensionSites, null);
        }

        /// <summary>A holder of the command of that name, planned for the sites (with the item type given per site).</summary>
        protected CommandHolder BuildCommand(CommandTypes commandType, string name, string text, Icon icon, IEnumerable<string> extensionSites,
            Collection<CommandTypes> siteCommandTypes)
        {
            CommandHolder holder = new CommandHolder(Commands[name], commandType, text, icon, Services.Get<UIExtensionSiteCollection>());
            int index = 0;
            foreach (string site in extensionSites ?? Enumerable.Empty<string>())
            {
                holder.PlanSite(site, siteCommandTypes != null && index < siteCommandTypes.Count ? siteCommandTypes[index] : commandType);
                index++;
            }
            return holder;
        }

        /// <summary>The source of the grid's rows.</summary>
        protected abstract object PrepareDataSource();

        /// <summary>Loads the list again.</summary>
        public void Refresh()
        {
            _View.DataSource = PrepareDataSource();
            _Loaded = true;
            OnRefreshed();
            ValidateCommandStates();
        }

        protected virtual void OnRefreshed()
        {
        }

        protected virtual void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
        }

        protected void OnActiveRowChanged(object sender, EventArgs e)
        {
            if (_Loaded)
            {
                ValidateCommandStates();
            }
        }

        protected virtual void ValidateCommandStates()
        {
            bool selected = SelectedRows != null && SelectedRows.Length > 0;
            Commands["New"].Status = CommandStatus.Enabled;
            Commands["Edit"].Status = selected ? CommandStatus.Enabled : CommandStatus.Disabled;
            Commands["Delete"].Status = selected ? CommandStatus.Enabled : CommandStatus.Disabled;
            Commands["Copy"].Status = selected ? CommandStatus.Enabled : CommandStatus.Disabled;
            Commands["Paste"].Status = CommandStatus.Disabled;
            Commands["Refresh"].Status = CommandStatus.Enabled;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            if (!_Shown)
            {
                _Shown = true;
                Workspaces[TampaShell.DocumentWorkspace].Show(_ListView, SmartPartInfo);
            }
            if (!_Loaded)
            {
                if (CheckFinancialYearExistence && Cache.Clients.FinancialYears.GetDefault == null)
                {
                    MessageBox.Show("Für den Mandanten ist kein Wirtschaftsjahr angelegt.", SmartPartInfo.Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                Refresh();
            }
        }

        protected virtual void New()
        {
        }

        protected virtual void Edit(DataGridRow[] selectedRows)
        {
        }

        /// <summary>Deletes the rows; true if the list must be loaded again.</summary>
        protected virtual bool Delete(DataGridRow[] selectedRows)
        {
            return false;
        }

        /// <summary>Writes the edited values into the list's row (a DataRow) after a save.</summary>
        protected virtual void UpdateRow(object row)
        {
        }

        /// <summary>Saves the edit view's data; false keeps the view open unchanged.</summary>
        public virtual bool Persist()
        {
            return true;
        }

        /// <summary>Shows an edit view in a window made from EditSmartPartInfo.</summary>
        protected void Show(BaseEditView view)
        {
            DataRow row = null;
            if (!_EditingNew && _View.CurrentRow != null)
            {
                row = _View.CurrentRow.DataRow;
            }
            _EditWindow = new EditWindow(this, view, EditSmartPartInfo, row);
            _EditWindow.Present(Services.Get<Tampa.Framework.Library.Services.IApplicationService>() as IWin32Window);
        }

        protected virtual void OnViewReady(BaseEditView view)
        {
        }

        protected virtual void OnViewClosed(BaseEditView view)
        {
        }

        private bool _EditingNew;

        [CommandHandler("New")]
        public void OnNew(object sender, EventArgs e)
        {
            _EditingNew = true;
            if (_EditWindow != null)
            {
                _EditWindow.Row = null;
            }
            New();
        }

        [CommandHandler("Edit")]
        public void OnEdit(object sender, EventArgs e)
        {
            _EditingNew = false;
            if (_EditWindow != null)
            {
                _EditWindow.Row = _View.CurrentRow != null ? _View.CurrentRow.DataRow : null;
            }
            Edit(SelectedRows);
        }

        [CommandHandler("Delete")]
        public void OnDelete(object sender, EventArgs e)
        {
            if (Delete(SelectedRows))
            {
                Refresh();
            }
        }

        [CommandHandler("Copy")]
        public void OnCopy(object sender, EventArgs e)
        {
            StringBuilder text = new StringBuilder();
            foreach (DataGridRow row in SelectedRows)
            {
                text.AppendLine(string.Join("\t", row.DataRow.ItemArray.Select(v => Convert.ToString(v))));
            }
            if (text.Length > 0)
            {
                Clipboard.SetText(text.ToString());
            }
        }

        internal bool SaveEdit(BaseEditView view, ref DataRow row)
        {
            if (!Persist())
            {
                return false;
            }
            if (row != null)
            {
                UpdateRow(row);
                _View.InnerGrid.Invalidate();
            }
            else
            {
                // A new row: the list reads it from its source again.
                Refresh();
            }
            _EditingNew = false;
            return true;
        }

        internal void Navigate(string command)
        {
            if (_View.Rows.Count == 0)
            {
                return;
            }
            int index = _View.CurrentRow != null ? _View.Rows.IndexOf(_View.CurrentRow) : 0;
            switch (command)
            {
                case "View_NavigateFirst": index = 0; break;
                case "View_NavigatePrevious": index = Math.Max(0, index - 1); break;
                case "View_NavigateNext": index = Math.Min(_View.Rows.Count - 1, index + 1); break;
                case "View_NavigateLast": index = _View.Rows.Count - 1; break;
            }
            _View.ActiveRow = _View.Rows[index];
            _EditingNew = false;
            Edit(new[] { _View.CurrentRow });
            if (_EditWindow != null)
            {
                _EditWindow.Row = _View.CurrentRow.DataRow;
            }
        }

        internal void ViewReady(BaseEditView view)
        {
            OnViewReady(view);
        }

        internal void ViewClosed(BaseEditView view)
        {
            _EditWindow = null;
            SmartParts.Remove(view);
            OnViewClosed(view);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (CommandHolder holder in CommandHolders)
                {
                    holder.RemoveFromAllExtensionSites();
                }
            }
            base.Dispose(disposing);
        }
    }

    public abstract class HeaderedListWorkItem : ListWorkItemBase
    {
        public const string HeaderWorkspace = "ListWorkItem_Header";

        private DeckWorkspace _Header;

        /// <summary>Height of the header above the list.</summary>
        protected virtual int HeaderWorkspaceHeight
        {
            get { return 80; }
        }

        protected override UserControl CreateListView(Control grid)
        {
            UserControl listView = base.CreateListView(grid);
            _Header = new DeckWorkspace { Dock = DockStyle.Top, Height = HeaderWorkspaceHeight };
            listView.Controls.Add(_Header);
            Workspaces.Add(_Header, HeaderWorkspace);
            return listView;
        }

        protected override void OnRefreshed()
        {
            _Header.Height = HeaderWorkspaceHeight;
        }
    }
}

namespace Tampa.Lists.Base.Views
{
    /// <summary>The document a list work item shows: its header (if any) above the grid.</summary>
    public class ListWorkItemView : UserControl
    {
    }
}
