// Stand-in for DevExpress' printable link over a grid (DevExpress.XtraPrinting.PrintableComponentLink,
// the report-header area with its text and page-info bricks): CreateDocument takes the header the
// caller draws and the component's table; the preview prints both through a WinForms PrintDocument
// into the print preview dialog, ExportToXlsx writes them as an Excel workbook (OpenXML, written here).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting
{
    public enum PageInfo
    {
        None,
        Number,
        NumberOfTotal,
        DateTime,
        UserName
    }

    public class BrickStringFormat
    {
        public BrickStringFormat(StringAlignment alignment)
        {
            Alignment = alignment;
        }

        public StringAlignment Alignment { get; }
    }

    public class TextBrick
    {
        internal TextBrick(string text, Color foreColor, RectangleF rect, BorderSide sides)
        {
            Text = text;
            ForeColor = foreColor;
            Rect = rect;
            Sides = sides;
        }

        public string Text { get; set; }

        public Color ForeColor { get; set; }

        /// <summary>Position in hundredths of an inch from the top left of the printable area.</summary>
        public RectangleF Rect { get; set; }

        public BorderSide Sides { get; set; }

        public Font Font { get; set; }

        public BrickStringFormat StringFormat { get; set; } = new BrickStringFormat(StringAlignment.Near);

        /// <summary>The text as printed now.</summary>
        internal virtual string CurrentText(int page, int pageCount) => Text;
    }

    public class PageInfoBrick : TextBrick
    {
        internal PageInfoBrick(PageInfo pageInfo, string format, Color foreColor, RectangleF rect, BorderSide sides)
            : base(format, foreColor, rect, sides)
        {
            PageInfo = pageInfo;
        }

        public PageInfo PageInfo { get; }

        internal override string CurrentText(int page, int pageCount)
        {
            string format = string.IsNullOrEmpty(Text) ? "{0}" : Text;
            switch (PageInfo)
            {
                case PageInfo.DateTime:
                    // For DateTime the text is used directly as a date format string here (such as
                    // "dd.MM.yyyy"), while Number, NumberOfTotal and UserName use it as a
                    // composite string with {0}; DevExpress takes a composite string for DateTime
                    // as well (such as "{0:d}").
                    return string.IsNullOrEmpty(Text) ? DateTime.Now.ToString(CultureInfo.CurrentCulture) : DateTime.Now.ToString(Text, CultureInfo.CurrentCulture);
                case PageInfo.Number:
                    return string.Format(CultureInfo.CurrentCulture, format, page);
                case PageInfo.NumberOfTotal:
                    return string.Format(CultureInfo.CurrentCulture, string.IsNullOrEmpty(Text) ? "{0} / {1}" : Text, page, pageCount);
                case PageInfo.UserName:
                    return string.Format(CultureInfo.CurrentCulture, format, Environment.UserName);
                default:
                    return Text ?? string.Empty;
            }
        }
    }

    public partial class BrickGraphics
    {
        internal readonly List<TextBrick> Bricks = new List<TextBrick>();

        public TextBrick DrawString(string text, Color foreColor, RectangleF rect, BorderSide sides)
        {
            TextBrick brick = new TextBrick(text, foreColor, rect, sides);
            Bricks.Add(brick);
            return brick;
        }

        public PageInfoBrick DrawPageInfo(PageInfo pageInfo, string format, Color foreColor, RectangleF rect, BorderSide sides)
        {
            PageInfoBrick brick = new PageInfoBrick(pageInfo, format, foreColor, rect, sides);
            Bricks.Add(brick);
            return brick;
        }
    }

    public partial class XtraPageSettings
    {
        /// <summary>Paper size less the margins, in hundredths of an inch.</summary>
        public SizeF UsablePageSize => new SizeF(PaperSize.Width - LeftMargin - RightMargin, PaperSize.Height - TopMargin - BottomMargin);
    }

    public class CreateAreaEventArgs : EventArgs
    {
        public CreateAreaEventArgs(BrickGraphics graph)
        {
            Graph = graph;
        }

        public BrickGraphics Graph { get; }
    }

    public delegate void CreateAreaEventHandler(object sender, CreateAreaEventArgs e);

    /// <summary>One printed cell: its value, the text shown and its back colour (Empty for none).</summary>
    public class PrintCell
    {
        public PrintCell(object value, string text, Color backColor)
        {
            Value = value;
            Text = text ?? string.Empty;
            BackColor = backColor;
        }

        public object Value { get; }
        public string Text { get; }
        public Color BackColor { get; }
    }

    /// <summary>The table a printable component hands to a link.</summary>
    public class PrintTable
    {
        public PrintTable(string[] captions, bool[] rightAligned)
        {
            Captions = captions;
            RightAligned = rightAligned;
        }

        public string[] Captions { get; }
        public bool[] RightAligned { get; }
        public List<PrintCell[]> Rows { get; } = new List<PrintCell[]>();
    }

    /// <summary>A component that can be printed as a table (the grid control).</summary>
    public interface IPrintable
    {
        PrintTable CreatePrintTable();
    }

    public class PrintableComponentLink : IDisposable
    {
        private List<TextBrick> _Header = new List<TextBrick>();
        private PrintTable _Table;

        public PrintableComponentLink()
            : this(new PrintingSystem())
        {
        }

        public PrintableComponentLink(PrintingSystem printingSystem)
        {
            PrintingSystem = printingSystem;
        }

        public PrintingSystem PrintingSystem { get; }

        public IPrintable Component { get; set; }

        public event CreateAreaEventHandler CreateReportHeaderArea;

        /// <summary>Builds the document: the report header drawn by the handler and the component's table as it is now.</summary>
        public void CreateDocument()
        {
            BrickGraphics graph = PrintingSystem.Graph;
            graph.Bricks.Clear();
            graph.Modifier = BrickModifier.ReportHeader;
            CreateReportHeaderArea?.Invoke(this, new CreateAreaEventArgs(graph));
            _Header = graph.Bricks.ToList();
            graph.Bricks.Clear();
            graph.Modifier = BrickModifier.None;
            _Table = Component?.CreatePrintTable() ?? new PrintTable(new string[0], new bool[0]);
        }

        public void ShowPreviewDialog()
        {
            // The preview is the WinForms PrintPreviewDialog, shown maximised over a
            // PrintDocument, not the DevExpress print preview form; it shows the header and table
            // built by the last CreateDocument, or builds them now if there are none yet.
            EnsureDocument();
            using (PrintDocument document = CreatePrintDocument())
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                dialog.WindowState = FormWindowState.Maximized;
                dialog.ShowDialog();
            }
        }

        public void Print()
        {
            EnsureDocument();
            using (PrintDocument document = CreatePrintDocument())
            {
                document.Print();
            }
        }

        /// <summary>Writes the header texts and the table into an Excel workbook (numbers as numbers).</summary>
        public void ExportToXlsx(string filePath)
        {
            EnsureDocument();
            List<List<XlsxCell>> rows = new List<List<XlsxCell>>();
            foreach (IGrouping<float, TextBrick> line in _Header.GroupBy(b => b.Rect.Top).OrderBy(g => g.Key))
            {
                rows.Add(line.OrderBy(b => b.Rect.Left).Select(b => new XlsxCell(b.CurrentText(1, 1), null, line.Key == _Header.Min(h => h.Rect.Top))).ToList());
            }
            if (rows.Count > 0)
            {
                rows.Add(new List<XlsxCell>());
            }
            rows.Add(_Table.Captions.Select(c => new XlsxCell(c, null, true)).ToList());
            foreach (PrintCell[] row in _Table.Rows)
            {
                // Every numeric value is written with the same two-decimal number style (style 2,
                // number format 4) whatever the column's Format, and all other values as their
                // shown text, whereas a DevExpress export keeps the formats of the grid.
                rows.Add(row.Select(c => new XlsxCell(c.Text, IsNumber(c.Value) ? c.Value : null, false)).ToList());
            }
            XlsxWriter.Write(filePath, "Tabelle1", rows);
        }

        public void Dispose()
        {
        }

        private void EnsureDocument()
        {
            if (_Table == null)
            {
                CreateDocument();
            }
        }

        private static bool IsNumber(object value)
        {
            return value is decimal || value is double || value is float || value is int || value is long || value is short;
        }

        private PrintDocument CreatePrintDocument()
        {
            XtraPageSettings settings = PrintingSystem.PageSettings;
            PrintDocument document = new PrintDocument();
            document.DefaultPageSettings.Margins = new Margins(settings.LeftMargin, settings.RightMargin, settings.TopMargin, settings.BottomMargin);
            int nextRow = 0;
            int page = 0;
            document.BeginPrint += (s, e) => { nextRow = 0; page = 0; };
            document.PrintPage += (s, e) =>
            {
                Graphics g = e.Graphics;
                Rectangle bounds = e.MarginBounds;
                float y = bounds.Top;
                page++;
                if (page == 1)
                {
                    foreach (TextBrick brick in _Header)
                    {
                        DrawBrick(g, brick, bounds.Left, bounds.Top, page);
                        y = Math.Max(y, bounds.Top + brick.Rect.Bottom);
                    }
                    y += 10;
                }
                using (Font font = new Font("Arial", 9f))
                using (Font bold = new Font("Arial", 9f, FontStyle.Bold))
                {
                    float lineHeight = font.GetHeight(g) + 4;
                    // Every column gets an equal share of the printable width, and all cells are
                    // printed in Arial 9 with a bold caption row, whatever the grid's column
                    // widths and appearance are; the DevExpress link prints the component with its
                    // own layout instead.
                    float width = bounds.Width / (float)Math.Max(1, _Table.Captions.Length);
                    DrawRow(g, bold, _Table.Captions.Select(c => new PrintCell(c, c, Color.LightGray)).ToArray(), bounds.Left, y, width, lineHeight);
                    y += lineHeight;
                    while (nextRow < _Table.Rows.Count && y + lineHeight <= bounds.Bottom)
                    {
                        DrawRow(g, font, _Table.Rows[nextRow++], bounds.Left, y, width, lineHeight);
                        y += lineHeight;
                    }
                }
                e.HasMorePages = nextRow < _Table.Rows.Count;
            };
            return document;
        }

        private void DrawRow(Graphics g, Font font, PrintCell[] cells, float left, float y, float width, float height)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                RectangleF cell = new RectangleF(left + i * width, y, width, height);
                if (!cells[i].BackColor.IsEmpty)
                {
                    using (SolidBrush back = new SolidBrush(cells[i].BackColor))
                    {
                        g.FillRectangle(back, cell);
                    }
                }
                g.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
                using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                {
                    format.Alignment = i < _Table.RightAligned.Length && _Table.RightAligned[i] ? StringAlignment.Far : StringAlignment.Near;
                    g.DrawString(cells[i].Text, font, Brushes.Black, RectangleF.Inflate(cell, -3, 0), format);
                }
            }
        }

        private static void DrawBrick(Graphics g, TextBrick brick, float left, float top, int page)
        {
            RectangleF rect = new RectangleF(left + brick.Rect.X, top + brick.Rect.Y, brick.Rect.Width, brick.Rect.Height);
            Font font = brick.Font ?? SystemFonts.DefaultFont;
            using (SolidBrush brush = new SolidBrush(brick.ForeColor))
            using (StringFormat format = new StringFormat { Alignment = brick.StringFormat.Alignment, LineAlignment = StringAlignment.Center })
            {
                // Printed page-info bricks always get a total page count of 0 here, so a
                // NumberOfTotal brick prints as "n / 0", unlike DevExpress, which fills in the
                // real number of pages.
                g.DrawString(brick.CurrentText(page, 0), font, brush, rect, format);
            }
            // Any side other than None draws a full box around the brick in this stub, while
            // DevExpress draws only the sides that are named.
            if (brick.Sides != BorderSide.None)
            {
                g.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        private class XlsxCell
        {
            public XlsxCell(string text, object number, bool bold)
            {
                Text = text;
                Number = number;
                Bold = bold;
            }

            public string Text;
            public object Number;
            public bool Bold;
        }

        /// <summary>A one-sheet .xlsx: inline strings, numbers with two decimals, bold header cells.</summary>
        private static class XlsxWriter
        {
            public static void Write(string filePath, string sheetName, List<List<XlsxCell>> rows)
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                using (ZipArchive zip = ZipFile.Open(filePath, ZipArchiveMode.Create))
                {
                    Entry(zip, "[Content_Types].xml",
                        "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                        "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                        "<Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                        "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                        "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>" +
                        "<Override PartName=\"/xl/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml\"/>" +
                        "</Types>");
                    Entry(zip, "_rels/.rels",
                        "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                        "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/>" +
                        "</Relationships>");
                    Entry(zip, "xl/workbook.xml",
                        "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">" +
                        "<sheets><sheet name=\"" + SecurityElement.Escape(sheetName) + "\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                    Entry(zip, "xl/_rels/workbook.xml.rels",
                        "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                        "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/>" +
                        "<Relationship Id=\"rId2\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles\" Target=\"styles.xml\"/>" +
                        "</Relationships>");
                    Entry(zip, "xl/styles.xml",
                        "<styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">" +
                        "<fonts count=\"2\"><font><sz val=\"11\"/><name val=\"Calibri\"/></font><font><b/><sz val=\"11\"/><name val=\"Calibri\"/></font></fonts>" +
                        "<fills count=\"2\"><fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill></fills>" +
                        "<borders count=\"1\"><border><left/><right/><top/><bottom/><diagonal/></border></borders>" +
                        "<cellStyleXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\"/></cellStyleXfs>" +
                        "<cellXfs count=\"3\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId=\"0\"/>" +
                        "<xf numFmtId=\"0\" fontId=\"1\" fillId=\"0\" borderId=\"0\" xfId=\"0\" applyFont=\"1\"/>" +
                        "<xf numFmtId=\"4\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId=\"0\" applyNumberFormat=\"1\"/></cellXfs>" +
                        "</styleSheet>");
                    StringBuilder sheet = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
                    for (int r = 0; r < rows.Count; r++)
                    {
                        sheet.Append("<row r=\"" + (r + 1) + "\">");
                        for (int c = 0; c < rows[r].Count; c++)
                        {
                            XlsxCell cell = rows[r][c];
                            string reference = ColumnName(c) + (r + 1);
                            if (cell.Number != null)
                            {
                                sheet.Append("<c r=\"" + reference + "\" s=\"2\"><v>" + Convert.ToString(cell.Number, CultureInfo.InvariantCulture) + "</v></c>");
                            }
                            else
                            {
                                sheet.Append("<c r=\"" + reference + "\" t=\"inlineStr\"" + (cell.Bold ? " s=\"1\"" : string.Empty) + "><is><t>" + SecurityElement.Escape(cell.Text) + "</t></is></c>");
                            }
                        }
                        sheet.Append("</row>");
                    }
                    sheet.Append("</sheetData></worksheet>");
                    Entry(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
                }
            }

            private static string ColumnName(int index)
            {
                string name = string.Empty;
                for (index++; index > 0; index = (index - 1) / 26)
                {
                    name = (char)('A' + (index - 1) % 26) + name;
                }
                return name;
            }

            private static void Entry(ZipArchive zip, string name, string xml)
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                {
                    writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                    writer.Write(xml);
                }
            }
        }
    }
}
