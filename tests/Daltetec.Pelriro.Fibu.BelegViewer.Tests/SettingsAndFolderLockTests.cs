/*
 * Exercises the settings dialog PropertiesForm, the folder locks kept in RE_BelegviewerOrdner, and
 * the archive document filter. Dialogs are driven by timers and by reflective calls to private
 * button handlers, and text boxes are set through Feld. Results are checked through the stored
 * ViewerProperties, through SperrendeMitarbeiter, and through the message boxes that Umgebung
 * records.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Daltetec.Pelriro.Fibu.BelegViewer.Tests
{
    /// <summary>Settings dialog, folder locks and the archive filter.</summary>
    public class SettingsAndFolderLockTests : Umgebung
    {
        [Fact]
        public void ArchiveDocuments_FilterOnTheBookingMonthStoredAsNumber()
        {
            var properties = new ViewerProperties { Archiv = true, MitBuchDatum = true, ARCDokumentart = "Eingangsrechnung-Kosten", StatusArchivBuch = ArchivStatus.Outstanding };
            var viewer = new FibuBelegviewer();
            new ViewerPropertiesRepository().WriteProperties(Mueller, ViewMode.DocumentsFromFolder, MandantDms, properties);
            viewer.Start(Mueller, Host.Handle.ToInt32(), MandantDms, Buchungsdatum);
            // The properties are read back after Start so they carry the booking month Start
            // stored, which ReadArchivDocuments then filters on.
            properties = new ViewerPropertiesRepository().ReadProperties(Mueller, ViewMode.DocumentsFromFolder, MandantDms);

            var belegViewer = new BelegViewer();
            belegViewer.ReadArchivDocuments(Mueller, MandantDms, properties);

            Assert.Equal("3", properties.BuchMonat);
            // Among the DMS client's archive entries, only one passes the month, document type and
            // status filters. Its identifier ends up in Extension.
            Assert.Equal(new[] { "2026-0002" }, belegViewer.Documents.Select(d => d.Extension));
            Assert.Equal(ViewerType.StarkeViewer, belegViewer.Documents[0].ViewStatus);
        }

        [Fact]
        public void ZeigeViewerPropertyOk_LocksTheNewFolder_AndReleasesTheOldOne()
        {
            string alterOrdner = Path.Combine(Ordner, "alt");
            Directory.CreateDirectory(alterOrdner);
            File.Copy(Pfad("d_Quittung.png"), Path.Combine(alterOrdner, "q.png"));
            Assert.True(DatabaseQuery.SperreOrdner(Mueller, Mandant, alterOrdner));
            new ViewerPropertiesRepository().WriteProperties(Mueller, ViewMode.DocumentsFromFolder, Mandant, new ViewerProperties { Ordner = alterOrdner });
            var viewer = new FibuBelegviewer();
            viewer.Start(Mueller, Host.Handle.ToInt32(), Mandant, Buchungsdatum);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The timer waits until the dialog opened by ZeigeViewerProperty is visible, then
                // stops, so the OK path runs exactly once.
                PropertiesForm dialog = Application.OpenForms.OfType<PropertiesForm>().SingleOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Stop();
                Feld<TextBox>(dialog, "txtordnerStd").Text = Ordner;
                // The private handler is invoked with the dialog as sender, just as a button click
                // would.
                Aufruf(dialog, "OkButton_Click", dialog, EventArgs.Empty);
            };
            timer.Start();

            Assert.True(viewer.ZeigeViewerProperty());
            timer.Dispose();

            // The new folder is now locked by Mueller, and the old folder's row has been set back
            // to free.
            Assert.Equal(new[] { Mueller }, SperrendeMitarbeiter(Ordner));
            Assert.Equal(new[] { 0 }, SperrendeMitarbeiter(alterOrdner));
            Assert.Equal(Ordner, new ViewerPropertiesRepository().ReadProperties(Mueller, ViewMode.DocumentsFromFolder, Mandant).Ordner);
        }

        [Fact]
        public void PropertiesCancel_ReleasesTheFolderInUse()
        {
            // The lock is taken beforehand so that Cancel has something to release.
            Assert.True(DatabaseQuery.SperreOrdner(Mueller, Mandant, Ordner));
            using (var dialog = new PropertiesForm(new ViewerProperties { Ordner = Ordner }, Mueller, Mandant, ViewMode.DocumentsFromFolder, Buchungsdatum))
            {
                dialog.Show();
                Aufruf(dialog, "AbbruchButton_Click", dialog, EventArgs.Empty);
            }
            Assert.Equal(new[] { 0 }, SperrendeMitarbeiter(Ordner));
        }

        [Fact]
        public void PropertiesOkOnAnEmptyFolder_AfterAFullOne_WarnsAndKeepsTheDialogOpen()
        {
            string leer = Path.Combine(Ordner, "leer");
            Directory.CreateDirectory(leer);
            using (var dialog = new PropertiesForm(new ViewerProperties { Ordner = Ordner }, Mueller, Mandant, ViewMode.DocumentsFromFolder, Buchungsdatum))
            {
                dialog.Show();
                Feld<TextBox>(dialog, "txtordnerStd").Text = leer;
                Aufruf(dialog, "OkButton_Click", dialog, EventArgs.Empty);
                // OK on an empty folder warns and leaves the dialog open instead of accepting the
                // folder.
                Assert.True(dialog.Visible);
            }
            Assert.Contains(Meldungen, m => m.Contains("enthält keine gültigen Belege"));
        }

        [Fact]
        public void PropertiesWithoutFolder_WarnsUnderTheFolderModeCaption()
        {
            // Show is never called, so the warning comes from the constructor itself.
            using (new PropertiesForm(new ViewerProperties(), Mueller, Mandant, ViewMode.DocumentsFromFolder, Buchungsdatum))
            {
            }
            // Entries have the form "caption: text", so the first Split part is the caption.
            // Exactly one message is expected, under the folder-mode caption rather than the host
            // window's text.
            Assert.Equal(new[] { "Buchen vom Beleg" }, Meldungen.Select(m => m.Split(':')[0]));
        }
    }
}
