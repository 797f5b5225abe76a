// Stand-in for the default commands of the Basis grid (Basis.Windows.Forms.Browser): export of the
// shown columns and rows to an Excel file (SpreadsheetML, .xls), to CSV, to the printer and to the
// print preview.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace Basis.Windows.Forms.Browser
{
    public class GridCommand
    {
        private readonly Action<string> _Execute;

        internal GridCommand(string key, string text, string fileFilter, Action<string> execute)
        {
            Key = key;
            Text = text;
            FileFilter = fileFilter;
            _Execute = execute;
        }

        public string Key { get; }

        public string Text { get; }

        /// <summary>Save-dialog filter for file exports; null for printing.</summary>
        public string FileFilter { get; }

        /// <summary>Runs the command; a file export first asks for the file.</summary>
        public void Execute()
        {
            if (FileFilter == null)
            {
                _Execute(null);
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = FileFilter;
                dialog.OverwritePrompt = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _Execute(dialog.FileName);
                }
            }
        }

        /// <summary>Runs a file export into the given file without asking.</summary>
        public void Execute(string fileName)
        {
            _Execute(fileName);
        }
    }

    public class DefaultCommandCollection : Collection<GridCommand>
    {
        private readonly DataGridView _Grid;

        internal DefaultCommandCollection(DataGridView grid)
        {
            _Grid = grid;
            Add(new GridCommand("Export_Xls", "Microsoft Office Excel", "Excel-Datei (*.xls)|*.xls", f => ExportXls(_Grid, f)));
            Add(new GridCommand("Export_Csv", "CSV (Austauschformat)", "CSV-Datei (*.csv)|*.csv", f => ExportCsv(_Grid, f)));
            Add(new GridCommand("Export_Printer", "Druckausgabe auf Standarddrucker", null, f => Print(_Grid, false)));
            Add(new GridCommand("Export_PrintPreview", "Druckvorschau", null, f => Print(_Grid, true)));
        }

        public GridCommand Find(string key)
        {
            return this.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        private static DataGridColumn[] Columns(DataGridView grid)
        {
            return grid.Bands == null ? new DataGridColumn[0] : grid.Bands[0].VisibleColumns.ToArray();
        }

        /// <summary>Semicolon-separated, one header line, values as shown.</summary>
        public static void ExportCsv(DataGridView grid, string fileName)
        {
            DataGridColumn[] columns = Columns(grid);
            StringBuilder text = new StringBuilder();
            text.AppendLine(string.Join(";", columns.Select(c => CsvField(c.Caption))));
            foreach (DataGridRow row in grid.DisplayedRows)
            {
                text.AppendLine(string.Join(";", columns.Select(c => CsvField(c.FormatValue(row.Cells[c.Key].Value)))));
            }
            File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
        }

        private static string CsvField(string value)
        {
            if (value.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }

        /// <summary>An Excel workbook in the XML spreadsheet format, numbers as numbers.</summary>
        public static void ExportXls(DataGridView grid, string fileName)
        {
            DataGridColumn[] columns = Columns(grid);
            StringBuilder xml = new StringBuilder();
            xml.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            xml.AppendLine("<?mso-application progid=\"Excel.Sheet\"?>");
            xml.AppendLine("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
            xml.AppendLine(" <Styles><Style ss:ID=\"h\"><Font ss:Bold=\"1\"/></Style></Styles>");
            string sheetName = SecurityElement.Escape(SheetName(grid.Caption));
            xml.AppendLine(" <Worksheet ss:Name=\"" + sheetName + "\"><Table>");
            xml.Append("  <Row>");
            foreach (DataGridColumn column in columns)
            {
                xml.Append("<Cell ss:StyleID=\"h\"><Data ss:Type=\"String\">" + SecurityElement.Escape(column.Caption) + "</Data></Cell>");
            }
            xml.AppendLine("</Row>");
            foreach (DataGridRow row in grid.DisplayedRows)
            {
                xml.Append("  <Row>");
                foreach (DataGridColumn column in columns)
                {
                    object value = row.Cells[column.Key].Value;
                    if (value != null && DataGridColumn.IsNumeric(value.GetType()))
                    {
                        xml.Append("<Cell><Data ss:Type=\"Number\">" + Convert.ToString(value, CultureInfo.InvariantCulture) + "</Data></Cell>");
                    }
                    else
                    {
                        xml.Append("<Cell><Data ss:Type=\"String\">" + SecurityElement.Escape(column.FormatValue(value)) + "</Data></Cell>");
                    }
                }
                xml.AppendLine("</Row>");
            }
            xml.AppendLine(" </Table></Worksheet>");
            xml.AppendLine("</Workbook>");
            File.WriteAllText(fileName, xml.ToString(), new UTF8Encoding(false));
        }

        private static string SheetName(string caption)
        {
            string name = new string((caption ?? string.Empty).Where(ch => "[]:*?/\\".IndexOf(ch) < 0).ToArray()).Trim();
            name = name.Length == 0 ? "Tabelle1" : name;
            return name.Length > 31 ? name.Substring(0, 31) : name;
        }

        /// <summary>Prints the shown columns and rows as a table, to the printer or into the preview.</summary>
        public static void Print(DataGridView grid, bool preview)
        {
            using (PrintDocument document = CreatePrintDocument(grid))
            {
                if (preview)
                {
                    using (PrintPreviewDialog dialog = new PrintPreviewDialog())
                    {
                        dialog.Document = document;
                        dialog.WindowState = FormWindowState.Maximized;
                        dialog.ShowDialog(grid.FindForm());
                    }
                }
                else
                {
                    document.Print();
                }
            }
        }

        public static PrintDocument CreatePrintDocument(DataGridView grid)
        {
            DataGridColumn[] columns = Columns(grid);
            DataGridRow[] rows = grid.DisplayedRows.ToArray();
            PrintDocument document = new PrintDocument { DocumentName = grid.Caption ?? "Liste" };
            document.DefaultPageSettings.Landscape = columns.Length > 6;
            int next = 0;
            int page = 0;
            document.BeginPrint += (s, e) => { next = 0; page = 0; };
            document.PrintPage += (s, e) =>
            {
                Graphics g = e.Graphics;
                Rectangle bounds = e.MarginBounds;
                using (Font font = new Font("Arial", 8f))
                using (Font bold = new Font("Arial", 8f, FontStyle.Bold))
                using (Font title = new Font("Arial", 11f, FontStyle.Bold))
                {
                    page++;
                    float y = bounds.Top;
                    g.DrawString(grid.Caption ?? string.Empty, title, Brushes.Black, bounds.Left, y);
                    g.DrawString("Seite " + page, font, Brushes.Black, bounds.Right - 60, y);
                    y += title.GetHeight(g) + 6;

                    float[] widths = ColumnWidths(g, bold, font, columns, rows, bounds.Width);
                    float lineHeight = font.GetHeight(g) + 3;
                    DrawLine(g, bold, columns, widths, bounds.Left, y, c => c.Caption);
                    y += lineHeight;
                    g.DrawLine(Pens.Black, bounds.Left, y - 1, bounds.Right, y - 1);
                    while (next < rows.Length && y + lineHeight <= bounds.Bottom)
                    {
                        DataGridRow row = rows[next++];
                        DrawLine(g, font, columns, widths, bounds.Left, y, c => c.FormatValue(row.Cells[c.Key].Value));
                        y += lineHeight;
                    }
                }
                e.HasMorePages = next < rows.Length;
            };
            return document;
        }

        private static float[] ColumnWidths(Graphics g, Font header, Font font, DataGridColumn[] columns, DataGridRow[] rows, float total)
        {
            float[] widths = columns.Select(c => Math.Max(g.MeasureString(c.Caption, header).Width,
                rows.Take(200).Select(r => g.MeasureString(c.FormatValue(r.Cells[c.Key].Value), font).Width).DefaultIfEmpty(0).Max()) + 6).ToArray();
            float sum = widths.Sum();
            if (sum > total)
            {
                for (int i = 0; i < widths.Length; i++)
                {
                    widths[i] = widths[i] * total / sum;
                }
            }
            return widths;
        }

        private static void DrawLine(Graphics g, Font font, DataGridColumn[] columns, float[] widths, float left, float y, Func<DataGridColumn, string> text)
        {
            float x = left;
            for (int i = 0; i < columns.Length; i++)
            {
                using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
                {
                    format.Alignment = columns[i].Alignment == HorizontalAlignment.Right ? StringAlignment.Far
                                     : columns[i].Alignment == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
                    g.DrawString(text(columns[i]), font, Brushes.Black, new RectangleF(x, y, widths[i] - 4, font.GetHeight(g) + 2), format);
                }
                x += widths[i];
            }
        }
    }
}
