// Jobs around ELSTER: plausibility check (error list, no errors), order list and direct
// send on the stand-in, the reports made (list, detail), deleting the last report, the ERiC check, the log.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Basis.Tools;
using Microsoft.Practices.CompositeUI.Commands;
using Xunit;

namespace Daltetec.Pelriro.Fibu.ZM.Tests
{
    /// <summary>
    /// Every test builds its own ZMUmgebung in a using block. The ERiC and log tests also change
    /// shared state on disk and in the environment, and put it back in finally.
    /// </summary>
    public class ElsterTests
    {
        /// <summary>
        /// vorDemOeffnen is handed on to the ZMUmgebung constructor. Both period settings are in
        /// place before Refresh reloads the data.
        /// </summary>
        private static ZMUmgebung ErstesQuartal(Action<ZMUmgebung> vorDemOeffnen = null)
        {
            var u = new ZMUmgebung(vorDemOeffnen);
            u.Broker.MeldeZeitraum = 1;
            u.Broker.Zeitraum = 1;
            u.Befehl("Refresh");
            return u;
        }

        [Fact]
        public void Plausibilitaetspruefung_listet_die_Fehler()
        {
            using (var u = new ZMUmgebung())
            {
                // The value -1 stays if the error form never opens, so the assertion below would
                // fail.
                int zeilen = -1;
                u.Beantworte(f => f.Text.StartsWith("Anzeige Plausibilitätsprüfung"), f =>
                {
                    zeilen = ZMUmgebung.Alle(f).OfType<Basis.Windows.Forms.Browser.DataGridView>().Single().Rows.Count;
                    f.Close();
                });

                u.Befehl("//TAX.Elster.Plausi");

                // the year holds the British customer, no longer a member state
                Assert.Equal(1, zeilen);
                // The single error is raised on the buyer's VAT ID field.
                Assert.Equal("knre_UstIdNr_Erwerber", u.WorkItem.PlausibilityObject.Elster.Single().FieldName);
            }
        }

        [Fact]
        public void Plausibilitaetspruefung_ohne_Fehler()
        {
            using (var u = ErstesQuartal())
            {
                // Restricted to the first quarter, the check finds nothing and only reports that
                // there are no errors.
                u.Befehl("//TAX.Elster.Plausi");

                Assert.Contains(u.Gesehen, g => g.Contains("keine Fehler"));
            }
        }

