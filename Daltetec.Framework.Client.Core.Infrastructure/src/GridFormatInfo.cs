/*
 * Plain data holders that describe a grid's layout and formatting. GridFormatInfo carries font,
 * style, colour and value-format settings, most of them nullable, and the column, cell, row and
 * group classes inherit these settings and add their own position or content. GridInfo is the root
 * that ties them together, with the column lists, the items and an export context. The classes
 * hold no logic, so whoever fills and reads them decides what each value means.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using Telerik.Windows.Controls.GridView;

    public class GridFormatInfo
    {
        public FontFamily FontFamily { get; set; }

        public double? FontSize { get; set; }

        public bool? IsBold { get; set; }

        public bool? IsItalic { get; set; }

        public UnderlineType? UnterlineType { get; set; }

        public Color? ForeColor { get; set; }

        public Color? BackColor { get; set; }

        public string ValueFormat { get; set; }

        public object DataContext { get; set; }
    }

    public class GridColumnInfo : GridFormatInfo
    {
        public string ColumnName { get; set; }

        public int ColumnIndex { get; set; }

        public string DataFormatString { get; set; }

        public Type DataType { get; set; }

        public bool IsVisible { get; set; }
    }

    public class GridCellInfo : GridFormatInfo
    {
        public int ColumnIndex { get; set; }

        public object Value { get; set; }
    }

    public class GridRowInfo : GridFormatInfo
    {
        public int RowIndex { get; set; }

        public IEnumerable<GridCellInfo> Cells { get; set; }
    }

    /// <summary>
    /// Groups nest: Children holds the sub-groups and Rows holds the rows under this group, which
    /// is identified by GroupedColumn and its Value.
    /// </summary>
    public class GridGroupInfo : GridFormatInfo
    {
        public GridColumnInfo GroupedColumn { get; set; }

        public IEnumerable<GridGroupInfo> Children { get; set; }

        public IEnumerable<GridRowInfo> Rows { get; set; }

        public object Value { get; set; }
    }

    public class GridInfo
    {
        public bool IsGrouping { get; set; }

        public IEnumerable<GridColumnInfo> Columns { get; set; }

        public IEnumerable<GridColumnInfo> GroupedColumns { get; set; }

        public IEnumerable<GridFormatInfo> Items { get; set; }

        public IExport ExportableDataContext { get; set; }

        public string Name { get; set; }
    }
}
