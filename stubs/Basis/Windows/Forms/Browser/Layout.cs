// Stand-in for the layout model of the Basis grid (Basis.Windows.Forms.Browser): bands with columns
// and appearance rules, rows and cells, handed to InitializeLayout before the rows are shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Basis.Windows.Forms.Browser
{
    public enum AppearanceObjective
    {
        Row,
        Cell
    }

    /// <summary>A rule that colours a row, or one cell of it, when the row meets its criteria.</summary>
    public interface IAppearanceRule
    {
        Color? BackColor { get; }
        Color? ForeColor { get; }
        bool? FontBold { get; }
        bool? StrikeThrough { get; }
        AppearanceObjective Objective { get; }
        string ObjectiveCellKey { get; }
        bool MeetsCriteria(DataGridRow row);
    }

    public class DataGridColumn
    {
        internal DataGridColumn(DataColumn dataColumn)
        {
            Key = dataColumn.ColumnName;
            DataType = dataColumn.DataType;
            Caption = dataColumn.ColumnName;
            Alignment = IsNumeric(DataType) ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            Format = DataType == typeof(decimal) || DataType == typeof(double) || DataType == typeof(float) ? "N2" : null;
        }

        public string Key { get; }

        public Type DataType { get; }

        /// <summary>Header text (the column name unless set).</summary>
        public string Caption { get; set; }

        public bool Hidden { get; set; }

        public bool Visible
        {
            get { return !Hidden; }
            set { Hidden = !value; }
        }

        public HorizontalAlignment Alignment { get; set; }

        /// <summary>.NET format string for the values ("#", "N2", "dd.MM.yyyy", ...).</summary>
        public string Format { get; set; }

        /// <summary>Width in pixels; 0 sizes the column to its content.</summary>
        public int Width { get; set; }

        /// <summary>The value as the grid shows it.</summary>
        public string FormatValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(Format) && value is IFormattable formattable)
            {
                return formattable.ToString(Format, System.Globalization.CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
        }

        internal static bool IsNumeric(Type type)
        {
            return type == typeof(decimal) || type == typeof(double) || type == typeof(float) || type == typeof(int)
                   || type == typeof(long) || type == typeof(short) || type == typeof(byte);
        }
    }

    public class DataGridColumnCollection : IEnumerable<DataGridColumn>
    {
        private readonly List<DataGridColumn> _Columns = new List<DataGridColumn>();

        internal void Add(DataGridColumn column) => _Columns.Add(column);

        public int Count => _Columns.Count;

        public DataGridColumn this[int index] => _Columns[index];

        public DataGridColumn this[string key]
        {
            get
            {
                return _Columns.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase))
                       ?? throw new KeyNotFoundException("The grid has no column '" + key + "'.");
            }
        }

        public bool Exists(string key) => _Columns.Any(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<DataGridColumn> GetEnumerator() => _Columns.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DataGridBand
    {
        internal DataGridBand(DataTable table)
        {
            Key = table.TableName;
            foreach (DataColumn column in table.Columns)
            {
                Columns.Add(new DataGridColumn(column));
            }
        }

        public string Key { get; }

        public DataGridColumnCollection Columns { get; } = new DataGridColumnCollection();

        public Collection<IAppearanceRule> AppearanceRules { get; } = new Collection<IAppearanceRule>();

        /// <summary>The columns shown, in their order.</summary>
        public IEnumerable<DataGridColumn> VisibleColumns => Columns.Where(c => !c.Hidden);
    }

    public class DataGridBandCollection : ReadOnlyCollection<DataGridBand>
    {
        internal DataGridBandCollection(IList<DataGridBand> bands) : base(bands)
        {
        }
    }

    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(DataGridBandCollection bands)
        {
            Bands = bands;
        }

        public DataGridBandCollection Bands { get; }
    }

    public class DataGridCell
    {
        private readonly DataGridRow _Row;

        internal DataGridCell(DataGridRow row, DataGridColumn column)
        {
            _Row = row;
            Column = column;
        }

        public DataGridColumn Column { get; }

        public string Key => Column.Key;

        /// <summary>The cell's value (null for NULL); setting it writes the row's data.</summary>
        public object Value
        {
            get
            {
                object value = _Row.DataRow[Column.Key];
                return value is DBNull ? null : value;
            }
            set
            {
                DataColumn column = _Row.DataRow.Table.Columns[Column.Key];
                object stored = value ?? DBNull.Value;
                if (value != null && !column.DataType.IsInstanceOfType(value))
                {
                    stored = Convert.ChangeType(value, column.DataType, System.Globalization.CultureInfo.CurrentCulture);
                }
                _Row.DataRow[Column.Key] = stored;
            }
        }

        public string Text => Column.FormatValue(Value);
    }

    public class DataGridCellCollection : IEnumerable<DataGridCell>
    {
        private readonly DataGridRow _Row;
        private readonly DataGridBand _Band;

        internal DataGridCellCollection(DataGridRow row, DataGridBand band)
        {
            _Row = row;
            _Band = band;
        }

        public int Count => _Band.Columns.Count;

        public DataGridCell this[string key] => new DataGridCell(_Row, _Band.Columns[key]);

        public DataGridCell this[int index] => new DataGridCell(_Row, _Band.Columns[index]);

        public IEnumerator<DataGridCell> GetEnumerator() => _Band.Columns.Select(c => new DataGridCell(_Row, c)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DataGridRow
    {
        internal DataGridRow(DataGridView owner, DataGridBand band, DataRow dataRow, int index)
        {
            Owner = owner;
            Band = band;
            DataRow = dataRow;
            Index = index;
            Cells = new DataGridCellCollection(this, band);
        }

        public DataGridView Owner { get; }

        public DataGridBand Band { get; }

        public DataRow DataRow { get; }

        /// <summary>Position in the data source.</summary>
        public int Index { get; }

        public DataGridCellCollection Cells { get; }

        /// <summary>Every row of this grid holds data (there are no group or summary rows).</summary>
        public bool IsDataRow => true;

        /// <summary>True when the grid's row filter hides the row.</summary>
        public bool IsFilteredOut => Owner != null && Owner.IsFilteredOut(this);
    }

    public class DataGridRowCollection : ReadOnlyCollection<DataGridRow>
    {
        internal DataGridRowCollection(IList<DataGridRow> rows) : base(rows)
        {
        }
    }
}
