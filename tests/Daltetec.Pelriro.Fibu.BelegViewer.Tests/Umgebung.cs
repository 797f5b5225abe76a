/*
 * Base class for the test classes here. A static constructor points .NET configuration at the test
 * assembly's .config once. xUnit creates one instance per test, and each instance deletes the
 * database file and writes six sample documents into a new GUID-named temporary folder. Each
 * instance also shows a host form, whose handle is passed to Start, and starts a timer that
 * records and closes message boxes. Helpers reach private members by reflection, store folder-mode
 * settings, start a viewer and read folder locks. Dispose disposes every open form and deletes the
 * folder. Tests run serially because they share the database file and Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Daltetec.Pelriro.Fibu.BelegViewer.Tests
{
    /// <summary>
    /// Test surroundings: the test assembly's .config (database stand-in, SrpConfiguration), a fresh
    /// database from schema and sample data, a folder of documents, a host window, and message boxes
    /// that are answered and recorded.
    /// </summary>
    public abstract class Umgebung : IDisposable
    {
        public const int Mueller = 1;       // Mitarbeiter MUE
        public const int Schmidt = 2;       // Mitarbeiter SCH, angemeldet
        public const int Mandant = 100;     // ohne DMS
        public const int MandantDms = 200;  // mit DMS und Archiveinträgen
        /// <summary>
        /// The month and year of this date are what Start stores as BuchMonat and BuchJahr.
        /// </summary>
        public static readonly DateTime Buchungsdatum = new DateTime(2026, 3, 15);

        /// <summary>
        /// WinForms timers tick only while a message loop runs. A modal message box runs its own
        /// loop, so boxes shown by code under test are answered within about 50 ms.
        /// </summary>
        private readonly Timer _MeldungsTimer = new Timer { Interval = 50 };

        /// <summary>
        /// Runs once, before the first test instance, so configuration is redirected before any
        /// test code reads it.
        /// </summary>
        static Umgebung()
        {
            string config = typeof(Umgebung).Assembly.Location + ".config";
            // Looked up by reflection; when the property is absent, the else branch sets
            // APP_CONFIG_FILE instead.
            PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            if (setup != null)
            {
                // Mono: the runner has read its own .config already; a new client configuration
                // system reads the test's.
                ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ConfigurationFile = config;
                Type manager = typeof(System.Configuration.ConfigurationManager);
                object system = Activator.CreateInstance(manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
                // Replaces ConfigurationManager's configuration system with the new instance, so
                // later reads go through it.
                manager.GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { system });
            }
            else AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", config);
        }

        protected Umgebung()
        {
            string basis = Path.GetDirectoryName(typeof(Umgebung).Assembly.Location);
            // The file name is fixed and sits next to the assembly, so every test removes the same
            // file.
            File.Delete(Path.Combine(basis, "belegviewer-tests.db"));
            // A new GUID-named folder per test keeps the documents of different tests apart.
            Ordner = Path.Combine(Path.GetTempPath(), "belegviewer-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ordner);
            SchreibePdf(Pfad("a_Rechnung.pdf"), "Rechnung", "Positionen");
            // 200 lines give the RTF a real end position for the caret test.
            File.WriteAllText(Pfad("b_Gutschrift.rtf"), @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 " + string.Concat(Enumerable.Range(1, 200).Select(i => @"Zeile " + i + @"\par ")) + "}");
            File.WriteAllText(Pfad("c_Kassenbeleg.txt"), "Kassenbeleg\nSumme 12,50 EUR\n");
            using (Bitmap bild = Bild(300, 200, Color.LightBlue)) bild.Save(Pfad("d_Quittung.png"), ImageFormat.Png);
            // Two pages of different colour let the page-turn test tell them apart.
            SchreibeTiff(Pfad("e_Lieferschein.tif"), 200, 300, Color.White, Color.Yellow);
            File.WriteAllText(Pfad("f_XRechnung.xml"), "<?xml version=\"1.0\"?><Invoice xmlns=\"urn:oasis:names:specification:ubl:schema:xsd:Invoice-2\"><ID xmlns=\"urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2\">RE-1</ID></Invoice>");

            _MeldungsTimer.Tick += (sender, e) => BeantworteMeldungen();
            _MeldungsTimer.Start();
            // Start receives this form's window handle as an int.
            Host = new Form { Text = "Buchen vom Beleg (Test)", ShowInTaskbar = false };
            Host.Show();
        }

        protected string Ordner { get; }

        protected Form Host { get; }

        /// <summary>Caption and text of each message box shown so far.</summary>
        protected List<string> Meldungen { get; } = new List<string>();

        protected string Pfad(string datei) => Path.Combine(Ordner, datei);

        public void Dispose()
        {
            _MeldungsTimer.Dispose();
            // ToList copies the collection first, because disposing a form removes it from
            // OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
            // An IOException, for example from a file still held open, is ignored so that teardown
            // cannot fail a test.
            try { Directory.Delete(Ordner, true); } catch (IOException) { }
        }

        /// <summary>
        /// Looks only at fields declared on the runtime type. A wrong name makes GetField return
        /// null, which then throws NullReferenceException.
        /// </summary>
        protected static T Feld<T>(object objekt, string name)
        {
            return (T)objekt.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objekt);
        }

        protected static void Aufruf(object objekt, string methode, params object[] argumente)
        {
            objekt.GetType().GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objekt, argumente);
        }

        /// <summary>The Aktiv values (locking staff member, 0 = free) of the folder's rows.</summary>
        protected static int[] SperrendeMitarbeiter(string ordner)
        {
            var sperren = new List<int>();
            using (var db = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
            using (Daltetec.Pelriro.Utils.Database.DataReaderHelper reader = db.ExecuteReaderHelper("SELECT Aktiv FROM dbo.RE_BelegviewerOrdner WHERE Ordner = @Ordner", System.Data.CommandBehavior.Default, db.GetParameter("Ordner", ordner)))
            {
                while (reader.DataReader.Read()) sperren.Add(reader.GetInt32("Aktiv"));
            }
            // Distinct collapses the rows: a folder whose rows are all free yields {0}, and a
            // folder with no row yields an empty array.
            return sperren.Distinct().ToArray();
        }

        internal static BelegViewerForm ViewerForm(FibuBelegviewer viewer) => Feld<BelegViewerForm>(viewer, "_ViewerForm");

        /// <summary>Stores folder-mode settings for Müller and client 100.</summary>
        protected void SpeichereOrdnerEinstellungen(Action<ViewerProperties> aendern = null)
        {
            var properties = new ViewerProperties { Ordner = Ordner, PropStartAnzeigen = false, AnzeigenDatei = DocumentsToView.All, BelegVerarbeiten = BelegVerarbeitung.Copy };
            // This runs after the defaults are set, so the caller can override any of them.
            aendern?.Invoke(properties);
            new ViewerPropertiesRepository().WriteProperties(Mueller, ViewMode.DocumentsFromFolder, Mandant, properties);
        }

        protected FibuBelegviewer StarteOrdner(int anzahlBelege, Action<ViewerProperties> aendern = null)
        {
            // AnzahlBelege is the number of panes shown side by side, as the navigation test
            // shows.
            SpeichereOrdnerEinstellungen(p => { p.AnzahlBelege = anzahlBelege; aendern?.Invoke(p); });
            var viewer = new FibuBelegviewer();
            viewer.Start(Mueller, Host.Handle.ToInt32(), Mandant, Buchungsdatum);
            Assert.True(viewer.ZeigeBeleg());
            return viewer;
        }

        protected static IEnumerable<string> Angezeigt(FibuBelegviewer viewer)
        {
            // Empty panes come back as null.
            return ViewerForm(viewer).AngezeigteDokumente.Select(d => d == null ? null : d.Name);
        }

        private void BeantworteMeldungen()
        {
            // Message boxes are found as open forms whose type name contains "MessageBox". ToList
            // is needed because closing them changes OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                // If the msgbox_text field does not exist, only the caption and ": " are recorded.
                Meldungen.Add(form.Text + ": " + text?.GetValue(form));
                form.Close();
            }
        }

        private static Bitmap Bild(int breite, int hoehe, Color farbe)
        {
            var bild = new Bitmap(breite, hoehe);
            using (Graphics g = Graphics.FromImage(bild)) g.Clear(farbe);
            return bild;
        }

        /// <summary>An uncompressed RGB TIFF with one page per colour (libgdiplus writes no multi-page TIFF).</summary>
        private static void SchreibeTiff(string datei, int breite, int hoehe, params Color[] seiten)
        {
            using (var w = new BinaryWriter(File.Create(datei)))
            {
                // The byte order mark "II" and 42 start a little-endian TIFF. The first directory
                // follows at offset 8, right after this 8-byte header.
                w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
                w.Write(8);
                for (int seite = 0; seite < seiten.Length; seite++)
                {
                    long ifd = w.BaseStream.Position;
                    // The directory holds a 2-byte count, ten 12-byte entries and a 4-byte next
                    // offset, followed by three shorts. For page 1 this gives 8 + 2 + 120 + 4 + 6
                    // = 140, where the pixel data starts.
                    long daten = ifd + 2 + 10 * 12 + 4 + 6;
                    // Writes one 12-byte entry with count 1. Values of type 3 are masked to 16
                    // bits so they fill the first two bytes of the little-endian value field.
                    void Eintrag(short tag, short typ, int wert) { w.Write(tag); w.Write(typ); w.Write(1); w.Write(typ == 3 ? wert & 0xFFFF : wert); }
                    w.Write((short)10);
                    Eintrag(256, 4, breite);
                    Eintrag(257, 4, hoehe);
                    // An entry with count 3 whose value is the offset of the three shorts written
                    // after the directory, at daten - 6.
                    w.Write((short)258); w.Write((short)3); w.Write(3); w.Write((int)(daten - 6));
                    Eintrag(259, 3, 1);
                    Eintrag(262, 3, 2);
                    Eintrag(273, 4, (int)daten);
                    Eintrag(277, 3, 3);
                    Eintrag(278, 4, hoehe);
                    Eintrag(279, 4, breite * hoehe * 3);
                    Eintrag(284, 3, 1);
                    // The next directory starts right after this page's pixels, and 0 ends the
                    // chain. For a 200×300 page: 140 + 200·300·3 = 180140.
                    w.Write(seite + 1 < seiten.Length ? (int)(daten + breite * hoehe * 3) : 0);
                    w.Write((short)8); w.Write((short)8); w.Write((short)8);
                    // One RGB triple per pixel, so every page is a single colour.
                    for (int i = 0; i < breite * hoehe; i++) w.Write(new[] { seiten[seite].R, seiten[seite].G, seiten[seite].B });
                }
            }
        }

        /// <summary>A PDF with one line of text per page.</summary>
        protected static void SchreibePdf(string datei, params string[] seiten)
        {
            // Object 2 is a null placeholder, filled once the page numbers are known.
            var objekte = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var kinder = new List<string>();
            foreach (string text in seiten)
            {
                string inhalt = "BT /F1 24 Tf 72 720 Td (" + text + ") Tj ET";
                objekte.Add("<< /Length " + inhalt.Length + " >>\nstream\n" + inhalt + "\nendstream");
                // At this point objekte.Count is the 1-based object number of the content stream
                // that was just added.
                objekte.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents " + objekte.Count + " 0 R /Resources << /Font << /F1 3 0 R >> >> >>");
                // Here objekte.Count is the number of the page object. For two pages this gives
                // Kids [5 0 R 7 0 R].
                kinder.Add(objekte.Count + " 0 R");
            }
            objekte[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kinder) + "] /Count " + kinder.Count + " >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var positionen = new List<int>();
            for (int i = 0; i < objekte.Count; i++)
            {
                // The string is ASCII, so character counts are also the byte offsets the xref
                // table needs.
                positionen.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objekte[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // Object 0 is the free head entry, which is why Size and the xref count are one more
            // than the object count.
            pdf.Append("xref\n0 ").Append(objekte.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int position in positionen) pdf.Append(position.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objekte.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllText(datei, pdf.ToString(), Encoding.ASCII);
        }
    }
}
