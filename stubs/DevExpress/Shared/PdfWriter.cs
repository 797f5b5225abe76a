// Stand-in helper for the DevExpress PDF export and printing: writes images and text to PDF files
// through PDFsharp, with the DejaVu fonts of the machine.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace DevExpress.StandIn
{
    internal static class PdfWriter
    {
        private const double Margin = 50;

        static PdfWriter()
        {
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new DejaVuFontResolver();
        }

        /// <summary>One page per image; the page has the given size in points (or the image's size at 96 dpi).</summary>
        public static void WriteImages(Stream output, IEnumerable<Image> images, SizeF pageSize, float margin)
        {
            using (var document = new PdfDocument())
            {
                foreach (Image image in images)
                {
                    PdfPage page = document.AddPage();
                    page.Width = XUnit.FromPoint(pageSize.IsEmpty ? image.Width * 72.0 / 96 + 2 * margin : pageSize.Width);
                    page.Height = XUnit.FromPoint(pageSize.IsEmpty ? image.Height * 72.0 / 96 + 2 * margin : pageSize.Height);
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    using (var png = new MemoryStream())
                    {
                        image.Save(png, ImageFormat.Png);
                        png.Position = 0;
                        using (XImage picture = XImage.FromStream(png))
                        {
                            double width = page.Width.Point - 2 * margin;
                            double height = page.Height.Point - 2 * margin;
                            double scale = Math.Min(width / image.Width, height / image.Height);
                            graphics.DrawImage(picture, margin, margin, image.Width * scale, image.Height * scale);
                        }
                    }
                }
                document.Save(output, false);
            }
        }

        /// <summary>Plain text on A4 pages, wrapped at the margins.</summary>
        public static void WriteText(string fileName, string text)
        {
            using (var document = new PdfDocument())
            {
                var font = new XFont("DejaVu Sans", 10);
                string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
                int index = 0;
                do
                {
                    PdfPage page = document.AddPage();
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        var formatter = new XTextFormatter(graphics);
                        double lineHeight = font.GetHeight();
                        int linesPerPage = (int)((page.Height.Point - 2 * Margin) / lineHeight);
                        double y = Margin;
                        for (int n = 0; n < linesPerPage && index < lines.Length; n++, index++)
                        {
                            formatter.DrawString(lines[index], font, XBrushes.Black, new XRect(Margin, y, page.Width.Point - 2 * Margin, lineHeight), XStringFormats.TopLeft);
                            y += lineHeight;
                        }
                    }
                } while (index < lines.Length);
                document.Save(fileName);
            }
        }

        private sealed class DejaVuFontResolver : IFontResolver
        {
            private const string Folder = "/usr/share/fonts/truetype/dejavu/";

            /// <summary>
            /// familyName and isItalic are ignored: every family resolves to DejaVu Sans, regular
            /// or bold, so italic text comes out upright. GetFont then reads that face's .ttf from
            /// the fixed folder and throws when the file is absent.
            /// </summary>
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(Folder + faceName + ".ttf");
            }
        }
    }

    /// <summary>There is no printer here: a print job becomes a PDF file in the print folder
    /// (setting PELRIRO_PRINT_DIR, else the temp folder's "pelriro-print"), named after the printer.</summary>
    public static class PrintToFile
    {
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PELRIRO_PRINT_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "pelriro-print") : folder;
            }
        }

        public static string Print(IEnumerable<Image> pages, string printerName)
        {
            Directory.CreateDirectory(Folder);
            string name = string.Join("_", (printerName ?? "Drucker").Split(Path.GetInvalidFileNameChars()));
            string fileName = Path.Combine(Folder, name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".pdf");
            using (FileStream output = File.Create(fileName))
            {
                PdfWriter.WriteImages(output, pages, SizeF.Empty, 0);
            }
            return fileName;
        }

        public static string PrintText(string text, string printerName)
        {
            Directory.CreateDirectory(Folder);
            string name = string.Join("_", (printerName ?? "Drucker").Split(Path.GetInvalidFileNameChars()));
            string fileName = Path.Combine(Folder, name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".pdf");
            PdfWriter.WriteText(fileName, text);
            return fileName;
        }
    }
}
