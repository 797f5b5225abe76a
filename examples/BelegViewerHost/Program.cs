// Example host: the booking screen's part of the bookkeeping program. It starts the receipt viewer
// for a user, client and booking date from the command line, shows a folder (no files given) or the
// given files, and offers the calls the booking screen makes as buttons. Events are printed.
//   BelegViewerHost.exe <idUser> <idMandant> <buchungsdatum yyyy-MM-dd> [file|url|archive number ...]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Daltetec.Pelriro.Fibu.BelegViewer;

namespace BelegViewerHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // With fewer than three arguments, the usage line is printed and the exit code is 2.
            // Every argument after the third is a receipt.
            if (args.Length < 3)
            {
                Console.WriteLine("BelegViewerHost.exe <idUser> <idMandant> <buchungsdatum yyyy-MM-dd> [Beleg ...]");
                return 2;
            }
            Application.EnableVisualStyles();
            // Malformed numbers or dates throw, and nothing catches the exception here. The date
            // must match exactly, for example "2024-03-31".
            var host = new HostForm(int.Parse(args[0]), int.Parse(args[1]),
                DateTime.ParseExact(args[2], "yyyy-MM-dd", CultureInfo.InvariantCulture), args.Skip(3).ToList());
            // This blocks until the host form closes, then returns 0 whatever the viewer did.
            Application.Run(host);
            return 0;
        }
    }

    internal class HostForm : Form
    {
        /// <summary>
        /// One viewer instance serves the whole lifetime of the form; every button and event
        /// handler works on it.
        /// </summary>
        private readonly FibuBelegviewer _Viewer = new FibuBelegviewer();
        private readonly int _IdUser;
        private readonly int _IdMandant;
        private readonly DateTime _Buchungsdatum;
        /// <summary>
        /// An empty list means the viewer shows a folder instead of files.
        /// </summary>
        private readonly List<string> _Belege;
        private readonly TextBox _Log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        private readonly TextBox _Datei = new TextBox { Width = 250 };

        public HostForm(int idUser, int idMandant, DateTime buchungsdatum, List<string> belege)
        {
            _IdUser = idUser;
            _IdMandant = idMandant;
            _Buchungsdatum = buchungsdatum;
            _Belege = belege;
            Text = "Buchen vom Beleg - Benutzer " + idUser + ", Mandant " + idMandant + ", " + buchungsdatum.ToString("d", CultureInfo.GetCultureInfo("de-DE"));
            Size = new Size(560, 400);
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 190 };
            // Each button is named after its label. Its click runs through Ausfuehren, so an
            // exception from the viewer is logged instead of ending the program.
            void Knopf(string text, Action action) => buttons.Controls.Add(new Button { Text = text, AutoSize = true, Name = text }.With(b => b.Click += (s, e) => Ausfuehren(text, action)));
            Knopf("|<", _Viewer.FirstBeleg);
            Knopf("<", _Viewer.PreviousBeleg);
            Knopf(">", _Viewer.NextBeleg);
            Knopf(">|", _Viewer.LastBeleg);
            Knopf("S.|<", _Viewer.FirstMultiPageBeleg);
            Knopf("S.<", _Viewer.PreviousMultiPageBeleg);
            Knopf("S.>", _Viewer.NextMultiPageBeleg);
            Knopf("S.>|", _Viewer.LastMultiPageBeleg);
            Knopf("Merken", _Viewer.MarkBeleg);
            Knopf("Nicht merken", _Viewer.NotMarkBeleg);
            Knopf("Alle merken", _Viewer.MarkallBeleg);
            // A null result is logged as an empty list.
            Knopf("GetBeleg", () => Log("GetBeleg: " + string.Join(", ", _Viewer.GetBeleg() ?? new List<string>()) + " / " + _Viewer.GetBelegverarbeitung()));
            Knopf("Gebucht", _Viewer.GebuchteBelege);
            Knopf("Vorherige", _Viewer.SelectPreviousDocuments);
            Knopf("Split Beginn", _Viewer.BeginnSubdivisionBook);
            Knopf("Split Ende", () => Log("EndSubdivisionBook: " + _Viewer.EndSubdivisionBook()));
            Knopf("Fokus", _Viewer.Focus);
            Knopf("Ausblenden", _Viewer.HideBelegViewer);
            Knopf("Anzeigen", () => Log("ZeigeBeleg: " + Zeigen()));
            Knopf("Schließen", _Viewer.CloseBelegViewer);
            Knopf("Eigenschaften", () => Log("ZeigeViewerProperty: " + _Viewer.ZeigeViewerProperty()));
            // Deletes the settings for the user and client given on the command line.
            Knopf("Einst. löschen", () => _Viewer.DeleteProperties(_IdUser, _IdMandant));
            // The text box sits in the flow among the buttons, and AkzeptDatei below reads its
            // current text.
            buttons.Controls.Add(_Datei);
            Knopf("AkzeptDatei", () => Log("AkzeptDatei(" + _Datei.Text + "): " + _Viewer.AkzeptDatei(_Datei.Text)));
            // WinForms docks in reverse order of the Controls collection. Because buttons is added
            // last, the top panel is placed first and the fill-docked log takes the remaining
            // space.
            Controls.Add(_Log);
            Controls.Add(buttons);

            // Closing the viewer also closes the host, which ends Application.Run.
            _Viewer.BelegViewerClosed += (s, e) => { Log("BelegViewerClosed"); Close(); };
            _Viewer.ReturnFocus += (s, e) => { Log("ReturnFocus"); Activate(); };
            _Viewer.BelegUebernehmen += (s, e) => Log("BelegUebernehmen: " + (e.IstMarkiert ? "markiert " : "nicht markiert ") + e.XmlDateiname);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Start runs only in OnShown, when the form has its window handle. The handle is
            // passed as an int, and every other viewer call comes after this one.
            _Viewer.Start(_IdUser, Handle.ToInt32(), _IdMandant, _Buchungsdatum);
            Log("Start; Belegordner: " + _Viewer.GetPropertyDokumentOrdner(_IdUser, _IdMandant));
            bool angezeigt = Zeigen();
            Log("ZeigeBeleg: " + angezeigt);
            // If nothing could be shown, the host closes at once.
            if (!angezeigt) Close();
        }

        private bool Zeigen()
        {
            return _Belege.Count == 0 ? _Viewer.ZeigeBeleg() : _Viewer.ZeigeBeleg(_Belege);
        }

        private void Ausfuehren(string text, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Log(text + ": " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        private void Log(string text)
        {
            Console.WriteLine(text);
            // Viewer events can still arrive after the form is disposed; the line then goes to the
            // console only.
            if (!IsDisposed) _Log.AppendText(text + Environment.NewLine);
        }
    }

    internal static class ControlExtensions
    {
        /// <summary>
        /// Runs the action on the object and returns the same object, so a control can be
        /// configured inside an expression.
        /// </summary>
        public static T With<T>(this T control, Action<T> action)
        {
            action(control);
            return control;
        }
    }
}
