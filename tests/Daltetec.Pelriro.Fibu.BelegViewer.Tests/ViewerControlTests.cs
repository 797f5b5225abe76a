/*
 * Tests place a 400×500 ctlWKViewer on Host and drive it through its display, zoom, rotation,
 * paging and PDF methods. Private parts are read through Feld by field name: the picture editor,
 * its popup menu, the PDF viewer and the page image list. Menue works the context menu the way a
 * user would, opening it and then following a caption path into submenus.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraPdfViewer;
using Xunit;

namespace Daltetec.Pelriro.Fibu.BelegViewer.Tests
{
    /// <summary>The document control: zoom, rotation, PDF export, and the record viewer path.</summary>
    public class ViewerControlTests : Umgebung
    {
        private readonly ctlWKViewer _Viewer = new ctlWKViewer { Size = new Size(400, 500) };

        public ViewerControlTests()
        {
            Host.Controls.Add(_Viewer);
        }

        private PictureEdit Bild => Feld<PictureEdit>(_Viewer, "pictureEditViewer");

        private void Menue(params string[] pfad)
        {
            // The menu is shown before _Menu is read. Each caption in pfad must match exactly one
            // item at its level, or Single throws. Only the last item found is clicked, so the
            // path must end at a leaf entry.
            Bild.ShowMenu(Point.Empty);
            DXMenuItem eintrag = null;
            var eintraege = Feld<DXPopupMenu>(Bild, "_Menu").Items;
            foreach (string text in pfad)
            {
                eintrag = eintraege.Single(e => e.Caption == text);
                eintraege = (eintrag as DXSubMenuItem)?.Items;
            }
            eintrag.PerformClick();
        }

        [Fact]
        public void Zoom_FitsTheImageToWidthOrHeight()
        {
            _Viewer.DisplayFromFile(Pfad("d_Quittung.png"), null);
            Assert.Equal(100, Bild.Properties.ZoomPercent);
            _Viewer.SetZoomHeightViewer();
            // To fit the height, the expected percent is the client height minus a horizontal
            // scroll bar, divided by 200. With a client height of 500 and a 17-pixel bar, that
            // gives 100 × 483 / 200 = 241.5, compared to three decimals.
            Assert.Equal(100.0 * (_Viewer.ClientSize.Height - SystemInformation.HorizontalScrollBarHeight) / 200, Bild.Properties.ZoomPercent, 3);
            Menue("Zoom", "Beleg Breite");
            // The width fit works the same way: the client width minus a vertical scroll bar,
            // divided by 300.
            Assert.Equal(100.0 * (_Viewer.ClientSize.Width - SystemInformation.VerticalScrollBarWidth) / 300, Bild.Properties.ZoomPercent, 3);
        }

        [Fact]
        public void RotateTiffFrame_KeepsPagingOnUsableFrames()
        {
            _Viewer.DisplayFromFile(Pfad("e_Lieferschein.tif"), null);
            Menue("Drehen", "90 Grad");
            // After the 90 degree turn the frame measures 300×200. Paging forward and back must
            // return the turned frame with that same size.
            Assert.Equal(new Size(300, 200), Bild.Image.Size);

            _Viewer.DisplayNextPage();
            _Viewer.DisplayPreviousPage();

            Assert.Equal(new Size(300, 200), Bild.Image.Size);
            _Viewer.CloseDocument();
        }

        [Fact]
        public void SaveDocumentToPdf_WritesImagesAndTextAsPdf()
        {
            string tiffPdf = Pfad("tiff.pdf");
            _Viewer.DisplayFromFile(Pfad("e_Lieferschein.tif"), null);
            _Viewer.SaveDocumentToPDF(tiffPdf);
            _Viewer.CloseDocument();
            string rtfPdf = Pfad("rtf.pdf");
            _Viewer.DisplayFromFile(Pfad("b_Gutschrift.rtf"), null);
            _Viewer.SaveDocumentToPDF(rtfPdf);

            _Viewer.DisplayFromFile(tiffPdf, null);
            // The TIFF's two frames become two PDF pages, counted by reopening the file in the
            // viewer's PDF control.
            Assert.Equal(2, Feld<PdfViewer>(_Viewer, "pdfViewerViewer").PageCount);
            Assert.StartsWith("%PDF", File.ReadAllText(rtfPdf));
        }

        [Fact]
        public void RecordViewer_AfterAnImage_LeavesNoStaleFileType()
        {
            _Viewer.DisplayFromFile(Pfad("e_Lieferschein.tif"), null);
            Assert.True(_Viewer.IsSaveAsEnabled);

            _Viewer.DisplayFromFile(Pfad("f_XRechnung.xml"), new SBA.Record.Interface.RecordInfo { MandantId = Mandant });

            // Once a record is passed, the XML goes to the record viewer. The flags, the picture
            // editor and the page image list left over from the TIFF must all be reset.
            Assert.False(_Viewer.IsSaveAsEnabled);
            Assert.False(_Viewer.IsPrintable);
            Assert.False(Bild.Visible);
            Assert.Empty(Feld<System.Collections.Generic.List<Image>>(_Viewer, "_MultiPageImages"));
        }
    }
}
