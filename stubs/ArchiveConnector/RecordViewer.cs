// Stand-in for the archive connector's record viewer (SBA.RecordViewer): lists the record's documents
// and shows the selected one as text (an e-invoice XML indented; any other file by name and size).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SBA.Record.Interface;

namespace SBA.RecordViewer
{
    public interface IRecordViewer
    {
        bool Visible { get; set; }
        DockStyle Dock { get; set; }
        Control Parent { get; set; }
        List<string> Documents { get; set; }
        void Start(RecordInfo recordInfo);
        void ShowDocs();
    }

    public class RecordViewerControl : UserControl, IRecordViewer
    {
        private readonly ListBox _List = new ListBox { Dock = DockStyle.Top, Height = 40 };
        private readonly TextBox _Text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public RecordViewerControl()
        {
            Controls.Add(_Text);
            Controls.Add(_List);
            _List.SelectedIndexChanged += (sender, e) => _Text.Text = Describe(_List.SelectedItem as string);
        }

        public List<string> Documents { get; set; } = new List<string>();

        public RecordInfo RecordInfo { get; private set; }

        public void Start(RecordInfo recordInfo)
        {
            RecordInfo = recordInfo;
        }

        public void ShowDocs()
        {
            _List.Items.Clear();
            foreach (string document in Documents) _List.Items.Add(document);
            if (_List.Items.Count > 0) _List.SelectedIndex = 0;
        }

        private static string Describe(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return string.Empty;
            if (string.Equals(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase))
            {
                var document = new XmlDocument();
                document.Load(fileName);
                using (var writer = new StringWriter())
                using (var xml = new XmlTextWriter(writer) { Formatting = Formatting.Indented })
                {
                    document.WriteTo(xml);
                    xml.Flush();
                    return writer.ToString().Replace("\n", Environment.NewLine);
                }
            }
            return Path.GetFileName(fileName) + " (" + new FileInfo(fileName).Length + " Bytes)";
        }
    }
}
