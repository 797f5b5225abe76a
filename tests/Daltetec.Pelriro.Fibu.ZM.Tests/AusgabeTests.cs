// Jobs: Online-Portal CSV and form-server XML through DataExport, ELMA5 staging,
// comparison with the VAT return, booking through the booking machine, help.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Daltetec.Pelriro.Sys.Accounting.Machine;
using Tampa.Framework.Library;
using Tampa.Elster.MicroKernel.Contract;
using Tampa.Tax.Base.ElsterList;
using Xunit;

namespace Daltetec.Pelriro.Fibu.ZM.Tests
{
    /// <summary>
    /// Every test builds its own ZMUmgebung in a using block, so each one starts from its own
    /// environment and ends by disposing it.
    /// </summary>
    public class AusgabeTests
    {
        /// <summary>
        /// Both period properties are set before Refresh, so the reload picks up the first period
        /// rather than the default.
        /// </summary>
        private static ZMUmgebung ErstesQuartal()
        {
            var u = new ZMUmgebung();
            u.Broker.MeldeZeitraum = 1;
            u.Broker.Zeitraum = 1;
            u.Befehl("Refresh");
            return u;
        }

        /// <summary>
        /// The answer has to be registered before the command that opens DataExport. It fills in
        /// the output path and the participant number, then confirms with OK; the portal test
        /// passes an empty number.
        /// </summary>
        private static void Ausgabedatei(ZMUmgebung u, string datei, string teilnehmerNr)
        {
            u.Beantworte(f => f.Name == "DataExport", f =>
            {
                ZMUmgebung.Alle(f).Single(c => c.Name == "textBoxAusgabePfad").Text = datei;
                ZMUmgebung.Alle(f).Single(c => c.Name == "textBoxTeilnehmerNr").Text = teilnehmerNr;
                ((Button)ZMUmgebung.Alle(f).Single(c => c.Name == "buttonOk")).PerformClick();
            });
        }

        [Fact]
        public void Online_Portal_schreibt_die_CSV_Datei_und_speichert_die_Meldung()
        {
            using (var u = ErstesQuartal())
            {
                string datei = Path.Combine(u.Ordner, "Portal", "ZM_10100_I_2024.CSV");
                // The Portal subfolder does not exist yet, so the folder question comes up.
                u.Standardantwort = DialogResult.Yes; // the folder is created
                Ausgabedatei(u, datei, string.Empty);

                u.Befehl("//Elster.Online.Portal");

                // The file holds two version lines, a column header and one row per VAT ID with
                // its sum and type letter. The sums 3500 + 14500 + 8000 = 26000 match the ELMA5
                // total checked further down.
                Assert.Equal(new[] { "#v3.0", "#ve3.2.0", "Umsatzsteuer-Identifikationsnummer (USt-IdNr.),Summe (Euro),Art der Leistung",
                    "ATU12345678,3500,S", "FR12345678901,14500,L", "NL123456789B01,8000,D" }, File.ReadAllLines(datei));
                // The portal path records MeldeMedium 3, while the form server test below expects
                // 4 for the same period.
                Assert.Equal(3, Convert.ToInt32(u.Abfrage("SELECT MeldeMedium FROM RE_ZM_Zeitraum").Rows[0][0]));
            }
        }

        [Fact]
        public void Online_Portal_meldet_einen_Ordner_der_nicht_angelegt_werden_kann()
        {
            using (var u = ErstesQuartal())
            {
                string datei = Path.Combine(u.Ordner, "Portal");
                // A plain file named Portal sits where the folder would go, so the folder cannot
                // be created.
                File.WriteAllText(datei, string.Empty);
                u.Standardantwort = DialogResult.Yes; // the folder is to be created
                u.Beantworte(f => f.Name == "DataExport", f =>
                {
                    ZMUmgebung.Alle(f).Single(c => c.Name == "textBoxAusgabePfad").Text = Path.Combine(datei, "ZM_10100_I_2024.CSV");
                    ((Button)ZMUmgebung.Alle(f).Single(c => c.Name == "buttonOk")).PerformClick();
                    // The handler sets Cancel after clicking OK, so the form closes after the
                    // refusal instead of waiting.
                    f.DialogResult = DialogResult.Cancel;
                });

                u.Befehl("//Elster.Online.Portal");

                // The refusal must be reported as a message. No "Fehler beim Antworten" entry may
                // appear, which shows the handler itself ran through.
                Assert.Contains(u.Gesehen, g => g.Contains("kann nicht verwendet werden"));
                Assert.DoesNotContain(u.Gesehen, g => g.StartsWith("Fehler beim Antworten"));
            }
        }

