// Stand-in for Tampa.Kernel.Views.ListWindowBase: a window with a toolbar and a Basis grid that
// lists what a derived window supplies, either as a grid source (PrepareDataSource) or as a
// DataSet (PrepareDataSet); New/Edit buttons and a double-click call ShowEditDialog.
using System;
using System.Data;
using System.Windows.Forms;
using Basis.Windows.Forms.Browser;
using ResourceAccess = Tampa.Framework.Resources.ResourceAccess;

namespace Tampa.Kernel.Views
{
    [Flags]
    public enum DisplayedButtons
    {
        None = 0,
        New = 1,
        Edit = 2,
        Refresh = 4,
        All = New | Edit | Refresh
    }

    public class ListWindowBase : Form
    {
        protected ToolStrip ctlToolStrip;
        protected Basis.Windows.Forms.Browser.DataGridView dataGridView1;
        private readonly ToolStripButton _New;
        private readonly ToolStripButton _Edit;
        private readonly ToolStripButton _Refresh;
        private DisplayedButtons _DisplayedButtons = DisplayedButtons.All;
        private bool _Loaded;

        public ListWindowBase()
        {
            ClientSize = new System.Drawing.Size(640, 400);
            StartPosition = FormStartPosition.CenterParent;
            ctlToolStrip = new ToolStrip { Name = "ctlToolStrip" };
            _New = new ToolStripButton("Neu", ResourceAccess.GetIcon("New").ToBitmap(), delegate { ShowEditDialog(true); }) { Name = "buttonNew" };
            _Edit = new ToolStripButton("Bearbeiten", ResourceAccess.GetIcon("Edit").ToBitmap(), delegate { ShowEditDialog(false); }) { Name = "buttonEdit" };
            _Refresh = new ToolStripButton("Aktualisieren", ResourceAccess.GetIcon("Refresh").ToBitmap(), delegate { InitializeGridData(); }) { Name = "buttonRefresh" };
            ctlToolStrip.Items.AddRange(new ToolStripItem[] { _New, _Edit, _Refresh });

            dataGridView1 = new Basis.Windows.Forms.Browser.DataGridView { Name = "dataGridView1", Dock = DockStyle.Fill };
            dataGridView1.RowDoubleClick += delegate { ShowEditDialog(false); };

            Controls.Add(dataGridView1);
            Controls.Add(ctlToolStrip);
        }

        /// <summary>Which of the standard buttons the toolbar shows.</summary>
        public DisplayedButtons DisplayedToolstripButtons
        {
            get { return _DisplayedButtons; }
            set
            {
                _DisplayedButtons = value;
                _New.Visible = (value & DisplayedButtons.New) != 0;
                _Edit.Visible = (value & DisplayedButtons.Edit) != 0;
                _Refresh.Visible = (value & DisplayedButtons.Refresh) != 0;
            }
        }

        /// <summary>Loads the grid from the derived window's data.</summary>
        public void InitializeGridData()
        {
            dataGridView1.DataSource = PrepareDataSource();
            _Loaded = true;
        }

        /// <summary>The grid's source; by default the first table of PrepareDataSet.</summary>
        protected virtual DataGridSourceBase PrepareDataSource()
        {
            DataSet dataSet = PrepareDataSet();
            return dataSet == null ? null : new DataGridSourceObject(dataSet, Text);
        }

        protected virtual DataSet PrepareDataSet()
        {
            return null;
        }

        /// <summary>Opens the editor of a new (newSet) or the active row.</summary>
        protected virtual void ShowEditDialog(bool newSet)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!_Loaded)
            {
                InitializeGridData();
            }
        }
    }
}
