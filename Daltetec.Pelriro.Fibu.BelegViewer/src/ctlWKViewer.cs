/*
 * Hosts three embedded viewers (a PDF viewer, a rich-text editor and a picture editor) and
 * switches between them by the extension of the file passed to DisplayFromFile, while some PDFs
 * and all XML files go to a record viewer from the archive connector instead. DisplayFromFile
 * records the detected FileType in _CurrentFileType, and every later operation (paging, zoom,
 * rotation, printing, PDF export, unloading) switches on that value, so the public methods only
 * act after a document has been loaded. Multi-page TIFFs are split into one Image per frame held
 * in _MultiPageImages, with _MultiPageCurrentIndex tracking the frame on screen. The chosen zoom
 * mode lives in _ZoomMode and is reapplied whenever a new document or frame is shown.
 * CloseDocument frees the loaded content and raises the same before and after change events as
 * loading.
 */
using DevExpress.Pdf;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPdfViewer;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using Daltetec.Pelriro.Sys.Common.Resources;
using SBA.ArchiveConnector;
using SBA.Record.Interface;
using SBA.RecordViewer;
using Daltetec.Pelriro.Fibu.BelegViewer;
using Daltetec.Pelriro.Sys.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    public partial class ctlWKViewer : UserControl
    {
        #region Declarations

        /// <summary>
        /// Kind of content now loaded. DisplayFromFile chooses it, and every paging, zoom, print,
        /// save and unload switch reads it; None means nothing is shown.
        /// </summary>
        private enum FileType
        {
            None,
            PDF,
            ImageSinglePage,
            ImageMultiplePages,
            RTF,
            TXT,
            WebView
        }

        /// <summary>
        /// Navigation request for _MultiPageMove, which maps it per file type onto PDF page
        /// numbers, rich-edit page commands or frame indexes.
        /// </summary>
        private enum MultiPageMove
        {
            FirstPage,
            LastPage,
            NextPage,
            PreviousPage
        }

        /// <summary>
        /// Zoom choice that is kept across documents; for the PDF viewer ZoomHeightViewer maps to
        /// FitToVisible.
        /// </summary>
        private enum ZoomMode
        {
            Zoom100Percent,
            ZoomWidthViewer,
            ZoomHeightViewer
        }

        /// <summary>
        /// BeforeDocumentChange is raised at the start of DisplayFromFile, and at the start of
        /// CloseDocument only when something is loaded. AfterDocumentChange follows once the new
        /// state is in place, including when the file is missing.
        /// </summary>
        public event EventHandler<EventArgs> BeforeDocumentChange;
        public event EventHandler<EventArgs> AfterDocumentChange;

        // Advanced Settings
        private const bool LoadImagesAsynchronously = false;

        /// <summary>
        /// Extensions shown in the picture editor; they are matched against the lowercased
        /// extension, so ".JPG" qualifies.
        /// </summary>
        private readonly List<string> _ImageFileExtensions = new List<string> { ".bmp", ".gif", ".ico", ".jpg", ".jpeg", ".png", ".tif", ".tiff", ".wmf" };
        /// <summary>
        /// Only extensions in both this list and the one above get their frames counted; a TIFF
        /// with a single frame still takes the single-page path.
        /// </summary>
        private readonly List<string> _ImageFileExtensionsMultiPage = new List<string> { ".tif", ".tiff" };
        /// <summary>
        /// Extensions for which the context menu leaves out the rotate submenu; this list is read
        /// into _AllowImageRotation on each image load.
        /// </summary>
        private readonly List<string> _ImageFileExtensionsWithoutRotation = new List<string> { ".wmf" };
        private readonly List<string> _ImageFileExtensionsToConvert = new List<string> { ".pcx", ".wbmp", ".cut", ".psd" };
        private string _TempImageFile = string.Empty;
        private string _CurrentFileName = string.Empty;
        /// <summary>
        /// Index into _MultiPageImages of the frame on screen. A value of -1 means none, which lets
        /// the first request for frame 0 pass the different-index check in
        /// _LoadMultiPageImageToPictureEdit.
        /// </summary>
        private int _MultiPageCurrentIndex = -1;
        private const int _MultiPageCurrentIndexDefault = -1;
        /// <summary>
        /// Holds one Image per TIFF frame; _UnloadCurrentDocument disposes them and empties the
        /// list.
        /// </summary>
        private List<Image> _MultiPageImages = new List<Image>();

        /// <summary>
        /// File types SaveDocumentToPDF writes; None and WebView are not listed, so IsSaveAsEnabled
        /// is false for them.
        /// </summary>
        private readonly List<FileType> _FileTypesSaveAsEnabled = new List<FileType> { FileType.PDF, FileType.ImageSinglePage, FileType.ImageMultiplePages, FileType.RTF, FileType.TXT };

        private List<Control> _ViewerControls;
        private FileType _CurrentFileType;
        /// <summary>
        /// Starts as the enum default Zoom100Percent, so the first document opens at actual size.
        /// </summary>
        private ZoomMode _ZoomMode;
        /// <summary>
        /// These two flags cache whether the picture-editor context menu has been built and with
        /// which rotation setting, so the menu is rebuilt only when _AllowImageRotation changes.
        /// </summary>
        private bool _IsPictureEditMenueCustomized;
        private bool _IsPictureEditMenueAllowImageRotation;
        /// <summary>
        /// Set on each image load from _ImageFileExtensionsWithoutRotation; read when the context
        /// menu is built.
        /// </summary>
        private bool _AllowImageRotation;
        private WAC.Windows.WebView.WebViewControl webViewControlViewer;

        #endregion

        #region Constructors

        // Constructors
        public ctlWKViewer()
        {
            InitializeComponent();

            // Wheel input zooms the image instead of scrolling it; see
            // pictureEditViewer_MouseWheel.
            pictureEditViewer.MouseWheel += pictureEditViewer_MouseWheel;
            // The chained assignment turns on both scroll bars and the ShowScrollBars property in
            // one statement.
            pictureEditViewer.VScrollBar.Visible = pictureEditViewer.HScrollBar.Visible = pictureEditViewer.Properties.ShowScrollBars = true;
            pictureEditViewer.ReadOnly = true;

            // These are the controls _ShowControl toggles. The record viewer is created later and
            // hidden separately, so it is not in this list.
            _ViewerControls = new List<Control>
            {
                pdfViewerViewer,
                richEditControlViewer,
                pictureEditViewer
            };
        }

        #endregion

        #region ViewerTypeHandling

        /// <summary>
        /// Shows one TIFF frame. An index that is out of range or equal to the current one is
        /// ignored, which is how paging stops at the ends: with 3 frames and frame 2 showing,
        /// NextPage asks for 3, which fails index &lt; Count, so nothing changes.
        /// </summary>
        private void _LoadMultiPageImageToPictureEdit(int index)
        {
            if ((index != _MultiPageCurrentIndex) &&
                (index >= 0) && (index < _MultiPageImages.Count))
            {
                _MultiPageCurrentIndex = index;
                pictureEditViewer.Image = _MultiPageImages[index];
                _SetZoomMode(pictureEditViewer);
            }
        }

        // Cleanup Temp Files
        private void _DeleteTempFile()
        {
            // Runs only when a temp path was recorded and that file still exists. A failed delete
            // is swallowed, but the path is cleared either way, so no retry happens.
            if (!string.IsNullOrEmpty(_TempImageFile) && File.Exists(_TempImageFile))
            {
                try { File.Delete(_TempImageFile); }
                catch { }
                _TempImageFile = string.Empty;
            }
        }

        /// <summary>
        /// Dispatches a page move by the loaded type; single-page images, TXT, None and WebView
        /// ignore it.
        /// </summary>
        private void _MultiPageMove(MultiPageMove move)
        {
            switch (_CurrentFileType)
            {
                case FileType.PDF:
                    switch (move)
                    {
                        case MultiPageMove.FirstPage:
                            // PDF page numbers are 1-based. Next and Previous check the bounds
                            // first, so the number stays within 1..PageCount.
                            pdfViewerViewer.CurrentPageNumber = 1;
                            break;
                        case MultiPageMove.LastPage:
                            pdfViewerViewer.CurrentPageNumber = pdfViewerViewer.PageCount;
                            break;
                        case MultiPageMove.NextPage:
                            if (pdfViewerViewer.CurrentPageNumber < pdfViewerViewer.PageCount)
                                pdfViewerViewer.CurrentPageNumber += 1;
                            break;
                        case MultiPageMove.PreviousPage:
                            if (pdfViewerViewer.CurrentPageNumber > 1)
                                pdfViewerViewer.CurrentPageNumber -= 1;
                            break;
                    }
                    break;
                case FileType.RTF:
                    switch (move)
                    {
                        case MultiPageMove.FirstPage:
                            // First and last page are reached by putting the caret at the start or
                            // end of the document range and scrolling it into view.
                            richEditControlViewer.Document.CaretPosition = richEditControlViewer.Document.Range.Start;
                            richEditControlViewer.ScrollToCaret();
                            break;
                        case MultiPageMove.LastPage:
                            richEditControlViewer.Document.CaretPosition = richEditControlViewer.Document.Range.End;
                            richEditControlViewer.ScrollToCaret();
                            break;
                        case MultiPageMove.NextPage:
                            // Next and previous page run the control's own page commands.
                            richEditControlViewer.CreateCommand(RichEditCommandId.NextPage).Execute();
                            break;
                        case MultiPageMove.PreviousPage:
                            richEditControlViewer.CreateCommand(RichEditCommandId.PreviousPage).Execute();
                            break;
                    }
                    break;
                case FileType.ImageMultiplePages:
                    switch (move)
                    {
                        case MultiPageMove.FirstPage:
                            _LoadMultiPageImageToPictureEdit(0);
                            break;
                        case MultiPageMove.LastPage:
                            _LoadMultiPageImageToPictureEdit(_MultiPageImages.Count - 1);
                            break;
                        case MultiPageMove.NextPage:
                            _LoadMultiPageImageToPictureEdit(_MultiPageCurrentIndex + 1);
                            break;
                        case MultiPageMove.PreviousPage:
                            _LoadMultiPageImageToPictureEdit(_MultiPageCurrentIndex - 1);
                            break;
                    }
                    break;
            }
        }

        private IRecordViewer _recordViewerXr;
        /// <summary>
        /// Shows only the given control, docked to fill, and hides the other viewers; passing null
        /// hides all of them. The record viewer is hidden first on every call, so any load path
        /// takes it off screen.
        /// </summary>
        private void _ShowControl(Control ctrlToShow)
        {

            if (_recordViewerXr != null) _recordViewerXr.Visible = false;

            foreach (Control viewer in _ViewerControls)
            {
                if (viewer == ctrlToShow)
                {
                    viewer.Visible = true;
                    viewer.Dock = DockStyle.Fill;
                }
                else
                {
                    viewer.Visible = false;
                }
            }
        }

        private void _HideControls()
        {
            _ShowControl(null);
        }

        private void OnBeforeDocumentChange()
        {
            BeforeDocumentChange?.Invoke(this, EventArgs.Empty);
        }

        private void OnAfterDocumentChange()
        {
            AfterDocumentChange?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region ViewerZoom and Rotation

        /// <summary>
        /// Maps the stored _ZoomMode onto the PDF viewer. It is called after each PDF load, so a
        /// mode picked earlier carries over to new documents.
        /// </summary>
        private void _SetZoomMode(PdfViewer pdfViewer)
        {
            switch (_ZoomMode)
            {
                case ZoomMode.Zoom100Percent:
                    pdfViewer.ZoomMode = PdfZoomMode.ActualSize;
                    break;
                case ZoomMode.ZoomWidthViewer:
                    pdfViewer.ZoomMode = PdfZoomMode.FitToWidth;
                    break;
                case ZoomMode.ZoomHeightViewer:
                    pdfViewer.ZoomMode = PdfZoomMode.FitToVisible;
                    break;
            }
        }

        /// <summary>
        /// Maps the stored _ZoomMode onto the picture editor: 100% shows the image at its own size,
        /// the width and height modes fit the image to the width or height of this control, which the
        /// shown viewer fills.
        /// </summary>
        private void _SetZoomMode(PictureEdit pictureEdit)
        {
            if (pictureEdit.Image == null) return;
            switch (_ZoomMode)
            {
                case ZoomMode.Zoom100Percent:
                    pictureEdit.Properties.ZoomPercent = 100;
                    break;
                case ZoomMode.ZoomWidthViewer:
                    pictureEdit.Properties.ZoomPercent = 100.0 * (ClientSize.Width - SystemInformation.VerticalScrollBarWidth) / pictureEdit.Image.Width;
                    break;
                case ZoomMode.ZoomHeightViewer:
                    pictureEdit.Properties.ZoomPercent = 100.0 * (ClientSize.Height - SystemInformation.HorizontalScrollBarHeight) / pictureEdit.Image.Height;
                    break;
            }
        }

        /// <summary>
        /// Stores a new zoom mode and applies it to the visible viewer; a request for the mode
        /// already set does nothing. For RTF, TXT or None the mode is only stored and takes effect
        /// on the next PDF or image load. Example: SetZoomWidthViewer while a Word file is shown
        /// sets _ZoomMode, and a PDF opened afterwards starts at FitToWidth.
        /// </summary>
        private void _SetZoomMode(ZoomMode zoom)
        {
            if (_ZoomMode != zoom)
            {
                _ZoomMode = zoom;
                switch (_CurrentFileType)
                {
                    case FileType.PDF:
                        if (pdfViewerViewer.Visible)
                        {
                            _SetZoomMode(pdfViewerViewer);
                        }
                        return;
                    case FileType.ImageSinglePage:
                    case FileType.ImageMultiplePages:
                        break;
                    default:
                        return;
                }
                // Only reached for single-page and multi-page images.
                if (pictureEditViewer.Visible) _SetZoomMode(pictureEditViewer);
            }
        }
        private void OnMenueZoomClick(object sender, EventArgs e)
        {
        }

        private void OnMenueZoom100Click(object sender, EventArgs e)
        {
            _SetZoomMode(ZoomMode.Zoom100Percent);
        }

        private void OnMenueZoomBelegBreiteClick(object sender, EventArgs e)
        {
            _SetZoomMode(ZoomMode.ZoomWidthViewer);
        }

        private void OnMenueZoomBelegHoeheClick(object sender, EventArgs e)
        {
            _SetZoomMode(ZoomMode.ZoomHeightViewer);
        }

        /// <summary>
        /// Rotates a copy of the shown image, disposes the previous image and shows the copy (a TIFF
        /// frame's copy also takes the frame's place in _MultiPageImages). The
        /// zoom step is then run again, because 90 and 270 degrees swap width and height.
        /// </summary>
        private void _RotateImage(RotateFlipType rotateFlipType)
        {
            Image cloneImage = pictureEditViewer.Image.Clone() as Image;
            cloneImage.RotateFlip(rotateFlipType);
            if (_CurrentFileType == FileType.ImageMultiplePages) _MultiPageImages[_MultiPageCurrentIndex] = cloneImage;
            pictureEditViewer.Image.Dispose();
            pictureEditViewer.Image = cloneImage;
            _SetZoomMode(pictureEditViewer);
        }

        private void OnMenueRotateClick(object sender, EventArgs e)
        {
        }

        private void OnSubMenueRotate90Click(object sender, EventArgs e)
        {
            _RotateImage(RotateFlipType.Rotate90FlipNone);
        }

        private void OnSubMenueRotate180Click(object sender, EventArgs e)
        {
            _RotateImage(RotateFlipType.Rotate180FlipNone);
        }

        private void OnSubMenueRotate270Click(object sender, EventArgs e)
        {
            _RotateImage(RotateFlipType.Rotate270FlipNone);
        }

        private void OnSubMenueCopyToClipboardClick(object sender, EventArgs e)
        {
            // Only single-page images are copied; when a TIFF frame is shown the click does
            // nothing.
            if (_CurrentFileType == FileType.ImageSinglePage)
                pictureEditViewer.CopyImage();
        }

        #endregion

        #region Handling
        public bool IsPrintable
        {
            get
            {
                // The record viewer path of DisplayFromFile sets _CurrentFileType to None; documents
                // in the record viewer are not printable.
                return (_CurrentFileType != FileType.None && !(_recordViewerXr != null && _recordViewerXr.Visible));
            }
        }

        public bool IsSaveAsEnabled
        {
            get
            {
                return _FileTypesSaveAsEnabled.Contains(_CurrentFileType);
            }
        }
        #endregion

        #region Document Handling Methods

        /// <summary>
        /// The record viewer is created once, docked into this control and started with the
        /// recordInfo of that first call. Later calls reuse it and only replace its document list
        /// with the single given file before ShowDocs.
        /// </summary>
        private void _OpenPDFWithRecordViewer(string fileName, RecordInfo recordInfo)
        {
            _UnloadCurrentDocument();
            _CurrentFileType = FileType.None;
            _HideControls();
            if (_recordViewerXr == null)
            {
                this._recordViewerXr = MakeConnector.Connector(MakeConnector.ConnectorType.RecordViewer).GetRecordViewer();
                _recordViewerXr.Dock = DockStyle.Fill;
                _recordViewerXr.Parent = this;
                var info = recordInfo;
                _recordViewerXr.Start(info);
            }
            _recordViewerXr.Visible = true;
            _recordViewerXr.Documents = new List<string> { fileName };
            _recordViewerXr.ShowDocs();
        }

        /// <summary>
        /// Frees whatever the current FileType holds. It changes neither _CurrentFileType nor
        /// visibility; CloseDocument does that afterwards.
        /// </summary>
        private void _UnloadCurrentDocument()
        {
            switch (_CurrentFileType)
            {
                case FileType.PDF:
                    pdfViewerViewer.CloseDocument();
                    break;
                case FileType.ImageSinglePage:
                    if (pictureEditViewer.Image != null)
                    {
                        pictureEditViewer.Image.Dispose();
                        pictureEditViewer.Image = null;
                    }
                    break;
                case FileType.ImageMultiplePages:
                    // Reset to -1 so that a later multi-page load can select frame 0.
                    _MultiPageCurrentIndex = _MultiPageCurrentIndexDefault;
                    if (_MultiPageImages.Count > 0)
                    {
                        for (int i = 0; i < _MultiPageImages.Count; i++)
                        {
                            _MultiPageImages[i].Dispose();
                        }
                        _MultiPageImages.Clear();
                    }
                    break;
                case FileType.RTF:
                    // Replacing the content with a new empty document releases the loaded one.
                    richEditControlViewer.CreateNewDocument(false);
                    break;
                case FileType.TXT:
                    richEditControlViewer.Text = string.Empty;
                    break;
                case FileType.WebView:
                    break;
            }
        }

        // Including everything, needed for loading
        public void DisplayFromFile(string fileName, RecordInfo recordInfo)
        {
            // Shared path for Word and RTF files. It sets the type and shows the rich-edit control
            // before loading, and stores the name only after LoadDocument returns, so a load
            // exception leaves _CurrentFileName empty.
            void loadRTFEdit(DocumentFormat format)
            {
                _CurrentFileType = FileType.RTF;
                _ShowControl(richEditControlViewer);
                richEditControlViewer.LoadDocument(fileName, format);
                _CurrentFileName = fileName;
            }

            OnBeforeDocumentChange();
            // Cleared up front, so any path that loads nothing leaves it empty.
            _CurrentFileName = string.Empty;
            if (File.Exists(fileName))
            {
                // Lowercased so matching ignores case. A name without an extension gives an empty
                // string, falls to the default branch and ends as None.
                string extension = Path.GetExtension(fileName).ToLower();
                switch (extension)
                {
                    case ".pdf":
                        // When the helper check is true, the PDF goes to the record viewer and the
                        // built-in PDF viewer is not touched.
                        if (Helper.IsZugferdRechnung(fileName)) this._OpenPDFWithRecordViewer(fileName, recordInfo);
                        else
                        {
                            _CurrentFileType = FileType.PDF;
                            _ShowControl(pdfViewerViewer);
                            pdfViewerViewer.LoadDocument(fileName);
                            _SetZoomMode(pdfViewerViewer);
                        }
                        _CurrentFileName = fileName;
                        break;
                    case ".doc":
                        loadRTFEdit(DocumentFormat.Doc);
                        break;
                    case ".docx":
                    case ".docm":
                        loadRTFEdit(DocumentFormat.Docm);
                        break;
                    case ".rtf":
                        loadRTFEdit(DocumentFormat.Rtf);
                        break;
                    case ".xml":
                        // XML files always go to the record viewer.
                        this._OpenPDFWithRecordViewer(fileName, recordInfo);
                        break;
                    case ".txt":
                        _CurrentFileType = FileType.TXT;
                        _ShowControl(richEditControlViewer);
                        // Plain text is read whole into the rich-edit control, which is set to
                        // read-only at design time.
                        richEditControlViewer.Text = File.ReadAllText(fileName);
                        _CurrentFileName = fileName;
                        break;
                    default:
                        #region ImageViewer
                        if (_ImageFileExtensions.Contains(extension))
                        {
                            int nrImages = 1;
                            // The frame count comes from the first frame dimension. Any failure
                            // while opening or counting falls back to 1, so an unreadable TIFF
                            // takes the single-page path, where Image.FromFile is tried again.
                            if (_ImageFileExtensionsMultiPage.Contains(extension))
                            {
                                try
                                {
                                    Image ImageFile = Image.FromFile(fileName);
                                    FrameDimension objfd = new FrameDimension(ImageFile.FrameDimensionsList[0]);
                                    nrImages = ImageFile.GetFrameCount(objfd);
                                }
                                catch
                                {
                                    nrImages = 1;
                                }
                            }
                            // Decided before the page-count branch, so single-page and multi-page
                            // images share the same rotation rule.
                            _AllowImageRotation = !_ImageFileExtensionsWithoutRotation.Contains(extension);
                            if (nrImages <= 1)
                            {
                                _CurrentFileType = FileType.ImageSinglePage;
                                _ShowControl(pictureEditViewer);
                                pictureEditViewer.Properties.ZoomingOperationMode = ZoomingOperationMode.MouseWheel;
                                pictureEditViewer.Image = Image.FromFile(fileName);
                                _SetZoomMode(pictureEditViewer);
                            }
                            else
                            {
                                _CurrentFileType = FileType.ImageMultiplePages;
                                _ShowControl(pictureEditViewer);
                                _MultiPageImages.Clear();
                                _MultiPageCurrentIndex = _MultiPageCurrentIndexDefault;
                                // Each frame opens the file again and selects its own frame, so
                                // every list entry is a separate Image fixed on one page.
                                for (int frame = 0; frame < nrImages; frame++)
                                {
                                    Image image = Image.FromFile(fileName);
                                    FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
                                    image.SelectActiveFrame(dimension, frame);
                                    _MultiPageImages.Add(image);
                                }
                                // Shows the first frame; the index was reset above, so a frame 0 of
                                // an earlier TIFF does not count as the page already shown.
                                _LoadMultiPageImageToPictureEdit(0);
                            }
                            _CurrentFileName = fileName;
                        }
                        else
                        {
                            _CurrentFileType = FileType.None;
                            _HideControls();
                        }
                        #endregion
                        break;
                }
            }
            else
            {
                _CurrentFileType = FileType.None;
                _HideControls();
            }

            // Raised on every path, including a missing file or an unknown extension.
            OnAfterDocumentChange();
        }

        /// <summary>
        /// Always clears the name. Only when something is loaded does it raise the change events,
        /// free the content and hide the viewers. The temp file is removed in every case.
        /// </summary>
        public void CloseDocument()
        {
            _CurrentFileName = string.Empty;
            if (_CurrentFileType != FileType.None)
            {
                OnBeforeDocumentChange();
                _UnloadCurrentDocument();
                _CurrentFileType = FileType.None;
                _HideControls();
                OnAfterDocumentChange();
            }
            _DeleteTempFile();
        }

        #endregion

        #region Special Document Handling Methods

        /// <summary>
        /// Writes the current content to fileName as a PDF. PDFs are copied as they are, images are
        /// placed into a document and exported, and RTF and TXT use the rich-edit export. Nothing
        /// is written for None or WebView.
        /// </summary>
        public void SaveDocumentToPDF(string fileName)
        {
            void exportDocumentImageToPDF(RichEditDocumentServer server, DocumentImage docImage)
            {
                // Sizes the first section's page so the image fits inside the margins. For
                // example, an image 500 wide with left and right margins of 60 each gives a page
                // width of 620; height is derived the same way from the top and bottom margins.
                server.Document.Sections[0].Page.Width = docImage.Size.Width + server.Document.Sections[0].Margins.Right + server.Document.Sections[0].Margins.Left;
                server.Document.Sections[0].Page.Height = docImage.Size.Height + server.Document.Sections[0].Margins.Top + server.Document.Sections[0].Margins.Bottom;
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    server.ExportToPdf(fs);
                }
            }
            switch (_CurrentFileType)
            {
                case FileType.PDF:
                    // File.Copy without the overwrite flag throws when fileName already exists; a
                    // missing source writes nothing.
                    if (File.Exists(_CurrentFileName)) File.Copy(_CurrentFileName, fileName);
                    break;
                case FileType.ImageSinglePage:
                    using (RichEditDocumentServer server = new RichEditDocumentServer())
                    {
                        // Reads the image from the original file, so the PDF shows the file on
                        // disk rather than the picture editor's current image.
                        DocumentImage docImage = server.Document.Images.Append(DocumentImageSource.FromFile(_CurrentFileName));
                        exportDocumentImageToPDF(server, docImage);
                    }
                    break;
                case FileType.ImageMultiplePages:
                    using (RichEditDocumentServer server = new RichEditDocumentServer())
                    {
                        DocumentImage docImage = null;
                        for (int i = 0; i < _MultiPageImages.Count; i++)
                        {
                            // All frames are appended to one document; the page size is then
                            // derived from the last appended frame only.
                            docImage = server.Document.Images.Append(DocumentImageSource.FromImage(_MultiPageImages[i]));
                        }
                        exportDocumentImageToPDF(server, docImage);
                    }
                    break;
                case FileType.RTF:
                    richEditControlViewer.ExportToPdf(fileName);
                    break;
                case FileType.TXT:
                    richEditControlViewer.ExportToPdf(fileName);
                    break;
            }
        }

        public void DisplayFirstPage()
        {
            _MultiPageMove(MultiPageMove.FirstPage);
        }

        public void DisplayLastPage()
        {
            _MultiPageMove(MultiPageMove.LastPage);
        }

        public void DisplayNextPage()
        {
            _MultiPageMove(MultiPageMove.NextPage);
        }

        public void DisplayPreviousPage()
        {
            _MultiPageMove(MultiPageMove.PreviousPage);
        }

        public void SetZoom100()
        {
            _SetZoomMode(ZoomMode.Zoom100Percent);
        }

        public void SetZoomWidthViewer()
        {
            _SetZoomMode(ZoomMode.ZoomWidthViewer);
        }

        public void SetZoomHeightViewer()
        {
            _SetZoomMode(ZoomMode.ZoomHeightViewer);
        }

        public void PrintDialog(object parent)
        {
            // https://www.codeguru.com/visual-basic/printing-a-form-or-control-using-the-printdialog-class-in-the-ms.net-framework/
            void printImage(Image imageToPrint, string deviceName)
            {
                // Renders one image on a page with zero margins, stretched to the full client page
                // size with a white border on all sides, and prints it as a separate job.
                PrintingSystem printingSystem = new PrintingSystem();
                int margins = 0;
                printingSystem.PageSettings.TopMargin = printingSystem.PageSettings.BottomMargin = printingSystem.PageSettings.RightMargin = printingSystem.PageSettings.LeftMargin = margins;
                BrickGraphics gr = printingSystem.Graph;
                printingSystem.Begin();
                gr.Modifier = BrickModifier.MarginalHeader;
                RectangleF rectangle = new RectangleF(new PointF(0f, 0f), new System.Drawing.SizeF(gr.ClientPageSize.Width, gr.ClientPageSize.Height));
                gr.DrawImage(imageToPrint, rectangle, DevExpress.XtraPrinting.BorderSide.All, Color.White);
                printingSystem.End();
                printingSystem.Print(deviceName);
            }
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                string printer = printDialog.PrinterSettings.PrinterName;
                // An empty printer name ends the call without printing.
                if (!string.IsNullOrEmpty(printer))
                {
                    switch (_CurrentFileType)
                    {
                        case FileType.PDF:
                            PdfPrinterSettings printerSettingsPDF = new PdfPrinterSettings()
                            {
                                Settings =
                                {
                                    PrinterName = printer
                                }
                            };
                            pdfViewerViewer.Print(printerSettingsPDF);
                            break;
                        case FileType.ImageSinglePage:
                            printImage(pictureEditViewer.Image, printer);
                            break;
                        case FileType.ImageMultiplePages:
                            // Each frame goes through printImage, so a TIFF with 4 frames makes 4
                            // print jobs.
                            for (int i = 0; i < _MultiPageImages.Count; i++)
                            {
                                printImage(_MultiPageImages[i], printer);
                            }
                            break;
                        case FileType.RTF:
                        case FileType.TXT:
                            // RTF and TXT both print through the rich-edit control with only the
                            // printer name set.
                            PrinterSettings printerSettings = new PrinterSettings()
                            {
                                PrinterName = printer
                            };
                            richEditControlViewer.Print(printerSettings);
                            break;
                    }
                }
            }
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Only single-page images are refitted on resize, and only in the width or height modes,
        /// because 100% does not depend on the control size.
        /// </summary>
        private void ctlNewViewer_Resize(object sender, EventArgs e)
        {
            switch (_CurrentFileType)
            {
                case FileType.ImageSinglePage:
                    if (_ZoomMode == ZoomMode.ZoomWidthViewer || _ZoomMode == ZoomMode.ZoomHeightViewer)
                    {
                        _SetZoomMode(pictureEditViewer);
                    }
                    break;
            }
        }

        private void pictureEditViewer_PopupMenuShowing(object sender, DevExpress.XtraEditors.Events.PopupMenuShowingEventArgs e)
        {
            // The menu is rebuilt on first use, or when the rotation permission differs from the
            // one it was last built with. For example, after a .png and then a .wmf, the rebuild
            // removes the rotate submenu.
            if (!_IsPictureEditMenueCustomized || _IsPictureEditMenueAllowImageRotation != _AllowImageRotation)
            {
                e.PopupMenu.Items.Clear();
                if (_AllowImageRotation)
                {
                    DXSubMenuItem itemRotate = new DXSubMenuItem("Drehen", OnMenueRotateClick);
                    itemRotate.Items.Add(new DXMenuItem("90 Grad", OnSubMenueRotate90Click));
                    itemRotate.Items.Add(new DXMenuItem("180 Grad", OnSubMenueRotate180Click));
                    itemRotate.Items.Add(new DXMenuItem("270 Grad", OnSubMenueRotate270Click));
                    e.PopupMenu.Items.Add(itemRotate);
                }
                e.PopupMenu.Items.Add(new DXMenuItem("Kopieren in Zwischenablage", OnSubMenueCopyToClipboardClick));
                DXSubMenuItem itemZoom = new DXSubMenuItem("Zoom", OnMenueZoomClick);
                itemZoom.Items.Add(new DXMenuItem("100%", OnMenueZoom100Click));
                itemZoom.Items.Add(new DXMenuItem("Beleg Breite", OnMenueZoomBelegBreiteClick));
                itemZoom.Items.Add(new DXMenuItem("Beleg Höhe", OnMenueZoomBelegHoeheClick));
                e.PopupMenu.Items.Add(itemZoom);
                this._IsPictureEditMenueCustomized = true;
                this._IsPictureEditMenueAllowImageRotation = _AllowImageRotation;
            }
        }

        private void pictureEditViewer_LoadCompleted(object sender, EventArgs e)
        {
        }

        private void pictureEditViewer_MouseWheel(object sender, MouseEventArgs e)
        {
            // A standard wheel notch reports a Delta of 120, so each notch changes ZoomPercent by
            // 1.2, and a negative Delta zooms out. Marking the event handled stops the editor's
            // default wheel handling.
            pictureEditViewer.Properties.ZoomPercent += e.Delta * 0.01f;
            DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e).Handled = true;
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private PdfViewer pdfViewerViewer;
        private RichEditControl richEditControlViewer;
        private PictureEdit pictureEditViewer;

        /// <summary>
        /// Disposes the component container; the base class disposes the three viewers as child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The locations and sizes set here have no effect at run time, because _ShowControl docks
        /// the shown viewer to fill the control. All three viewers start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.pdfViewerViewer = new DevExpress.XtraPdfViewer.PdfViewer();
            this.richEditControlViewer = new DevExpress.XtraRichEdit.RichEditControl();
            this.pictureEditViewer = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEditViewer.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pdfViewerViewer
            // 
            this.pdfViewerViewer.Location = new System.Drawing.Point(275, 3);
            this.pdfViewerViewer.Name = "pdfViewerViewer";
            this.pdfViewerViewer.Size = new System.Drawing.Size(189, 69);
            this.pdfViewerViewer.TabIndex = 1;
            this.pdfViewerViewer.Visible = false;
            // 
            // richEditControlViewer
            // 
            this.richEditControlViewer.Location = new System.Drawing.Point(237, 78);
            this.richEditControlViewer.Name = "richEditControlViewer";
            this.richEditControlViewer.Options.DocumentSaveOptions.CurrentFormat = DevExpress.XtraRichEdit.DocumentFormat.PlainText;
            this.richEditControlViewer.ReadOnly = true;
            this.richEditControlViewer.Size = new System.Drawing.Size(189, 106);
            this.richEditControlViewer.TabIndex = 3;
            this.richEditControlViewer.Visible = false;
            // 
            // pictureEditViewer
            // 
            this.pictureEditViewer.Location = new System.Drawing.Point(17, 107);
            this.pictureEditViewer.Name = "pictureEditViewer";
            this.pictureEditViewer.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureEditViewer.Size = new System.Drawing.Size(194, 68);
            this.pictureEditViewer.TabIndex = 5;
            this.pictureEditViewer.Visible = false;
            this.pictureEditViewer.LoadCompleted += new System.EventHandler(this.pictureEditViewer_LoadCompleted);
            this.pictureEditViewer.PopupMenuShowing += new DevExpress.XtraEditors.Events.PopupMenuShowingEventHandler(this.pictureEditViewer_PopupMenuShowing);
            // 
            // ctlWKViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureEditViewer);
            this.Controls.Add(this.richEditControlViewer);
            this.Controls.Add(this.pdfViewerViewer);
            this.Name = "ctlWKViewer";
            this.Size = new System.Drawing.Size(467, 233);
            this.Resize += new System.EventHandler(this.ctlNewViewer_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureEditViewer.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
