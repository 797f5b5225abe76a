/*
 * Drives FibuBelegviewer the way a booking host would. Most tests start it for an employee, a
 * client and the booking date against the Umgebung document folder, then call one job: show,
 * navigate, mark, book, hide or close. Each test then checks the viewer form's document list, the
 * raised events, the recorded message boxes, or the stored settings and folder locks. Internals
 * are reached through Umgebung's reflection helpers, mainly the private _ViewerForm field. Start
 * has to come before ZeigeBeleg, and each event handler is attached before the calls whose events
 * it records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Daltetec.Pelriro.Utils.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraPdfViewer;
using DevExpress.XtraRichEdit;
using Xunit;

namespace Daltetec.Pelriro.Fibu.BelegViewer.Tests
{
    /// <summary>The host's calls on FibuBelegviewer, one test per job.</summary>
    public class BelegViewerJobTests : Umgebung
    {
        /// <summary>
        /// Start writes the month and year of Buchungsdatum into the folder-mode properties as
        /// plain strings, with no leading zero. DeleteProperties removes them again, so the stored
        /// folder then reads back as an empty string rather than null.
        /// </summary>
        [Fact]
        public void Start_StoresBookingPeriod_AndDeleteClearsTheSettings()
        {
            SpeichereOrdnerEinstellungen();
            var viewer = new FibuBelegviewer();
            viewer.Start(Mueller, Host.Handle.ToInt32(), Mandant, Buchungsdatum);

            ViewerProperties gelesen = new ViewerPropertiesRepository().ReadProperties(Mueller, ViewMode.DocumentsFromFolder, Mandant);
            Assert.Equal("3", gelesen.BuchMonat);
            Assert.Equal("2026", gelesen.BuchJahr);
            Assert.Equal(Ordner, viewer.GetPropertyDokumentOrdner(Mueller, Mandant));

            viewer.DeleteProperties(Mueller, Mandant);
            Assert.Equal(string.Empty, viewer.GetPropertyDokumentOrdner(Mueller, Mandant));
        }

        [Fact]
        public void ZeigeBeleg_OnFolder_RenamesBadNames_FiltersExtensions_AndKeepsStoredStates()
        {
            // The '#' in this name is expected to be replaced, giving g_Beleg_1.txt, while the
            // .exe is expected to be filtered out.
            File.WriteAllText(Pfad("g_Beleg#1.txt"), "x");
            File.WriteAllText(Pfad("h_Programm.exe"), "x");
            // The stored main list marks c_Kassenbeleg.txt as assigned before the viewer reads the
            // folder, so this state has to survive the rescan.
            var gespeichert = new Documents { new DocumentInfo { FullName = Pfad("c_Kassenbeleg.txt"), Zugeordnet = true } };
            DatabaseQuery.SaveMainList(GenericXmlSerializer.SerializeToString(gespeichert), Mueller, Mandant, Ordner);

            FibuBelegviewer viewer = StarteOrdner(1, p => p.AnzeigenDatei = DocumentsToView.OnlyNew);

            IReadOnlyList<DocumentInfo> dokumente = ViewerForm(viewer).Dokumente;
            Assert.True(File.Exists(Pfad("g_Beleg_1.txt")));
            Assert.DoesNotContain(dokumente, d => d.Name == "h_Programm.exe" || d.Name == "f_XRechnung.xml");
            // Six documents: a, b, c, d, e and the renamed g. In folder mode both the .xml and the
            // .exe are left out.
            Assert.Equal(6, dokumente.Count);
            DocumentInfo zugeordnet = dokumente.Single(d => d.Name == "c_Kassenbeleg.txt");
            Assert.True(zugeordnet.Zugeordnet);
            // The assigned document gets position 0, and the other five are numbered 1 to 5
            // without gaps.
            Assert.Equal(0, zugeordnet.Position);
            Assert.Equal(Enumerable.Range(1, 5), dokumente.Where(d => d.Position > 0).Select(d => d.Position).OrderBy(p => p));
            // A '#' in a folder name is refused outright, whereas in a file name it is renamed.
            Assert.Equal(BelegViewer.CheckPfadResults.FolderNameInvalid, new BelegViewer().CheckFolder(Ordner + "/Belege#2026", ViewMode.DocumentsFromFolder, Mueller, true));
        }

        [Fact]
        public void ZeigeBeleg_OnFolderUsedByALoggedInColleague_RefusesWithHisName()
        {
            // Schmidt holds the folder lock first, and the refusal is expected to name him by his
            // short name.
            Assert.True(DatabaseQuery.SperreOrdner(Schmidt, Mandant, Ordner));
            SpeichereOrdnerEinstellungen();
            var viewer = new FibuBelegviewer();
            viewer.Start(Mueller, Host.Handle.ToInt32(), Mandant, Buchungsdatum);

            // The folder check fails, so the settings dialog comes up; it is cancelled.
            var timer = new Timer { Interval = 300 };
            // The timer only ticks while a message loop runs, and the dialog opened inside
            // ZeigeBeleg supplies that loop. The timer is never stopped, so every PropertiesForm
            // that appears during the call is closed.
            timer.Tick += (s, e) =>
            {
                foreach (PropertiesForm dialog in Application.OpenForms.OfType<PropertiesForm>().ToList()) dialog.Close();
            };
            timer.Start();
            Assert.False(viewer.ZeigeBeleg());
            timer.Dispose();

            // The refusal arrives as a message box, which Umgebung answers and records.
            Assert.Contains(Meldungen, m => m.Contains("Mitarbeiter: SCH"));
        }

        [Fact]
        public void ZeigeBeleg_WithGivenDocuments_ChoosesTheViewerPerInput()
        {
            var viewer = new FibuBelegviewer();
            viewer.Start(Mueller, Host.Handle.ToInt32(), MandantDms, Buchungsdatum);

            // There are five inputs on the DMS client: a PDF path, a URL, an XML path, a
            // GUID-shaped string and one further string. The viewer type is chosen per input.
            Assert.True(viewer.ZeigeBeleg(new List<string> { Pfad("a_Rechnung.pdf"), "https://belege.example/4711", Pfad("f_XRechnung.xml"), "6f1c2a44-8d0e-4b7a-9a53-2f0d3c1e7b10", "2026-0001" }));

            Dictionary<string, ViewerType> arten = ViewerForm(viewer).Dokumente.ToDictionary(d => d.Name, d => d.ViewStatus);
            Assert.Equal(ViewerType.GdViewer, arten["a_Rechnung.pdf"]);
            Assert.Equal(ViewerType.WebBrowser, arten["https://belege.example/4711"]);
            Assert.Equal(ViewerType.XInvoiceViewer, arten["f_XRechnung.xml"]);
            Assert.Equal(ViewerType.XInvoiceViewerXenon, arten["6f1c2a44-8d0e-4b7a-9a53-2f0d3c1e7b10"]);
            // Only four entries exist, so the last input yields no document. ToDictionary would
            // have thrown on a duplicate name.
            Assert.Equal(4, arten.Count);
        }

        [Fact]
        public void ZeigeBeleg_OnArchiveClient_StopsAtTheRefusedArchiveLogin()
        {
            // Archive mode is stored before Start, so Start picks it up for the DMS client.
            new ViewerPropertiesRepository().WriteProperties(Mueller, ViewMode.DocumentsFromFolder, MandantDms, new ViewerProperties { Archiv = true, PropStartAnzeigen = false });
            var viewer = new FibuBelegviewer();
            viewer.Start(Mueller, Host.Handle.ToInt32(), MandantDms, Buchungsdatum);

            // ZeigeBeleg returns false once the archive login is refused.
            Assert.False(viewer.ZeigeBeleg());
            Assert.Contains(Meldungen, m => m.Contains("Die Anmeldung an DALTETEC iDokument ist nicht möglich."));
        }

        [Fact]
        public void AkzeptDatei_AcceptsKnownExtensionsOnly()
        {
            var viewer = new FibuBelegviewer();
            // The extension check ignores case and also accepts UNC paths. A string without an
            // extension is rejected.
            Assert.True(viewer.AkzeptDatei(@"C:\Belege\Rechnung.PDF"));
            Assert.True(viewer.AkzeptDatei(@"\\server\belege\rechnung.xml"));
            Assert.False(viewer.AkzeptDatei(@"C:\Belege\setup.exe"));
            Assert.False(viewer.AkzeptDatei("12345"));
        }

        [Fact]
        public void MoveBetweenDocuments_MovesByTheNumberOfPanes()
        {
            FibuBelegviewer viewer = StarteOrdner(2);
            // Empty panes count as position 0.
            Func<int[]> positionen = () => ViewerForm(viewer).AngezeigteDokumente.Select(d => d == null ? 0 : d.Position).ToArray();
            Assert.Equal(new[] { 1, 2 }, positionen());

            // With five documents and two panes, Next moves [1,2] to [3,4].
            viewer.NextBeleg();
            Assert.Equal(new[] { 3, 4 }, positionen());
            // Last shows the final two documents, [4,5], rather than [5, empty].
            viewer.LastBeleg();
            Assert.Equal(new[] { 4, 5 }, positionen());
            // Previous steps back by the pane count, so [4,5] becomes [2,3].
            viewer.PreviousBeleg();
            Assert.Equal(new[] { 2, 3 }, positionen());
            viewer.FirstBeleg();
            Assert.Equal(new[] { 1, 2 }, positionen());
        }

        [Fact]
        public void MultiPageMoves_TurnThePagesOfPdfRtfAndTiff()
        {
            var viewer = new FibuBelegviewer();
            viewer.Start(Mueller, Host.Handle.ToInt32(), Mandant, Buchungsdatum);
            // The PDF has two pages, the RTF has 200 lines and the TIFF has two pages. All three
            // are built by Umgebung.
            Assert.True(viewer.ZeigeBeleg(new List<string> { Pfad("a_Rechnung.pdf"), Pfad("b_Gutschrift.rtf"), Pfad("e_Lieferschein.tif") }));
            var anzeige = (ctlWKViewer)ViewerForm(viewer).Controls.Find("ctlWKViewer", true).Single();
            // Feld reads the control's private field by reflection.
            PdfViewer pdf = Feld<PdfViewer>(anzeige, "pdfViewerViewer");
            viewer.NextMultiPageBeleg();
            viewer.NextMultiPageBeleg();
            // The second NextMultiPageBeleg stays on the last page instead of going past it.
            Assert.Equal(new[] { 2, 2 }, new[] { pdf.PageCount, pdf.CurrentPageNumber });
            viewer.FirstMultiPageBeleg();
            Assert.Equal(1, pdf.CurrentPageNumber);

            viewer.NextBeleg();
            RichEditControl rtf = Feld<RichEditControl>(anzeige, "richEditControlViewer");
            viewer.LastMultiPageBeleg();
            // LastMultiPageBeleg puts the caret at the end of the document range.
            Assert.Equal(rtf.Document.Range.End.ToInt(), rtf.Document.CaretPosition.ToInt());

            viewer.NextBeleg();
            PictureEdit bild = Feld<PictureEdit>(anzeige, "pictureEditViewer");
            System.Drawing.Image seite1 = bild.Image;
            viewer.NextMultiPageBeleg();
            Assert.NotSame(seite1, bild.Image);
            viewer.PreviousMultiPageBeleg();
            // Going back returns the very same Image instance for page 1, so that page is not
            // rebuilt.
            Assert.Same(seite1, bild.Image);
        }

        [Fact]
        public void MarkAndTakeOver_RaisesBelegUebernehmen_AndGetBelegReturnsTheMarked()
        {
            FibuBelegviewer viewer = StarteOrdner(2);
            var ereignisse = new List<string>();
            // Each event is recorded as '+' or '-' followed by the bare file name.
            viewer.BelegUebernehmen += (s, e) => ereignisse.Add((e.IstMarkiert ? "+" : "-") + Path.GetFileName(e.XmlDateiname));
            string[] angezeigt = Angezeigt(viewer).ToArray();

            viewer.MarkBeleg();
            viewer.NotMarkBeleg();
            viewer.MarkallBeleg();

            // Mark and NotMark act on the first pane. MarkallBeleg raises one event per pane in
            // pane order, and this includes the first pane again even though it is already marked.
            Assert.Equal(new[] { "+" + angezeigt[0], "-" + angezeigt[0], "+" + angezeigt[0], "+" + angezeigt[1] }, ereignisse);
            // GetBeleg returns the full paths of the marked documents in display order.
            Assert.Equal(angezeigt.Select(Pfad), viewer.GetBeleg());
            // Copy comes from the default in SpeichereOrdnerEinstellungen.
            Assert.Equal(BelegVerarbeitung.Copy, viewer.GetBelegverarbeitung());
        }

        /// <summary>
        /// With Move and OnlyNew, the booked document leaves both the form's list and the stored
        /// assigned entries. With Copy and All, it stays in the list and is stored as assigned. In
        /// both cases no document keeps the Merken status.
        /// </summary>
        [Theory]
        [InlineData(BelegVerarbeitung.Move, DocumentsToView.OnlyNew, false)]
        [InlineData(BelegVerarbeitung.Copy, DocumentsToView.All, true)]
        public void GebuchteBelege_BookedDocumentsLeaveOrStay(BelegVerarbeitung verarbeitung, DocumentsToView anzeige, bool bleibt)
        {
            FibuBelegviewer viewer = StarteOrdner(1, p => { p.BelegVerarbeiten = verarbeitung; p.AnzeigenDatei = anzeige; });
            string beleg = Angezeigt(viewer).First();
            viewer.MarkBeleg();
            Assert.Equal(verarbeitung, viewer.GetBelegverarbeitung());
            // The result is discarded; the call keeps the sequence mark, fetch, book.
            viewer.GetBeleg();

            viewer.GebuchteBelege();

            // The main list is read back from the database after booking.
            List<DocumentInfo> gespeichert = GenericXmlSerializer.DeserializeFromString<List<DocumentInfo>>(DatabaseQuery.LoadMainList(Mueller, Mandant, Ordner));
            Assert.Equal(bleibt, ViewerForm(viewer).Dokumente.Any(d => d.Name == beleg));
            Assert.Equal(bleibt, gespeichert.Any(d => d.Name == beleg && d.Zugeordnet));
            Assert.All(ViewerForm(viewer).Dokumente, d => Assert.NotEqual(DocumentState.Merken, d.Status));
        }

        [Fact]
        public void SelectPreviousDocuments_MarksTheDocumentsOfTheLastBookingAgain()
        {
            FibuBelegviewer viewer = StarteOrdner(1);
            string beleg = Angezeigt(viewer).First();
            viewer.MarkBeleg();
            viewer.GebuchteBelege();
            viewer.NextBeleg();
            var ereignisse = new List<string>();
            // The handler is attached only after the booking and the navigation, so only events
            // from SelectPreviousDocuments are recorded.
            viewer.BelegUebernehmen += (s, e) => ereignisse.Add(Path.GetFileName(e.XmlDateiname));

            viewer.SelectPreviousDocuments();

            Assert.Equal(new[] { beleg }, ereignisse);
            // The booked document is shown again in the single pane.
            Assert.Equal(new[] { beleg }, Angezeigt(viewer));
        }

        [Fact]
        public void SubdivisionBook_KeepsTheDocumentsMarkedUntilItsEnd()
        {
            FibuBelegviewer viewer = StarteOrdner(1);
            // Inside a subdivision booking, GebuchteBelege leaves the marked document in the
            // Merken status. Only EndSubdivisionBook clears it.
            viewer.BeginnSubdivisionBook();
            viewer.MarkBeleg();
            viewer.GebuchteBelege();
            Assert.Contains(ViewerForm(viewer).Dokumente, d => d.Status == DocumentState.Merken);

            Assert.True(viewer.EndSubdivisionBook());
            Assert.DoesNotContain(ViewerForm(viewer).Dokumente, d => d.Status == DocumentState.Merken);
        }

        [Fact]
        public void HideFocusAndClose_RaiseReturnFocusAndClosed_AndKeepTheWindowPosition()
        {
            FibuBelegviewer viewer = StarteOrdner(1);
            var ereignisse = new List<string>();
            viewer.ReturnFocus += (s, e) => ereignisse.Add("ReturnFocus");
            viewer.BelegViewerClosed += (s, e) => ereignisse.Add("Closed");
            BelegViewerForm form = ViewerForm(viewer);

            viewer.HideBelegViewer();
            Assert.False(form.Visible);
            Assert.True(viewer.ZeigeBeleg());
            Assert.True(form.Visible);
            viewer.Focus();
            // The private toolbar button is clicked directly.
            Feld<ToolStripButton>(form, "tsbZurBuchung").PerformClick();
            // The bounds are set just before closing, so the stored FormParameter can be compared
            // against exact values.
            form.SetBounds(40, 60, 500, 400);
            viewer.CloseBelegViewer();

            // One ReturnFocus is recorded across Focus and the button click, and Closed comes
            // last.
            Assert.Equal(new[] { "ReturnFocus", "Closed" }, ereignisse);
            FormParameter position = Helper.GetFormParameter(Mueller, ViewMode.DocumentsFromFolder, Mandant);
            Assert.Equal(new[] { 40, 60, 500, 400 }, new[] { position.Left, position.Top, position.Width, position.Height });
            // The folder row remains with Aktiv 0, meaning closing releases the lock rather than
            // deleting it.
            Assert.Equal(new[] { 0 }, SperrendeMitarbeiter(Ordner));
        }
    }
}
