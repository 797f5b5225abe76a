// Stand-in for Basis.Windows.Forms.Browser.DataGridView (the product's list grid): a caption over
// a WinForms DataGridView, fed by a DataGridSourceBase. Setting DataSource reads the rows, builds
// band 0 from the columns, raises InitializeLayout (hide, align, format, appearance rules), then
// shows them; Rows, ActiveRow and SelectedRows give the rows to the caller, DefaultCommands the
// exports (xls, csv, printer, preview).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Basis.Windows.Forms.Browser
{
    public class DataGridView : UserControl
    {
        private readonly System.Windows.Forms.DataGridView _Grid;
        private readonly System.Windows.Forms.Label _Caption;
        private readonly Dictionary<DataRow, DataGridRow> _RowMap = new Dictionary<DataRow, DataGridRow>();
        private readonly Dictionary<DataRow, List<AppliedAppearance>> _Appearances = new Dictionary<DataRow, List<AppliedAppearance>>();
        private object _DataSource;
        private DataGridSourceBase _Source;
        private DataTable _Table;
        private DataGridBandCollection _Bands;
        private DataGridRowCollection _Rows;
        private DataGridRow _LastActiveRow;
        private string _RowFilter;
        private bool _CaptionSet;

        public event EventHandler<InitializeLayoutEventArgs> InitializeLayout;

        public event EventHandler ActiveRowChanged;

        /// <summary>A data row was double-clicked (or Enter pressed on it).</summary>
        public event EventHandler RowDoubleClick;

        public DataGridView()
        {
            _Caption = new System.Windows.Forms.Label
            {
                Dock = DockStyle.Top,
                Height = 22,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold),
                BackColor = SystemColors.ActiveCaption,
                ForeColor = SystemColors.ActiveCaptionText,
                Visible = false
            };
            _Grid = new System.Windows.Forms.DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                ReadOnly = true,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                RowHeadersWidth = 24,
                BackgroundColor = SystemColors.Window
            };
            _Grid.CellFormatting += Grid_CellFormatting;
            _Grid.CurrentCellChanged += (s, e) => RaiseActiveRowChanged();
            _Grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) RowDoubleClick?.Invoke(this, EventArgs.Empty); };
            _Grid.KeyDown += Grid_KeyDown;
            Controls.Add(_Grid);
            Controls.Add(_Caption);
            DefaultCommands = new DefaultCommandCollection(this);
        }

        /// <summary>A DataGridSourceBase, or a DataTable, DataSet or list of objects; setting it reads and shows the rows.</summary>
        public object DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                _Source = value as DataGridSourceBase ?? (value == null ? null : new DataGridSourceObject(value));
                LoadData();
            }
        }

        /// <summary>The rows read from the data source, in its order; null before a source is set.</summary>
        public DataGridRowCollection Rows => _Rows;

        public DataGridBandCollection Bands => _Bands;

        public DataGridRow ActiveRow
        {
            get { return ToRow(_Grid.CurrentRow); }
            set
            {
                System.Windows.Forms.DataGridViewRow gridRow = value == null ? null : FindGridRow(value);
                if (gridRow != null)
                {
                    _Grid.CurrentCell = gridRow.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                }
            }
        }

        public DataGridRow CurrentRow => ActiveRow;

        /// <summary>The selected rows in the order shown; the active row when none is selected.</summary>
        public DataGridRow[] SelectedRows
        {
            get
            {
                DataGridRow[] selected = _Grid.SelectedRows.Cast<System.Windows.Forms.DataGridViewRow>()
                                              .OrderBy(r => r.Index).Select(ToRow).Where(r => r != null).ToArray();
                if (selected.Length == 0 && ActiveRow != null)
                {
                    selected = new[] { ActiveRow };
                }
                return selected;
            }
        }

        public bool MultiSelect
        {
            get { return _Grid.MultiSelect; }
            set { _Grid.MultiSelect = value; }
        }

        public bool ShowCaption
        {
            get { return _Caption.Visible; }
            set { _Caption.Visible = value; }
        }

        /// <summary>Caption text; the source's title unless set.</summary>
        public string Caption
        {
            get { return _Caption.Text; }
            set { _Caption.Text = value; _CaptionSet = true; }
        }

        /// <summary>A DataView filter expression; rows it excludes are hidden and IsFilteredOut.</summary>
        public string RowFilter
        {
            get { return _RowFilter; }
            set
            {
                _RowFilter = value;
                if (_Table != null)
                {
                    _Table.DefaultView.RowFilter = value ?? string.Empty;
                }
            }
        }

        public DefaultCommandCollection DefaultCommands { get; }

        /// <summary>The WinForms grid that shows the rows.</summary>
        public System.Windows.Forms.DataGridView InnerGrid => _Grid;

        internal bool IsFilteredOut(DataGridRow row)
        {
            if (string.IsNullOrEmpty(_RowFilter) || _Table == null)
            {
                return false;
            }
            return !_Table.DefaultView.Cast<DataRowView>().Any(v => v.Row == row.DataRow);
        }

        /// <summary>The rows in the order the grid shows them (sorted, filtered).</summary>
        public IEnumerable<DataGridRow> DisplayedRows
        {
            get
            {
                if (_Table == null)
                {
                    return Enumerable.Empty<DataGridRow>();
                }
                return _Table.DefaultView.Cast<DataRowView>().Select(v => _RowMap[v.Row]);
            }
        }

        private void LoadData()
        {
            _RowMap.Clear();
            _Appearances.Clear();
            _LastActiveRow = null;
            _Grid.DataSource = null;
            _Grid.Columns.Clear();
            if (_Source == null)
            {
                _Table = null;
                _Bands = null;
                _Rows = null;
                return;
            }

            _Table = _Source.GetData();
            DataGridBand band = new DataGridBand(_Table);
            _Bands = new DataGridBandCollection(new[] { band });
            List<DataGridRow> rows = new List<DataGridRow>();
            foreach (DataRow dataRow in _Table.Rows)
            {
                DataGridRow row = new DataGridRow(this, band, dataRow, rows.Count);
                rows.Add(row);
                _RowMap[dataRow] = row;
            }
            _Rows = new DataGridRowCollection(rows);
            if (!_CaptionSet)
            {
                _Caption.Text = _Source.Title;
            }

            InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(_Bands));

            EvaluateAppearanceRules(band, rows);
            BuildGridColumns(band);
            _Table.DefaultView.RowFilter = _RowFilter ?? string.Empty;
            _Grid.DataSource = _Table.DefaultView;
            RaiseActiveRowChanged();
        }

        private void BuildGridColumns(DataGridBand band)
        {
            foreach (DataGridColumn column in band.Columns)
            {
                DataGridViewColumn gridColumn = column.DataType == typeof(bool)
                    ? (DataGridViewColumn)new DataGridViewCheckBoxColumn()
                    : new DataGridViewTextBoxColumn();
                gridColumn.Name = column.Key;
                gridColumn.DataPropertyName = column.Key;
                gridColumn.HeaderText = column.Caption;
                gridColumn.Visible = !column.Hidden;
                gridColumn.SortMode = DataGridViewColumnSortMode.Automatic;
                gridColumn.DefaultCellStyle.Alignment = ToContentAlignment(column.Alignment);
                gridColumn.DefaultCellStyle.Format = column.Format ?? string.Empty;
                if (column.Width > 0)
                {
                    gridColumn.Width = column.Width;
                }
                else
                {
                    gridColumn.Width = ContentWidth(column);
                }
                _Grid.Columns.Add(gridColumn);
            }
        }

        /// <summary>Width of the header and of the first rows' values as shown.</summary>
        private int ContentWidth(DataGridColumn column)
        {
            Font font = _Grid.Font;
            int width = TextRenderer.MeasureText(column.Caption ?? string.Empty, font).Width + 20;
            foreach (DataGridRow row in _Rows.Take(200))
            {
                width = Math.Max(width, TextRenderer.MeasureText(column.FormatValue(row.Cells[column.Key].Value), font).Width + 10);
            }
            return Math.Min(width, 400);
        }

        /// <summary>Asks each rule about each row once, right after the layout, and keeps the colours it gave.</summary>
        private void EvaluateAppearanceRules(DataGridBand band, IEnumerable<DataGridRow> rows)
        {
            if (band.AppearanceRules.Count == 0)
            {
                return;
            }
            foreach (DataGridRow row in rows)
            {
                foreach (IAppearanceRule rule in band.AppearanceRules)
                {
                    if (rule.MeetsCriteria(row))
                    {
                        List<AppliedAppearance> list;
                        if (!_Appearances.TryGetValue(row.DataRow, out list))
                        {
                            _Appearances[row.DataRow] = list = new List<AppliedAppearance>();
                        }
                        list.Add(new AppliedAppearance
                        {
                            CellKey = rule.Objective == AppearanceObjective.Cell ? rule.ObjectiveCellKey : null,
                            BackColor = rule.BackColor,
                            ForeColor = rule.ForeColor,
                            FontBold = rule.FontBold,
                            StrikeThrough = rule.StrikeThrough
                        });
                    }
                }
            }
            _Table.AcceptChanges();
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DataGridRow row = ToRow(_Grid.Rows[e.RowIndex]);
            List<AppliedAppearance> list;
            if (row == null || !_Appearances.TryGetValue(row.DataRow, out list))
            {
                return;
            }
            string columnKey = _Grid.Columns[e.ColumnIndex].Name;
            foreach (AppliedAppearance appearance in list)
            {
                if (appearance.CellKey != null && !string.Equals(appearance.CellKey, columnKey, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (appearance.BackColor.HasValue)
                {
                    e.CellStyle.BackColor = appearance.BackColor.Value;
                }
                if (appearance.ForeColor.HasValue)
                {
                    e.CellStyle.ForeColor = appearance.ForeColor.Value;
                }
                if (appearance.FontBold.HasValue || appearance.StrikeThrough.HasValue)
                {
                    Font font = e.CellStyle.Font ?? _Grid.Font;
                    FontStyle style = font.Style;
                    if (appearance.FontBold.HasValue)
                    {
                        style = appearance.FontBold.Value ? style | FontStyle.Bold : style & ~FontStyle.Bold;
                    }
                    if (appearance.StrikeThrough.HasValue)
                    {
                        style = appearance.StrikeThrough.Value ? style | FontStyle.Strikeout : style & ~FontStyle.Strikeout;
                    }
                    e.CellStyle.Font = new Font(font, style);
                }
            }
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && ActiveRow != null)
            {
                e.Handled = true;
                RowDoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }

        private void RaiseActiveRowChanged()
        {
            DataGridRow active = ActiveRow;
            if (!ReferenceEquals(active, _LastActiveRow))
            {
                _LastActiveRow = active;
                ActiveRowChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private DataGridRow ToRow(System.Windows.Forms.DataGridViewRow gridRow)
        {
            DataRowView view = gridRow?.DataBoundItem as DataRowView;
            DataGridRow row;
            return view != null && _RowMap.TryGetValue(view.Row, out row) ? row : null;
        }

        private System.Windows.Forms.DataGridViewRow FindGridRow(DataGridRow row)
        {
            return _Grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>()
                        .FirstOrDefault(r => (r.DataBoundItem as DataRowView)?.Row == row.DataRow);
        }

        private static DataGridViewContentAlignment ToContentAlignment(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Right: return DataGridViewContentAlignment.MiddleRight;
                case HorizontalAlignment.Center: return DataGridViewContentAlignment.MiddleCenter;
                default: return DataGridViewContentAlignment.MiddleLeft;
            }
        }

        private class AppliedAppearance
        {
            public string CellKey;
            public Color? BackColor;
            public Color? ForeColor;
            public bool? FontBold;
            public bool? StrikeThrough;
        }
    }
}
