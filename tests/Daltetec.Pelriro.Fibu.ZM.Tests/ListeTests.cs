// Jobs: open the list with its header sums (year, quarter, month), switch the view,
// refresh, command states, print, properties.
using System;
using System.IO;
using System.Linq;
using Microsoft.Practices.CompositeUI.Commands;
using Daltetec.Pelriro.Fibu.ZM.PropertyPage;
using Xunit;

namespace Daltetec.Pelriro.Fibu.ZM.Tests
{
    public class ListeTests
    {
        [Fact]
        public void Jahr_zeigt_jede_EU_Buchung_und_die_Summen_je_Umsatzart()
        {
            using (var u = new ZMUmgebung())
            {
                // Zeilen counts only data rows, so 13 is the number of bookings listed for client
                // 500 in 2024.
                Assert.Equal(13, u.Zeilen.Count);
                // A booking with no VAT id shows the marker " Fehlt!", with its leading space,
                // instead of an id.
                Assert.Contains(u.Zeilen, z => (string)z.Cells["Umsatzsteuer-IdNr."].Value == " Fehlt!");
                Assert.Equal("Ganzes Jahr", u.Kopf.HeaderControl(Kopf.Meldezeitraum));
                Assert.Equal("DE123456789", u.Kopf.HeaderControl(Kopf.UStIdNr));
                // The environment sets de-DE, so "C2" turns 59000.45 into "59.000,45 €". Comparing
                // against a formatted string keeps the test tied to the header's display text
                // rather than to a number.
                Assert.Equal(59000.45m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Lieferungen));
                Assert.Equal(8900m.ToString("C2"), u.Kopf.HeaderControl(Kopf.SonstigeLeistungen));
                Assert.Equal(8000m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Dreiecksgeschaefte));
                Assert.Equal("Erstmeldung", u.Kopf.HeaderControl(Kopf.Meldung));
            }
        }

        [Fact]
        public void Quartal_nimmt_nur_seine_Monate()
        {
            using (var u = new ZMUmgebung())
            {
                // The values are set straight on the broker, so Refresh must run before the list
                // and header show them.
                u.Broker.MeldeZeitraum = 1;
                u.Broker.Zeitraum = 1;
                u.Befehl("Refresh");

                // Distinct months in ascending order must be exactly 1, 2 and 3. Each month of the
                // first quarter has a row, and no other month appears.
                Assert.Equal(new[] { 1, 2, 3 }, u.Zeilen.Select(z => Convert.ToInt32(z.Cells["Monat"].Value)).Distinct().OrderBy(m => m));
                // The first quarter's deliveries total 14500.45 of the year's 59000.45.
                Assert.Equal(14500.45m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Lieferungen));
                Assert.Equal("I.   Quartal", u.Kopf.HeaderControl(Kopf.Meldezeitraum));
            }
        }

        [Fact]
        public void Monat_am_Quartalsende_meldet_sonstige_Leistungen_des_ganzen_Quartals()
        {
            using (var u = new ZMUmgebung())
            {
                u.Broker.MeldeZeitraum = 2;
                u.Broker.Zeitraum = 30;
                u.Befehl("Refresh");

                // deliveries of March only, the service of February with them (Ausgabe im letzten Monat des Quartals)
                Assert.Equal(new[] { "AR-1002", "AR-1003", "AR-1004" }, u.Zeilen.Select(z => (string)z.Cells["Beleg"].Value).OrderBy(b => b));
                // 2500.45 is the sum of March's deliveries alone. The February service counts only
                // toward the 3500 in other services.
                Assert.Equal(2500.45m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Lieferungen));
                Assert.Equal(3500m.ToString("C2"), u.Kopf.HeaderControl(Kopf.SonstigeLeistungen));
                // The header explains the extra service rows with a label, and the test requires
                // that label to be visible.
                Assert.Contains(u.Kopf.Controls.Cast<System.Windows.Forms.Control>(), c => c.Visible && c.Text == "im letzten Monat des Quartals");
            }
        }

        [Fact]
        public void Ansicht_wechseln_zeigt_die_Summen_je_USt_IdNr()
        {
            using (var u = new ZMUmgebung())
            {
                // This view sums by VAT id, so the French id's bookings collapse into one row of
                // 21300. Posting is disabled while the summed rows are shown.
                u.Befehl("NurUStIdNr");

                Assert.Equal(2, u.Broker.Anzeige);
                var frankreich = u.Zeilen.Single(z => (string)z.Cells["Umsatzsteuer-IdNr."].Value == "FR12345678901");
                Assert.Equal(21300m, (decimal)frankreich.Cells["Betrag"].Value);
                Assert.Equal(CommandStatus.Disabled, u.WorkItem.Commands["Buchen"].Status);

                // Switching back restores all 13 single rows and enables posting again.
                u.Befehl("Einzelansicht");
                Assert.Equal(13, u.Zeilen.Count);
                Assert.Equal(CommandStatus.Enabled, u.WorkItem.Commands["Buchen"].Status);
            }
        }

        [Fact]
        public void Aktualisieren_liest_neue_Buchungen()
        {
            using (var u = new ZMUmgebung())
            {
                // The new booking belongs to client 500 (PsId) in September 2024 with an amount of
                // 700. The list only shows it after Refresh, which raises the count from 13 to 14.
                u.Database.ExecuteNonQuery("INSERT INTO Buchung (BusId, PsId, WJId, BK, Jahr, Monat, Datum, Beleg, Beleg2, Konto, GegenKto, SkontoKto, StS, Betrag, Zustand, Abschluss) " +
                    "VALUES (99, 500, 1, 0, 2024, 9, '2024-09-30', 'AR-1099', '', 10003, 8125, 0, 11, 700, 2, 0)");
                u.Befehl("Refresh");

                Assert.Equal(14, u.Zeilen.Count);
            }
        }

        [Fact]
        public void Befehle_folgen_Zustand_und_Meldungen()
        {
            using (var u = new ZMUmgebung())
            {
                // These are the command states with the seeded status, before any property
                // changes.
                Assert.Equal(CommandStatus.Enabled, u.WorkItem.Commands["Elster"].Status);
                Assert.Equal(CommandStatus.Disabled, u.WorkItem.Commands["ZMLetzteMeldungLoe"].Status);
                Assert.Equal(CommandStatus.Disabled, u.WorkItem.Commands["ZMMeldungen"].Status);
                Assert.Equal(CommandStatus.Unavailable, u.WorkItem.Commands["New"].Status);

                // With status 4 and a refresh, New and ZMImport become enabled and BuNeuV becomes
                // disabled.
                u.Broker.Zustand = 4;
                u.Befehl("Refresh");

                Assert.Equal(CommandStatus.Enabled, u.WorkItem.Commands["New"].Status);
                Assert.Equal(CommandStatus.Enabled, u.WorkItem.Commands["ZMImport"].Status);
                Assert.Equal(CommandStatus.Disabled, u.WorkItem.Commands["BuNeuV"].Status);
            }
        }

        [Fact]
        public void Drucken_schreibt_die_Liste_mit_den_Angaben_zum_Mandanten()
        {
            using (var u = new ZMUmgebung())
            {
                // Print returns the path of the file it wrote. The test reads it as text to find
                // the title, the client's name and the document AR-1013.
                string datei = u.WorkItem.Print();

                string text = File.ReadAllText(datei);
                Assert.Contains("Zusammenfassende Meldung Einzel", text);
                Assert.Contains("Muster Export GmbH", text);
                Assert.Contains("AR-1013", text);
            }
        }

        [Fact]
        public void Eigenschaften_stellen_Quartal_und_Ansicht_ein()
        {
            using (var u = new ZMUmgebung())
            {
                // Choices on a property page take effect only after ApplyChanges. Until then the
                // broker and the list keep their old values.
                var seite = (ZMPropertyPage)u.WorkItem.Pages.Single(p => p.PageKey == "Dokument");
                Waehle(seite, "cboMeldeZeitraum", "Quartal");
                Waehle(seite, "cboZeitraum", "II.  Quartal");
                Waehle(seite, "cboAnzeige", "Meldungsansicht");
                u.WorkItem.ApplyChanges();

                // "II.  Quartal" has two spaces where "I.   Quartal" has three, so the compared
                // text must match exactly.
                Assert.Equal(2, u.Broker.Zeitraum);
                Assert.Equal("II.  Quartal", u.Kopf.HeaderControl(Kopf.Meldezeitraum));
                // Ordinal order puts " Fehlt!" first because of its leading space.
                Assert.Equal(new[] { " Fehlt!", "ATU12345678", "IT12345678901" }, u.Zeilen.Select(z => (string)z.Cells["Umsatzsteuer-IdNr."].Value).OrderBy(s => s, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void Buchungskreise_schraenken_die_Liste_ein()
        {
            using (var u = new ZMUmgebung())
            {
                var seite = (ZMPropertyPageBK)u.WorkItem.Pages.Single(p => p.PageKey == "Buchungskreise");
                var kreise = ZMUmgebung.Alle(seite).OfType<System.Windows.Forms.DataGridView>().Single();
                // Turning off circle 2 leaves "1" as the circle filter. The rows drop from 13 to
                // 10, and deliveries drop from 59000.45 to 36800.45.
                kreise.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells["Nr"].Value) == 2).Cells["Auswerten"].Value = false;
                u.WorkItem.ApplyChanges();

                Assert.Equal("1", u.Broker.BuchungsKreiseSQL);
                Assert.Equal(10, u.Zeilen.Count);
                Assert.Equal(36800.45m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Lieferungen));
            }
        }

        [Fact]
        public void Kumulierung_nimmt_die_Umsaetze_des_gewaehlten_Mandanten_auf()
        {
            using (var u = new ZMUmgebung())
            {
                var seite = (ZMPropertyPageKum)u.WorkItem.Pages.Single(p => p.PageKey == "Kumulierung");
                Waehle(seite, "cboKumulierung", "Kumulierung Umsatzsteuer");
                var mandanten = (System.Windows.Forms.CheckedListBox)ZMUmgebung.Alle(seite).Single(c => c.Name == "lstMandanten");
                // The trailing space in "10101 " matches only that client number. If no entry
                // matches, FindIndex gives -1, SetItemChecked throws, and the test fails.
                mandanten.SetItemChecked(mandanten.Items.Cast<object>().ToList().FindIndex(m => m.ToString().StartsWith("10101 ")), true);
                u.WorkItem.ApplyChanges();

                Assert.Equal("501", u.Broker.KumKreisSQL);
                Assert.Contains(u.Zeilen, z => (string)z.Cells["Umsatzsteuer-IdNr."].Value == "CZ12345678");
                // Adding client 501's sales raises deliveries by 4000, from 59000.45 to 63000.45.
                Assert.Equal(63000.45m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Lieferungen));
            }
        }

        /// <summary>
        /// Both Single calls throw unless exactly one control has the name and exactly one item has
        /// the text. The item object itself is selected, just as the user would pick it from the
        /// list.
        /// </summary>
        internal static void Waehle(System.Windows.Forms.Control seite, string name, string text)
        {
            var combo = (System.Windows.Forms.ComboBox)ZMUmgebung.Alle(seite).Single(c => c.Name == name);
            combo.SelectedItem = combo.Items.Cast<object>().Single(i => i.ToString() == text);
        }
    }
}