        [Fact]
        public void Formularserver_schreibt_die_XML_Datei()
        {
            using (var u = ErstesQuartal())
            {
                string datei = Path.Combine(u.Ordner, "ZM_10100_I_2024.XML");
                Ausgabedatei(u, datei, "N1234567");

                u.Befehl("//FormularServer.BFV");

                string xml = File.ReadAllText(datei);
                // The form server file must carry the participant number given in the dialog and
                // the Dutch VAT ID without its country prefix.
                Assert.Contains("N1234567", xml);
                Assert.Contains("123456789B01", xml);
                Assert.Equal(4, Convert.ToInt32(u.Abfrage("SELECT MeldeMedium FROM RE_ZM_Zeitraum").Rows[0][0]));
            }
        }

        [Fact]
        public void ELMA5_stellt_die_Meldung_bereit()
        {
            using (var u = ErstesQuartal())
            {
                u.Befehl("Elma5");

                // The staged total for quarter 1 is the same 26000 as the portal CSV. There is one
                // tEGZMMeldung row for each of the three VAT IDs.
                Assert.Equal(26000m, Convert.ToDecimal(u.Abfrage("SELECT Meldesumme FROM tEGZMZeitraum WHERE Ps_ID = 500 AND Quartal = 1").Rows[0][0]));
                Assert.Equal(3, u.Abfrage("SELECT idEGZMMeldung FROM tEGZMMeldung").Rows.Count);
                Assert.Contains(u.Gesehen, g => g.Contains("bereitgestellt"));
            }
        }

