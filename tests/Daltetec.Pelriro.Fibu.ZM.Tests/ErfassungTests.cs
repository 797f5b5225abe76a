// Jobs: manual capture (new, edit, delete, save, a refused country code) and the import
// of a ZM XML file, both in the state "Erfassung / Import".
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Daltetec.Pelriro.Fibu.ZM.Views;
using Xunit;

namespace Daltetec.Pelriro.Fibu.ZM.Tests
{
    /// <summary>
    /// Every test starts in the state set by Erfassung and disposes its environment at the end.
    /// </summary>
    public class ErfassungTests
    {
        private static ZMUmgebung Erfassung()
        {
            var u = new ZMUmgebung();
            // Zustand 4 selects the capture and import state, and Refresh loads the list for it.
            u.Broker.Zustand = 4;
            u.Befehl("Refresh");
            return u;
        }

        private static ManualInputDialog Dialog(ZMUmgebung u)
        {
            // The capture dialog is a private field of ZMWorkitem, so it is read by reflection.
            return (ManualInputDialog)typeof(ZMWorkitem).GetField("_ZMDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(u.WorkItem);
        }

        /// <summary>
        /// The dialog must already be open through New or Edit. typ is the index in the type combo
        /// box, and View_Save stores the entry.
        /// </summary>
        private static void Eingeben(ZMUmgebung u, string ustId, string betrag, int typ)
        {
            ManualInputDialog dialog = Dialog(u);
            ZMUmgebung.Alle(dialog).Single(c => c.Name == "txtUStID").Text = ustId;
            ZMUmgebung.Alle(dialog).Single(c => c.Name == "txtBetrag").Text = betrag;
            ((ComboBox)ZMUmgebung.Alle(dialog).Single(c => c.Name == "cboTyp")).SelectedIndex = typ;
            u.Befehl("View_Save");
        }

        [Fact]
        public void Erfassen_aendern_und_loeschen()
        {
            using (var u = Erfassung())
            {
                u.Befehl("New");
                Eingeben(u, "FR12345678901", "1500", 0);
                u.Befehl("New");
                Eingeben(u, "ATU12345678", "700", 1);
                Assert.Equal(2, u.Zeilen.Count);
                // Only the 1500 entered with type 0 shows in the delivery header. The 700 with
                // type 1 does not count there. Both are formatted as currency in the current
                // culture.
                Assert.Equal(1500m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Lieferungen));

                // edit the first line: the list row takes the new amount, the year stays the document's
                var zeile = u.Zeilen.Single(z => (string)z.Cells["Umsatzsteuer-IdNr."].Value == "FR12345678901");
                u.Liste.ActiveRow = zeile;
                u.Befehl("Edit");
                Eingeben(u, "FR12345678901", "2000", 0);
                // The row is looked up again after saving instead of reusing the old row object.
                zeile = u.Zeilen.Single(z => (string)z.Cells["Umsatzsteuer-IdNr."].Value == "FR12345678901");
                Assert.Equal(2000m, Convert.ToDecimal(zeile.Cells["Betrag"].Value));
                Assert.Equal(ZMUmgebung.Jahr, Convert.ToInt32(zeile.Cells["Jahr"].Value));
                // The new amount is also stored in RE_ZM_Data.
                Assert.Equal(2000m, Convert.ToDecimal(u.Abfrage("SELECT Meldebetrag FROM RE_ZM_Daten WHERE UStIdNr = 'FR12345678901'").Rows[0][0]));
                u.Befehl("View_Close");

                // ToList takes a copy of the rows first, so the loop does not run over the list
                // that each Delete changes.
                foreach (var z in u.Zeilen.ToList())
                {
                    u.Liste.ActiveRow = z;
                    u.Befehl("Delete");
                }
                Assert.Empty(u.Zeilen);
                // Once the last line is gone, the report row in RE_ZM_Zeitraum is removed as well.
                Assert.Equal(0, u.Abfrage("SELECT Id FROM RE_ZM_Zeitraum").Rows.Count);
            }
        }

        [Fact]
        public void Fremdes_Laenderkennzeichen_wird_abgewiesen()
        {
            using (var u = Erfassung())
            {
                u.Befehl("New");
                Eingeben(u, "US123456789", "500", 0);

                // The refusal message quotes the country code, and nothing reaches the table or
                // the list.
                Assert.Contains(u.Gesehen, g => g.Contains("'US'"));
                Assert.Equal(0, u.Abfrage("SELECT Id FROM RE_ZM_Daten").Rows.Count);
                Assert.Empty(u.Zeilen);
            }
        }

        [Fact]
        public void Import_einer_ZM_Datei()
        {
            using (var u = Erfassung())
            {
                string datei = Path.Combine(u.Ordner, "zm.xml");
                // The file has a header row and two data rows: NL with 4711 and umsatz_art 2, and
                // IT with 815 and umsatz_art 1.
                File.WriteAllText(datei,
                    "<xml-data xmlns=\"http://www.lucom.com/ffw/xml-data-1.0.xsd\"><form>catalog://Unternehmen/ust/ZM_Formular_online</form><instance>" +
                    "<datarow><element id=\"knri1\">DE</element><element id=\"knri2\">123456789</element><element id=\"jahr\">2024</element>" +
                    "<element id=\"quart\">5</element><element id=\"anzeige\">false</element><element id=\"widerruf\">false</element></datarow>" +
                    "<dataset id=\"tbl_ZM_tabelle\"><datarow><element id=\"knre1\">NL</element><element id=\"knre2\">123456789B01</element>" +
                    "<element id=\"betrag\">4711</element><element id=\"umsatz_art\">2</element></datarow>" +
                    "<datarow><element id=\"knre1\">IT</element><element id=\"knre2\">12345678901</element>" +
                    "<element id=\"betrag\">815</element><element id=\"umsatz_art\">1</element></datarow></dataset></instance></xml-data>");
                // The file dialog is recognised by a title containing "importieren" and answered
                // with the file just written.
                u.Beantworte(f => f.Text.Contains("importieren"), f => ZMUmgebung.DateiWaehlen(f, datei));

                u.Befehl("ZMImport");

                Assert.Equal(new[] { "D", "S" }, u.Zeilen.Select(z => (string)z.Cells["Typ"].Value).OrderBy(t => t));
                // The two rows arrive as types D and S. The NL amount of 4711 appears in the
                // triangular business header.
                Assert.Equal(4711m.ToString("C2"), u.Kopf.HeaderControl(Kopf.Dreiecksgeschaefte));
            }
        }
    }
}
