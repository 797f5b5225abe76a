// Stand-in for DevExpress.XtraPdfViewer.PdfViewer and DevExpress.Pdf.PdfPrinterSettings: pages are
// rendered by Docnet.Core (pdfium) and shown one at a time; printing writes the pages to a PDF file
// (see DevExpress.StandIn.PrintToFile).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using DevExpress.StandIn;

namespace DevExpress.Pdf
{
    public class PdfPrinterSettings
    {
        public PrinterSettings Settings { get; } = new PrinterSettings();
    }
}

namespace DevExpress.XtraPdfViewer
{
    public enum PdfZoomMode
    {
        Custom,
        ActualSize,
        FitToWidth,
        FitToVisible
    }

    public class PdfViewer : UserControl
    {
        /// <summary>Pages are rendered at this many pixels per PDF point (1 pt = 1/72 inch).</summary>
        private const double RenderScale = 96.0 / 72.0 * 1.5;
        private readonly ZoomPicturePanel _Panel = new ZoomPicturePanel { Dock = DockStyle.Fill };
        private readonly List<Bitmap> _Pages = new List<Bitmap>();
        private int _CurrentPageNumber;
        private PdfZoomMode _ZoomMode = PdfZoomMode.ActualSize;

        public PdfViewer()
        {
            Controls.Add(_Panel);
            _Panel.Resize += (sender, e) => ApplyZoom();
        }

        public int PageCount => _Pages.Count;

        public int CurrentPageNumber
        {
            get => _CurrentPageNumber;
            set
            {
                if (_Pages.Count == 0) return;
                _CurrentPageNumber = Math.Max(1, Math.Min(value, _Pages.Count));
                _Panel.Image = _Pages[_CurrentPageNumber - 1];
                ApplyZoom();
            }
        }

        public PdfZoomMode ZoomMode
        {
            get => _ZoomMode;
            set
            {
                _ZoomMode = value;
                ApplyZoom();
            }
        }

        public void LoadDocument(string fileName)
        {
            CloseDocument();
            byte[] bytes = File.ReadAllBytes(fileName);
            // Each page is turned into a bitmap once, at RenderScale, so zooming only stretches
            // the bitmap. DevExpress's viewer draws the PDF content anew at every zoom.
            using (IDocReader reader = DocLib.Instance.GetDocReader(bytes, new PageDimensions(RenderScale)))
            {
                for (int i = 0; i < reader.GetPageCount(); i++)
                {
                    using (IPageReader page = reader.GetPageReader(i))
                    {
                        _Pages.Add(ToBitmap(page.GetImage(new NaiveTransparencyRemover(255, 255, 255)), page.GetPageWidth(), page.GetPageHeight()));
                    }
                }
            }
            CurrentPageNumber = 1;
        }

        public void CloseDocument()
        {
            _Panel.Image = null;
            foreach (Bitmap page in _Pages) page.Dispose();
            _Pages.Clear();
            _CurrentPageNumber = 0;
        }

        public void Print(DevExpress.Pdf.PdfPrinterSettings settings)
        {
            // Only the printer name is taken from the settings, and page range, copies and the
            // other PrinterSettings are ignored. DevExpress's PdfViewer.Print sends the document
            // to that printer with those settings.
            PrintToFile.Print(_Pages, settings.Settings.PrinterName);
        }

        private void ApplyZoom()
        {
            if (_Panel.Image == null) return;
            switch (_ZoomMode)
            {
                case PdfZoomMode.ActualSize:
                    _Panel.ZoomPercent = 100 / 1.5;
                    break;
                case PdfZoomMode.FitToWidth:
                    _Panel.ZoomPercent = _Panel.FitPercent(false);
                    break;
                case PdfZoomMode.FitToVisible:
                    _Panel.ZoomPercent = _Panel.FitPercent(true);
                    break;
            }
        }

        private static Bitmap ToBitmap(byte[] bgra, int width, int height)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int row = 0; row < height; row++)
            {
                Marshal.Copy(bgra, row * width * 4, data.Scan0 + row * data.Stride, width * 4);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) CloseDocument();
            base.Dispose(disposing);
        }
    }
}
