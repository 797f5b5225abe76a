// Test environment of the ZM work item as examples/ZMHost starts it: a database of its own (schema and
// seed-zm.sql), German culture, the Tampa stand-in's shell with a ZMWorkitem for client 500 and 2024,
// and answers to the modal windows the jobs open.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Basis.Windows.Forms.Browser;
using Daltetec.Pelriro.Fibu.ZM;
using Daltetec.Pelriro.Fibu.ZM.Views;
using Pelriro.SqlServerStandIn;
using Tampa.Framework.Library.Services;
using Tampa.Framework.Library.UI;
using Tampa.Kernel;
using Tampa.Lists.Base;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Daltetec.Pelriro.Fibu.ZM.Tests
{
    internal sealed class ZMUmgebung : IDisposable
    {
        public const int PersonId = 500;
        public const int Jahr = 2024;

        private readonly List<KeyValuePair<Func<Form, bool>, Action<Form>>> _Antworten = new List<KeyValuePair<Func<Form, bool>, Action<Form>>>();
        private readonly System.Windows.Forms.Timer _Timer = new System.Windows.Forms.Timer { Interval = 50 };
        private readonly HashSet<Form> _Beantwortet = new HashSet<Form>();

        public ZMUmgebung(Action<ZMUmgebung> vorDemOeffnen = null)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
            Ordner = Path.Combine(Path.GetTempPath(), "zm-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ordner);
            string bin = Path.GetDirectoryName(typeof(ZMUmgebung).Assembly.Location);
            Database = new Database(new SqlStandInFactory(), "Data Source=" + Path.Combine(Ordner, "zm.db") + ";Init Scripts="
                + Path.Combine(bin, "schema.sql") + "," + Path.Combine(bin, "seed-zm.sql"));
            _Timer.Tick += Antworten;
            _Timer.Start();
            vorDemOeffnen?.Invoke(this);

            Shell = new TampaShell(Database);
            Shell.Show();
            WorkItem = Shell.AddWorkItem<ZMWorkitem>(new ContextData { PersonId = PersonId, Jahr = Jahr, MitId = 1, Aktentyp = 1, ManNr = 10100, ZustKanzlei = 1, ZeitId = 2024 });
            Broker = new ZMPropertyBroker(WorkItem.Properties);
            Application.DoEvents();
        }

        public string Ordner { get; }

        public Database Database { get; }

        public TampaShell Shell { get; }

        public ZMWorkitem WorkItem { get; }

        /// <summary>A broker over the work item's properties (the property pages write them the same way).</summary>
        public ZMPropertyBroker Broker { get; }

        /// <summary>Texts of the modal windows answered so far (title: message).</summary>
        public List<string> Gesehen { get; } = new List<string>();

        public Basis.Windows.Forms.Browser.DataGridView Liste
        {
            get { return (Basis.Windows.Forms.Browser.DataGridView)typeof(ListWorkItemBase).GetProperty("View", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(WorkItem); }
        }

        public List<DataGridRow> Zeilen
        {
            get { return Liste.Rows.Cast<DataGridRow>().Where(r => r.IsDataRow).ToList(); }
        }

        public ListHeader Kopf
        {
            get { return (ListHeader)typeof(ZMWorkitem).GetField("_Header", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(WorkItem); }
        }

        /// <summary>Runs a command of the work item as the shell's menu does.</summary>
        public void Befehl(string name)
        {
            WorkItem.Commands[name].Execute();
            Application.DoEvents();
        }

        /// <summary>Answers the next modal windows that match: the action closes them (e.g. DialogResult = Yes).</summary>
        public void Beantworte(Func<Form, bool> passt, Action<Form> antwort)
        {
            _Antworten.Add(new KeyValuePair<Func<Form, bool>, Action<Form>>(passt, antwort));
        }

        /// <summary>Message boxes (and other modal windows) are closed with this result unless answered otherwise.</summary>
        public DialogResult Standardantwort { get; set; } = DialogResult.OK;

        public DataTable Abfrage(string sql, params object[] namenUndWerte)
        {
            var parameter = new List<System.Data.Common.DbParameter>();
            for (int i = 0; i + 1 < namenUndWerte.Length; i += 2)
            {
                parameter.Add(Database.CreateParameter((string)namenUndWerte[i], namenUndWerte[i + 1]));
            }
            return Database.FillTable(sql, parameter.ToArray());
        }

        /// <summary>Chooses a file in an open or save dialog: the file name box stands beside its accept button.</summary>
        public static void DateiWaehlen(Form dialog, string datei)
        {
            var knopf = (Button)dialog.AcceptButton;
            Alle(dialog).OfType<ComboBox>().Single(c => c.Top == knopf.Top).Text = datei;
            knopf.PerformClick();
        }

        /// <summary>The texts of the shell's menu items, sub-menus included.</summary>
        public List<string> Menue()
        {
            var texte = new List<string>();
            Action<ToolStripItemCollection> sammeln = null;
            sammeln = items =>
            {
                foreach (ToolStripItem item in items)
                {
                    texte.Add(item.Text);
                    if (item is ToolStripDropDownItem dropDown)
                    {
                        sammeln(dropDown.DropDownItems);
                    }
                }
            };
            foreach (ToolStrip strip in Alle(Shell).OfType<ToolStrip>())
            {
                sammeln(strip.Items);
            }
            return texte;
        }

        public static string Text(Form form)
        {
            FieldInfo nachricht = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            string text = nachricht != null ? Convert.ToString(nachricht.GetValue(form)) : string.Join(" ", Alle(form).Select(c => c.Text));
            return form.Text + ": " + text;
        }

        public static IEnumerable<Control> Alle(Control control)
        {
            foreach (Control kind in control.Controls)
            {
                yield return kind;
                foreach (Control enkel in Alle(kind))
                {
                    yield return enkel;
                }
            }
        }

        private void Antworten(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || !form.Visible || _Beantwortet.Contains(form))
                {
                    continue;
                }
                _Beantwortet.Add(form);
                Gesehen.Add(Text(form));
                var antwort = _Antworten.FirstOrDefault(a => a.Key(form));
                if (antwort.Value != null)
                {
                    _Antworten.Remove(antwort);
                }
                // answered from the message loop, not inside the timer, so the answer may open further modal windows
                form.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (antwort.Value != null)
                        {
                            antwort.Value(form);
                        }
                        else
                        {
                            form.DialogResult = Standardantwort;
                        }
                    }
                    catch (Exception ex)
                    {
                        Gesehen.Add("Fehler beim Antworten: " + ex);
                        form.Close();
                    }
                }));
            }
        }

        public void Dispose()
        {
            _Timer.Stop();
            // the program leaves its closed dialogs to the garbage collector; under Mono a form's finalizer must not run
            foreach (Form form in _Beantwortet.Where(f => !f.IsDisposed))
            {
                form.Dispose();
            }
            Shell.Close();
            Shell.Dispose();
            Application.DoEvents();
            Directory.Delete(Ordner, true);
        }
    }
}

namespace Daltetec.Pelriro.Fibu.ZM.Tests
{
    /// <summary>The places of the list header (Enums.InhaltHeaderEnum).</summary>
    internal static class Kopf
    {
        public const int Meldezeitraum = 0;
        public const int UStIdNr = 1;
        public const int Lieferungen = 2;
        public const int SonstigeLeistungen = 3;
        public const int Dreiecksgeschaefte = 4;
        public const int Meldung = 7;
    }
}
