// Stand-in for the DevExpress grid FormUStVA uses (DevExpress.XtraGrid.GridControl with its
// GridView and GridColumns) over a read-only WinForms DataGridView: assigning DataSource makes one
// column per public property of the rows (or per column of a DataTable); captions and display
// formats of the columns, and CustomDrawCell's appearance, apply on screen, in the text/CSV exports
// and in printing (through IPrintable for PrintableComponentLink).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        internal GridColumn(string fieldName, Type columnType, int index)
        {
            FieldName = fieldName;
            ColumnType = columnType;
            Caption = fieldName;
            AbsoluteIndex = index;
        }

        public string FieldName { get; }

        public Type ColumnType { get; }

        public int AbsoluteIndex { get; }

        private string _Caption;

        /// <summary>The on-screen column that shows this one (its header follows Caption).</summary>
        internal System.Windows.Forms.DataGridViewColumn View { get; set; }

        public string Caption
        {
            get { return _Caption; }
            set
            {
                _Caption = value;
                if (View != null)
                {
                    View.HeaderText = value;
                }
            }
        }

        public bool Visible { get; set; } = true;

        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public override string ToString() => Caption;
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> _Columns = new List<GridColumn>();

        internal void Clear() => _Columns.Clear();

        internal void Add(GridColumn column) => _Columns.Add(column);

        public int Count => _Columns.Count;

        public GridColumn this[int index] => _Columns[index];

        /// <summary>The column of the field; null when there is none.</summary>
        public GridColumn this[string fieldName] => _Columns.FirstOrDefault(c => c.FieldName == fieldName);

        public IEnumerator<GridColumn> GetEnumerator() => _Columns.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class AppearanceObject
    {
        public Color BackColor { get; set; } = Color.Empty;

        public Color ForeColor { get; set; } = Color.Empty;

        public Font Font { get; set; }
    }

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, object cellValue, string displayText)
        {
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = displayText;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public object CellValue { get; }

        public string DisplayText { get; set; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public bool Handled { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public GridControl GridControl { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class OptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class OptionsPrint
    {
        public bool ExpandAllDetails { get; set; }
    }

    /// <summary>The table view: columns, the rows' values by row handle (= row index), custom cell drawing and exports.</summary>
    public class GridView : BaseView
    {
        private readonly List<Func<object, object>> _Getters = new List<Func<object, object>>();
        private IList _Rows = new object[0];

        public event RowCellCustomDrawEventHandler CustomDrawCell;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public OptionsBehavior OptionsBehavior { get; } = new OptionsBehavior();

        public OptionsPrint OptionsPrint { get; } = new OptionsPrint();

        public int RowCount => _Rows.Count;

        /// <summary>Makes the columns and rows of a list of objects, a DataTable/DataView or a DataSet's first table.</summary>
        internal void Bind(object dataSource)
        {
            // Every binding clears and rebuilds the columns, so captions, formats and visibility
            // set before assigning DataSource are lost. DevExpress creates columns from the source
            // only when the view has none, and existing columns keep their settings.
            Columns.Clear();
            _Getters.Clear();
            if (dataSource is DataSet dataSet)
            {
                dataSource = dataSet.Tables.Count > 0 ? dataSet.Tables[0] : null;
            }
            if (dataSource is DataTable table)
            {
                dataSource = table.DefaultView;
            }
            if (dataSource is DataView view)
            {
                foreach (DataColumn column in view.Table.Columns)
                {
                    string name = column.ColumnName;
                    Columns.Add(new GridColumn(name, column.DataType, Columns.Count));
                    _Getters.Add(row => ((DataRowView)row)[name]);
                }
                _Rows = view.Cast<DataRowView>().ToList();
                return;
            }
            IEnumerable items = dataSource as IEnumerable ?? new object[0];
            List<object> rows = items.Cast<object>().ToList();
            Type itemType = items.GetType().GetInterfaces().Concat(new[] { items.GetType() })
                                 .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                                 .Select(i => i.GetGenericArguments()[0]).FirstOrDefault(t => t != typeof(object))
                            ?? rows.FirstOrDefault()?.GetType();
            if (itemType != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(itemType).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable))
                {
                    Columns.Add(new GridColumn(property.Name, property.PropertyType, Columns.Count));
                    _Getters.Add(row => property.GetValue(row));
                }
            }
            _Rows = rows;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            if (column == null || rowHandle < 0 || rowHandle >= _Rows.Count)
            {
                return null;
            }
            object value = _Getters[column.AbsoluteIndex](_Rows[rowHandle]);
            // DBNull becomes null in this stub, while DevExpress returns DBNull.Value for a null
            // field of a DataTable row.
            return value is DBNull ? null : value;
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            return GetRowCellValue(rowHandle, Columns[fieldName]);
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            return column.DisplayFormat.Format(GetRowCellValue(rowHandle, column));
        }

        public IEnumerable<GridColumn> VisibleColumns => Columns.Where(c => c.Visible);

        /// <summary>Asks CustomDrawCell how the cell looks.</summary>
        internal RowCellCustomDrawEventArgs DrawCell(int rowHandle, GridColumn column)
        {
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(rowHandle, column, GetRowCellValue(rowHandle, column), GetRowCellDisplayText(rowHandle, column));
            // Handled is never read here: the handler's display text and appearance are always
            // used. In DevExpress, setting Handled means the handler painted the cell itself, and
            // the default painting is skipped.
            CustomDrawCell?.Invoke(this, args);
            return args;
        }

        /// <summary>Tab-separated text with a header line, values as shown.</summary>
        public void ExportToText(string filePath)
        {
            WriteSeparated(filePath, "\t", false);
        }

        /// <summary>CSV with the culture's list separator and a header line, values as shown.</summary>
        public void ExportToCsv(string filePath)
        {
            WriteSeparated(filePath, CultureInfo.CurrentCulture.TextInfo.ListSeparator, true);
        }

        private void WriteSeparated(string filePath, string separator, bool quote)
        {
            GridColumn[] columns = VisibleColumns.ToArray();
            StringBuilder text = new StringBuilder();
            Func<string, string> field = value => quote && (value.Contains(separator) || value.Contains("\"") || value.Contains("\n"))
                ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
            text.AppendLine(string.Join(separator, columns.Select(c => field(c.Caption ?? string.Empty))));
            for (int row = 0; row < RowCount; row++)
            {
                text.AppendLine(string.Join(separator, columns.Select(c => field(GetRowCellDisplayText(row, c)))));
            }
            File.WriteAllText(filePath, text.ToString(), Encoding.UTF8);
        }
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>The grid control: shows its MainView's columns and rows in a WinForms DataGridView.</summary>
    public class GridControl : UserControl, ISupportInitialize, DevExpress.XtraPrinting.IPrintable
    {
        private readonly System.Windows.Forms.DataGridView _Grid;
        private object _DataSource;

        public GridControl()
        {
            // The grid is always read-only, and OptionsBehavior.Editable is not consulted. In
            // DevExpress, cells can be edited while Editable is true, which is its default.
            _Grid = new System.Windows.Forms.DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                RowHeadersVisible = false,
                BackgroundColor = SystemColors.Window,
                VirtualMode = true
            };
            _Grid.CellValueNeeded += Grid_CellValueNeeded;
            _Grid.CellFormatting += Grid_CellFormatting;
            Controls.Add(_Grid);
        }

        public GridView MainView { get; set; }

        public object MenuManager { get; set; }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        /// <summary>Setting it makes the view's columns and shows the rows.</summary>
        public object DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                MainView.Bind(value);
                RefreshDataSource();
            }
        }

        /// <summary>Shows the view's columns (captions and formats as set now) and rows again.</summary>
        public void RefreshDataSource()
        {
            // Only the on-screen columns and the row count are rebuilt from the view. The rows
            // stay the list captured by the last Bind, so items added to the source afterwards
            // don't appear. DevExpress's RefreshDataSource makes the grid read its source again.
            _Grid.Rows.Clear();
            _Grid.Columns.Clear();
            foreach (GridColumn column in MainView.VisibleColumns)
            {
                // Clicking a header never sorts in this stub, unlike DevExpress's grid, which by
                // default sorts a column when its header is clicked.
                DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn
                {
                    Name = column.FieldName,
                    HeaderText = column.Caption,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                    Tag = column
                };
                if (IsNumeric(column.ColumnType))
                {
                    gridColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                column.View = gridColumn;
                _Grid.Columns.Add(gridColumn);
            }
            _Grid.RowCount = MainView.RowCount;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // The display formats are set after binding, so size the columns when shown.
                _Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            GridColumn column = (GridColumn)_Grid.Columns[e.ColumnIndex].Tag;
            e.Value = MainView.GetRowCellDisplayText(e.RowIndex, column);
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            GridColumn column = (GridColumn)_Grid.Columns[e.ColumnIndex].Tag;
            RowCellCustomDrawEventArgs look = MainView.DrawCell(e.RowIndex, column);
            e.Value = look.DisplayText;
            e.FormattingApplied = true;
            if (!look.Appearance.BackColor.IsEmpty)
            {
                e.CellStyle.BackColor = look.Appearance.BackColor;
            }
            if (!look.Appearance.ForeColor.IsEmpty)
            {
                e.CellStyle.ForeColor = look.Appearance.ForeColor;
            }
            if (look.Appearance.Font != null)
            {
                e.CellStyle.Font = look.Appearance.Font;
            }
        }

        DevExpress.XtraPrinting.PrintTable DevExpress.XtraPrinting.IPrintable.CreatePrintTable()
        {
            GridColumn[] columns = MainView.VisibleColumns.ToArray();
            DevExpress.XtraPrinting.PrintTable table = new DevExpress.XtraPrinting.PrintTable(
                columns.Select(c => c.Caption).ToArray(),
                columns.Select(c => IsNumeric(c.ColumnType)).ToArray());
            for (int row = 0; row < MainView.RowCount; row++)
            {
                RowCellCustomDrawEventArgs[] cells = columns.Select(c => MainView.DrawCell(row, c)).ToArray();
                table.Rows.Add(cells.Select(c => new DevExpress.XtraPrinting.PrintCell(c.CellValue, c.DisplayText, c.Appearance.BackColor)).ToArray());
            }
            return table;
        }

        private static bool IsNumeric(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(decimal) || type == typeof(double) || type == typeof(float) || type == typeof(int) || type == typeof(long) || type == typeof(short);
        }
    }
}