        [Fact]
        public void Abgleich_mit_der_UStVA_zeigt_die_Differenz_mit_Export_und_Vorschau()
        {
            // There is no period preselection here, so the comparison runs over the environment's
            // default period.
            using (var u = new ZMUmgebung())
            {
                object daten = null;
                string csv = Path.Combine(u.Ordner, "abgleich.csv"), xlsx = Path.Combine(u.Ordner, "abgleich.xlsx");
                // One save answer is registered per export, CSV first, in the same order the
                // buttons below are clicked.
                foreach (string datei in new[] { csv, xlsx })
                {
                    u.Beantworte(f => f.Text.StartsWith("Ausgabeprotokoll"), f => ZMUmgebung.DateiWaehlen(f, datei));
                }
                bool vorschau = false;
                // The print preview is only flagged and closed, so the test does not block.
                u.Beantworte(f => f is PrintPreviewDialog, f => { vorschau = true; f.Close(); });
                u.Beantworte(f => f.Name == "FormUStVA", f =>
                {
                    // The grid's data source is kept in daten so its rows can be checked after the
                    // form is closed.
                    daten = ZMUmgebung.Alle(f).OfType<DevExpress.XtraGrid.GridControl>().Single().DataSource;
                    foreach (string knopf in new[] { "barButtonItemExportCsv", "barButtonItemExportXlsx", "barButtonItemPrintPreview" })
                    {
                        ((DevExpress.XtraBars.BarItem)f.GetType().GetField(knopf, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).PerformClick();
                    }
                    f.Close();
                });

                u.Befehl("ZMAbgleichUStVA");

                var zeilen = ((System.Collections.IEnumerable)daten).Cast<object>().ToList();
                // The row type is not referenced here, so the values are read by property name.
                Func<object, string, object> wert = (o, n) => o.GetType().GetProperty(n).GetValue(o);
                var lieferungen = zeilen.Single(z => (string)wert(z, "FeldnameUStVA") == "Feld 41");
                Assert.Equal(59000m, wert(lieferungen, "SummeZM"));
                Assert.Equal(58700m, wert(lieferungen, "SummeUStVA"));
                // For Feld 41 the difference is 59000 − 58700 = 300.
                Assert.Equal(300m, wert(lieferungen, "SummeDifferenz"));
                Assert.Contains("Feld 41", File.ReadAllText(csv));
                // An xlsx file is a ZIP package, so it begins with the "PK" signature.
                Assert.Equal("PK", File.ReadAllText(xlsx).Substring(0, 2));
                Assert.True(vorschau);
            }
        }

        [Fact]
        public void Buchen_ruft_die_Buchungsmaschine()
        {
            using (var u = new ZMUmgebung())
            {
                var anfragen = new System.Collections.Generic.List<AccountingRequestEventArgs>();
                EventHandler<AccountingRequestEventArgs> mitschreiben = (s, e) => anfragen.Add(e);
                // Requested is static. The handler is removed in finally so that later tests never
                // add to this list.
                AccountingMachine.Requested += mitschreiben;
                try
                {
                    u.Befehl("BuNeuE");
                    u.Liste.ActiveRow = u.Zeilen.Single(z => (string)z.Cells["Beleg"].Value == "AR-1002");
                    // The correction targets the booking of document AR-1002, which is expected as
                    // BookingId 2 below.
                    u.Befehl("BuKorr");
                    // a view change disposes the machine; the same booking again needs a new one
                    u.Befehl("NurUStIdNr");
                    u.Befehl("Einzelansicht");
                    // The row is selected again after the view changes, before the second
                    // correction.
                    u.Liste.ActiveRow = u.Zeilen.Single(z => (string)z.Cells["Beleg"].Value == "AR-1002");
                    u.Befehl("BuKorr");
                }
                finally
                {
                    AccountingMachine.Requested -= mitschreiben;
                }

                Assert.Equal(new[] { "Neue Buchung", "Korrektur", "Korrektur" }, anfragen.Select(a => a.Action));
                Assert.Equal(AccountingStates.StateFinished, anfragen[0].Info.AccountingState);
                // The first request, the new booking, carries StateFinished. Both corrections
                // refer to booking 2.
                Assert.Equal(new[] { 2, 2 }, anfragen.Skip(1).Select(a => a.BookingId));
            }
        }

        [Fact]
        public void Buchung_loeschen_fragt_nach_und_loescht_ohne_Buchungsmaske()
        {
            using (var u = new ZMUmgebung())
            {
                var anfragen = new System.Collections.Generic.List<AccountingRequestEventArgs>();
                EventHandler<AccountingRequestEventArgs> mitschreiben = (s, e) => anfragen.Add(e);
                // The delete confirmation is answered with Yes, so the request actually goes out.
                u.Beantworte(f => ZMUmgebung.Text(f).Contains("gelöscht werden?"), f => f.DialogResult = DialogResult.Yes);
                AccountingMachine.Requested += mitschreiben;
                try
                {
                    u.Liste.ActiveRow = u.Zeilen.Single(z => (string)z.Cells["Beleg"].Value == "AR-1002");
                    u.Befehl("BuLoe");
                }
                finally
                {
                    AccountingMachine.Requested -= mitschreiben;
                }

                AccountingRequestEventArgs loeschen = anfragen.Single();
                // Deleting sends one request for booking 2 with StartWithoutForm set to 1, meaning
                // no booking form is opened.
                Assert.Equal(new object[] { "Löschen", 2, 1 }, new object[] { loeschen.Action, loeschen.BookingId, loeschen.Info.StartWithoutForm });
                Assert.Contains(u.Gesehen, g => g.Contains("Soll die markierte Buchung gelöscht werden?"));
            }
        }

        [Fact]
        public void Hilfe_zum_Dokument_und_zu_den_Eigenschaften()
        {
            using (var u = new ZMUmgebung())
            {
                // ShowHelp(true) must request topic 460 and ShowHelp(false) topic 579, read from
                // the last request recorded by HelpService.
                u.WorkItem.ShowHelp(true);
                Assert.Equal("460", HelpService.Requests.Last().Parameter);
                u.WorkItem.ShowHelp(false);
                Assert.Equal("579", HelpService.Requests.Last().Parameter);
            }
        }

        [Fact]
        public void ELSTER_Voreinstellung_traegt_die_Anschrift_des_Mandanten()
        {
            using (var u = ErstesQuartal())
            {
                var resolver = u.WorkItem.ResolveElster(new ElsterAccessList(u.WorkItem)).Single();
                // BuildPreset is private, so it is invoked by reflection on the single resolver
                // that ResolveElster returns.
                var preset = (RecapitulativeStatementPresetObject)resolver.GetType().GetMethod("BuildPreset", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(resolver, null);

                Assert.NotNull(preset.Address);
                // The preset carries the client's address, with München as the sender city.
                Assert.Equal("München", preset.Address.SenderCity);
            }
        }
    }
}
