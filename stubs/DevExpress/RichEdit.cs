// Stand-in for DevExpress.XtraRichEdit (RichEditControl, RichEditDocumentServer and the document API):
// RTF and plain text are shown in a read-only RichTextBox, .docx/.docm by their paragraphs' text; a
// "page" is one screen of lines. Export to PDF and printing write PDF files through PDFsharp.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.StandIn;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat
    {
        Undefined,
        PlainText,
        Rtf,
        Doc,
        Docm,
        OpenXml
    }

    public class DocumentSaveOptions
    {
        public DocumentFormat CurrentFormat { get; set; }
    }

    public class RichEditControlOptions
    {
        public DocumentSaveOptions DocumentSaveOptions { get; } = new DocumentSaveOptions();
    }

    public class RichEditControl : UserControl
    {
        private readonly RichTextBox _Box = new RichTextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, HideSelection = false };

        public RichEditControl()
        {
            Controls.Add(_Box);
            Document = new Document(_Box);
        }

        public Document Document { get; }

        public RichEditControlOptions Options { get; } = new RichEditControlOptions();

        public bool ReadOnly
        {
            get => _Box.ReadOnly;
            set => _Box.ReadOnly = value;
        }

        public override string Text
        {
            get => _Box.Text;
            set => _Box.Text = value ?? string.Empty;
        }

        public void ScrollToCaret() => _Box.ScrollToCaret();

        public RichEditCommand CreateCommand(RichEditCommandId id) => new RichEditCommand(this, id);

        public void CreateNewDocument(bool raiseInvalidOperation)
        {
            _Box.Clear();
        }

        public void LoadDocument(string fileName, DocumentFormat format)
        {
            switch (format)
            {
                case DocumentFormat.Rtf:
                    _Box.LoadFile(fileName, RichTextBoxStreamType.RichText);
                    break;
                case DocumentFormat.PlainText:
                    _Box.Text = File.ReadAllText(fileName);
                    break;
                case DocumentFormat.Docm:
                case DocumentFormat.OpenXml:
                    _Box.Text = ReadWordprocessingText(fileName);
                    break;
                default:
                    throw new NotSupportedException("Dieses Dokumentformat kann nicht angezeigt werden: " + Path.GetFileName(fileName));
            }
            _Box.SelectionStart = 0;
        }

        public void ExportToPdf(string fileName) => PdfWriter.WriteText(fileName, _Box.Text);

        public void Print(PrinterSettings settings) => PrintToFile.PrintText(_Box.Text, settings.PrinterName);

        /// <summary>Moves one screen of lines down (or up).</summary>
        internal void MovePage(int direction)
        {
            int lineHeight = Math.Max(_Box.Font.Height, 1);
            int linesPerPage = Math.Max(_Box.ClientSize.Height / lineHeight - 1, 1);
            int firstVisibleLine = _Box.GetLineFromCharIndex(_Box.GetCharIndexFromPosition(new Point(1, 1)));
            int lastLine = _Box.GetLineFromCharIndex(_Box.TextLength);
            int target = Math.Max(0, Math.Min(firstVisibleLine + direction * linesPerPage, lastLine));
            // Putting the caret on the page's last line first scrolls that page fully into view.
            int bottom = Math.Min(target + linesPerPage, lastLine);
            _Box.SelectionStart = direction > 0 ? Math.Max(_Box.GetFirstCharIndexFromLine(bottom), 0) : Math.Max(_Box.GetFirstCharIndexFromLine(target), 0);
            _Box.ScrollToCaret();
            _Box.SelectionStart = Math.Max(_Box.GetFirstCharIndexFromLine(target), 0);
            _Box.ScrollToCaret();
        }

        private static string ReadWordprocessingText(string fileName)
        {
            using (ZipArchive archive = ZipFile.OpenRead(fileName))
            using (Stream stream = archive.GetEntry("word/document.xml").Open())
            {
                XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
                return string.Join(Environment.NewLine, XDocument.Load(stream).Descendants(w + "p")
                    .Select(p => string.Concat(p.Descendants(w + "t").Select(t => t.Value))));
            }
        }
    }

    public class RichEditDocumentServer : IDisposable
    {
        public Document Document { get; } = new Document(null);

        public void ExportToPdf(Stream stream)
        {
            Section section = Document.Sections[0];
            PdfWriter.WriteImages(stream, Document.Images.Select(i => i.Image), new SizeF(section.Page.Width, section.Page.Height), section.Margins.Left);
        }

        public void Dispose()
        {
            foreach (DocumentImage image in Document.Images) image.Image.Dispose();
        }
    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    public enum RichEditCommandId
    {
        NextPage,
        PreviousPage
    }

    public class RichEditCommand
    {
        private readonly RichEditControl _Control;
        private readonly RichEditCommandId _Id;

        internal RichEditCommand(RichEditControl control, RichEditCommandId id)
        {
            _Control = control;
            _Id = id;
        }

        public void Execute()
        {
            _Control.MovePage(_Id == RichEditCommandId.NextPage ? 1 : -1);
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>A position in the document's text (a character index).</summary>
    public class DocumentPosition
    {
        private readonly int _Index;

        internal DocumentPosition(int index)
        {
            _Index = index;
        }

        public int ToInt() => _Index;
    }

    public class DocumentRange
    {
        internal DocumentRange(int start, int end)
        {
            Start = new DocumentPosition(start);
            End = new DocumentPosition(end);
        }

        public DocumentPosition Start { get; }

        public DocumentPosition End { get; }
    }

    /// <summary>Sizes in points (1/72 inch).</summary>
    public class SectionPage
    {
        public float Width { get; set; } = 595;
        public float Height { get; set; } = 842;
    }

    public class SectionMargins
    {
        public float Left { get; set; } = 72;
        public float Right { get; set; } = 72;
        public float Top { get; set; } = 72;
        public float Bottom { get; set; } = 72;
    }

    public class Section
    {
        public SectionPage Page { get; } = new SectionPage();
        public SectionMargins Margins { get; } = new SectionMargins();
    }

    public class DocumentImage
    {
        internal DocumentImage(Image image)
        {
            Image = image;
        }

        internal Image Image { get; }

        /// <summary>The image's size in points at 96 dpi.</summary>
        public SizeF Size => new SizeF(Image.Width * 72f / 96f, Image.Height * 72f / 96f);
    }

    public class DocumentImageSource
    {
        private DocumentImageSource(Image image)
        {
            Image = image;
        }

        internal Image Image { get; }

        public static DocumentImageSource FromFile(string fileName)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(fileName)))
            using (Image image = Image.FromStream(stream))
            {
                return new DocumentImageSource(new Bitmap(image));
            }
        }

        public static DocumentImageSource FromImage(Image image) => new DocumentImageSource(new Bitmap(image));
    }

    public class DocumentImageCollection : List<DocumentImage>
    {
        public DocumentImage Append(DocumentImageSource source)
        {
            var image = new DocumentImage(source.Image);
            Add(image);
            return image;
        }
    }

    public class Document
    {
        private readonly RichTextBox _Box;

        internal Document(RichTextBox box)
        {
            _Box = box;
        }

        public DocumentPosition CaretPosition
        {
            get => new DocumentPosition(_Box.SelectionStart);
            set
            {
                _Box.SelectionStart = value.ToInt();
                _Box.SelectionLength = 0;
            }
        }

        public DocumentRange Range => new DocumentRange(0, _Box.TextLength);

        public DocumentImageCollection Images { get; } = new DocumentImageCollection();

        public List<Section> Sections { get; } = new List<Section> { new Section() };
    }
}
