// Stand-in for the host's printing (Tampa.Print, Tampa.Print.Interfaces, Tampa.Lists.Base.Print):
// there is no report engine here, so printing writes what the work item hands over (its sections
// with their document informations and rows) to a text file in the data folder's "Druck" folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Basis.Tools;
using Tampa.Print.Interfaces;

namespace Tampa.Print.Interfaces
{
    public interface ISection
    {
        string Title { get; }

        /// <summary>Writes the section as text.</summary>
        void WriteTo(TextWriter writer);
    }
}

namespace Tampa.Print
{
    /// <summary>Named values handed to a report (variables such as "MandantName").</summary>
    public class NamedValueCollection : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _Values = new List<KeyValuePair<string, object>>();

        public object this[string name]
        {
            get { return _Values.Where(v => v.Key == name).Select(v => v.Value).FirstOrDefault(); }
        }

        public void Add<T>(string name, T value)
        {
            _Values.RemoveAll(v => v.Key == name);
            _Values.Add(new KeyValuePair<string, object>(name, value));
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class PrintService
    {
        /// <summary>Writes the sections to a new file and returns its name.</summary>
        public static string Print(string title, IEnumerable<ISection> sections)
        {
            string folder = Path.Combine(new TampaSettings().DataPath(), "Druck");
            Directory.CreateDirectory(folder);
            string fileName = Path.Combine(folder, string.Format("{0}_{1:yyyyMMdd_HHmmss_fff}.txt", Safe(title), DateTime.Now));
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                foreach (ISection section in sections ?? Enumerable.Empty<ISection>())
                {
                    section.WriteTo(writer);
                    writer.WriteLine();
                }
            }
            return fileName;
        }

        private static string Safe(string text)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                text = (text ?? "Druck").Replace(c, '_');
            }
            return text.Replace(' ', '_');
        }
    }
}

namespace Tampa.Lists.Base.Print
{
    using Basis.Windows.Forms.Browser;
    using Tampa.Print;

    /// <summary>A list printed as a table of its visible columns, with the document informations as its head.</summary>
    public class BrowserPrintSection : ISection
    {
        private readonly List<DataGridRow> _Rows;

        public BrowserPrintSection(string title, IEnumerable<DataGridRow> rows)
        {
            Title = title;
            _Rows = rows.ToList();
            DocumentInformations = new NamedValueCollection();
        }

        public string Title { get; private set; }

        /// <summary>The report variables (a NamedValueCollection).</summary>
        public IEnumerable<KeyValuePair<string, object>> DocumentInformations { get; private set; }

        public IList<DataGridRow> Rows
        {
            get { return _Rows; }
        }

        public void WriteTo(TextWriter writer)
        {
            writer.WriteLine(Title);
            writer.WriteLine(new string('=', Title.Length));
            foreach (KeyValuePair<string, object> information in DocumentInformations)
            {
                writer.WriteLine("{0}: {1}", information.Key, information.Value);
            }
            writer.WriteLine();
            if (_Rows.Count == 0)
            {
                writer.WriteLine("(keine Zeilen)");
                return;
            }
            List<DataGridColumn> columns = _Rows[0].Band.VisibleColumns.ToList();
            writer.WriteLine(string.Join("\t", columns.Select(c => c.Caption ?? c.Key)));
            foreach (DataGridRow row in _Rows)
            {
                writer.WriteLine(string.Join("\t", columns.Select(c => row.Cells[c.Key].Text)));
            }
            writer.WriteLine("{0} Zeile(n)", _Rows.Count);
        }
    }
}