        [Fact]
        public void Auftragsliste_speichert_die_Meldung()
        {
            using (var u = ErstesQuartal())
            {
                u.Standardantwort = DialogResult.Yes; // the preliminary bookings of the quarter are reported all the same
                u.Befehl("//TAX.Elster.Export");

                // The order list leaves one report row with MeldeMedium 1 and a linked ELSTER
                // object in status 1. It also leaves the three reported VAT IDs in RE_ZM_Daten,
                // sorted by ID.
                var meldung = u.Abfrage("SELECT Id, MeldeMedium, ElsterAuftrag, ElsterObjectId, Meldeart FROM RE_ZM_Zeitraum");
                Assert.Equal(1, meldung.Rows.Count);
                Assert.Equal(1, Convert.ToInt32(meldung.Rows[0]["MeldeMedium"]));
                int elsterObjectId = Convert.ToInt32(meldung.Rows[0]["ElsterObjectId"]);
                Assert.Equal(1, Convert.ToInt32(u.Abfrage("SELECT Status FROM TAX_ElsterObject WHERE ElsterObjectId = @Id", "@Id", elsterObjectId).Rows[0][0]));
                Assert.Equal(new[] { "ATU12345678", "FR12345678901", "NL123456789B01" },
                    u.Abfrage("SELECT UStIdNr FROM RE_ZM_Daten ORDER BY UStIdNr").Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
                // Refresh comes before the status check so that the delete-last-report command
                // reflects the newly stored report.
                u.Befehl("Refresh");
                Assert.Equal(CommandStatus.Enabled, u.WorkItem.Commands["ZMLetzteMeldungLoe"].Status);
            }
        }

        [Fact]
        public void Direktversand_und_Loeschen_der_versendeten_Meldung()
        {
            using (var u = ErstesQuartal())
            {
                u.Standardantwort = DialogResult.Yes;
                u.Befehl("//TAX.Elster.Send");
                Assert.Equal(1, u.Abfrage("SELECT Id FROM RE_ZM_Zeitraum").Rows.Count);
                u.Befehl("Refresh");

                u.Befehl("ZMLetzteMeldungLoe");

                // The warning about a report already sent by ELSTER is answered with the default
                // Yes set above, and the report row is then removed.
                Assert.Contains(u.Gesehen, g => g.Contains("bereits per Elster versendet"));
                Assert.Equal(0, u.Abfrage("SELECT Id FROM RE_ZM_Zeitraum").Rows.Count);
            }
        }

        [Fact]
        public void Meldungen_des_Zeitraums_mit_Detailansicht()
        {
            using (var u = ErstesQuartal())
            {
                u.Standardantwort = DialogResult.Yes;
                u.Befehl("//TAX.Elster.Export");
                // Both counters start at -1, so a form that never opens fails the test.
                int meldungen = -1, saetze = -1;
                string csv = Path.Combine(u.Ordner, "meldesaetze.csv");
                u.Beantworte(f => f.GetType().Name == "DialogForm", f => ZMUmgebung.DateiWaehlen(f, csv)); // the file dialog of the export
                // The handlers form a chain. The report list opens the detail view through
                // buttonMeldesaetze, the detail view opens the file dialog through its CSV export,
                // and all three answers are registered before the command runs.
                u.Beantworte(f => f.Text.StartsWith("Detailansicht"), f =>
                {
                    saetze = ZMUmgebung.Alle(f).OfType<Basis.Windows.Forms.Browser.DataGridView>().Single().Rows.Count;
                    var export = (ToolStripDropDownButton)ZMUmgebung.Alle(f).OfType<ToolStrip>().First().Items["buttonExport"];
                    export.DropDownItems["buttonCSV"].PerformClick();
                    f.Close();
                });
                u.Beantworte(f => f.Text.StartsWith("Erstellte Meldungen"), f =>
                {
                    var liste = ZMUmgebung.Alle(f).OfType<Basis.Windows.Forms.Browser.DataGridView>().Single();
                    meldungen = liste.Rows.Count;
                    // A row must be active before the detail button is clicked, so the first
                    // report is selected.
                    liste.ActiveRow = liste.Rows[0];
                    ZMUmgebung.Alle(f).OfType<ToolStrip>().First().Items["buttonMeldesaetze"].PerformClick();
                    f.Close();
                });

                u.Befehl("ZMMeldungenZeitraum");

                Assert.Equal(1, meldungen);
                // The single report holds three records, one per VAT ID, and the exported CSV
                // contains the Dutch one.
                Assert.Equal(3, saetze);
                Assert.Contains("NL123456789B01", File.ReadAllText(csv));
            }
        }

        [Fact]
        public void ERiC_Systemcheck_nur_mit_Pruefdaten()
        {
            // The menu entry depends on a CheckXML folder under the ELSTER path. The folder is
            // created for the first environment and deleted in finally, and a second environment
            // then checks that the entry is gone.
            string pruefdaten = Path.Combine(new TampaSettings().ElsterPath, "CheckXML");
            Directory.CreateDirectory(pruefdaten);
            try
            {
                using (var u = new ZMUmgebung())
                {
                    Assert.Contains("ERiC Systemcheck", u.Menue());
                    u.Befehl("EricSystemCheck");
                    Assert.Contains(u.Gesehen, g => g.StartsWith("ERiC Systemcheck"));
                }
            }
            finally
            {
                Directory.Delete(pruefdaten);
            }
            using (var u = new ZMUmgebung())
            {
                Assert.DoesNotContain("ERiC Systemcheck", u.Menue());
            }
        }

        [Fact]
        public void Log_anzeigen_oeffnet_Eric_log_mit_dem_zugeordneten_Programm()
        {
            // The desktop's opener (xdg-open, which Mono's shell-execute calls) is replaced by a script that notes its argument.
            string ordner = Path.Combine(Path.GetTempPath(), "zm-xdg-open");
            string notiz = Path.Combine(ordner, "geoeffnet.txt");
            Directory.CreateDirectory(ordner);
            // An old note is deleted first, so a result left from an earlier run cannot pass the
            // check.
            File.Delete(notiz);
            // The script writes its first argument into the note file.
            File.WriteAllText(Path.Combine(ordner, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + notiz + "\"\n");
            // The script must be executable, or the PATH lookup will not run it.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(ordner, "xdg-open")).WaitForExit();
            string log = Path.Combine(Tampa.Elster.MicroKernel.Utilities.BuildElsterLogPath(), "Eric.log");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            // Appending a line makes sure Eric.log exists before it is opened.
            File.AppendAllText(log, "Testeintrag" + Environment.NewLine);
            string pfad = Environment.GetEnvironmentVariable("PATH");
            // The script folder is put in front of PATH so this xdg-open is found first. The old
            // value is restored in finally.
            Environment.SetEnvironmentVariable("PATH", ordner + Path.PathSeparator + pfad);
            try
            {
                using (var u = new ZMUmgebung())
                {
                    u.Befehl("//TAX.Elster.LogAnzeigen");
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", pfad);
            }
            // Both paths are made absolute before comparing, because the script writes the
            // argument exactly as it received it.
            Assert.Equal(Path.GetFullPath(log), Path.GetFullPath(File.ReadAllText(notiz).Trim()));
        }
    }
}
