/*
 * Kopfbereich der ZM-Liste (Workspace "ListWorkItem_Header"): Meldezeitraum, eigene USt-IdNr.,
 * Ansicht, Meldung (Erstmeldung/Berichtigung), die Summen je Umsatzart und bei monatlicher Abgabe
 * die Ausgabe der sonstigen Leistungen und den Antrag nach § 18a. Die Texte der Felder liegen in
 * den Plätzen von Enums.InhaltHeaderEnum und werden von HeaderControl für den Druck gelesen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Daltetec.Pelriro.Fibu.ZM.Data;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{
    public class ListHeader : UserControl
    {
        /// <summary>
        /// Both arrays are indexed by the int value of Enums.InhaltHeaderEnum, so every place
        /// passed to Anlegen, SetzeWert or HeaderControl must be below 8.
        /// </summary>
        private readonly Label[] _Werte = new Label[8];
        private readonly Label[] _Bezeichnungen = new Label[8];
        private Label _lblAnsicht;

        public ListHeader()
        {
            this.BackColor = SystemColors.Window;
            this.Dock = DockStyle.Fill;
            this.Font = new Font("Microsoft Sans Serif", 8.25F);

            // linke Spalte: Zeitraum, USt-IdNr., Meldung und bei monatlicher Abgabe die beiden Angaben dazu
            Anlegen(Enums.InhaltHeaderEnum.Meldezeitraum, "Meldezeitraum:", 0, 0);
            Anlegen(Enums.InhaltHeaderEnum.UStIdNr, "USt-IdNr.:", 0, 1);
            Anlegen(Enums.InhaltHeaderEnum.Berichtigung, "Meldung:", 0, 2);
            Anlegen(Enums.InhaltHeaderEnum.SonstLeist, "Ausgabe sonst. Leistungen:", 0, 4);
            Anlegen(Enums.InhaltHeaderEnum.MonAbg18a, "monatliche Abgabe § 18a:", 0, 5);
            // rechte Spalte: Summen je Umsatzart
            Anlegen(Enums.InhaltHeaderEnum.SummeILief, "Summe Lieferungen:", 1, 0);
            Anlegen(Enums.InhaltHeaderEnum.SummeILeist, "Summe sonstige Leistungen:", 1, 1);
            Anlegen(Enums.InhaltHeaderEnum.SummeIDreieck, "Summe Dreiecksgeschäfte:", 1, 2);

            // Sits in row 3 of the left column, which Anlegen leaves free: y = 8 + 3 * 20 = 68.
            _lblAnsicht = new Label() { Location = new Point(8, 8 + 3 * 20), AutoSize = true, Font = new Font(this.Font, FontStyle.Bold) };
            this.Controls.Add(_lblAnsicht);
        }

        private void Anlegen(Enums.InhaltHeaderEnum platz, string bezeichnung, int spalte, int zeile)
        {
            // Column 0 starts at x 8 and column 1 at x 478; rows are 20 pixels apart, so row 4
            // gives y 88. Values sit 195 pixels to the right of their labels, and right-column
            // values are narrower and right-aligned for the sums.
            int x = 8 + spalte * 470;
            int y = 8 + zeile * 20;
            _Bezeichnungen[(int)platz] = new Label() { Text = bezeichnung, Location = new Point(x, y), Size = new Size(190, 18) };
            _Werte[(int)platz] = new Label() { Location = new Point(x + 195, y), Size = new Size(spalte == 0 ? 240 : 120, 18), TextAlign = spalte == 0 ? ContentAlignment.TopLeft : ContentAlignment.TopRight };
            this.Controls.Add(_Bezeichnungen[(int)platz]);
            this.Controls.Add(_Werte[(int)platz]);
        }

        /// <summary>
        /// Füllt die Kopfzeilen aus den Eigenschaften, der USt-IdNr. des Mandanten und den Summen.
        /// </summary>
        public void ListHeaderControls(ZMPropertyBroker propertyBroker, string ustIdNr, List<ZMSumme> summen, int berichtigung, string ansicht, int jahr)
        {
            // The text comes from Zeitraum; MeldeZeitraum only decides the visibility of the
            // monthly fields below.
            SetzeWert(Enums.InhaltHeaderEnum.Meldezeitraum, ZeitraumProp.MeldeZeitraumText(propertyBroker.Zeitraum));
            // A missing VAT ID shows the trimmed placeholder text instead of an empty field.
            SetzeWert(Enums.InhaltHeaderEnum.UStIdNr, string.IsNullOrEmpty(ustIdNr) ? Konstanten.KonstUStIdNrFehlt.Trim() : ustIdNr);
            SetzeWert(Enums.InhaltHeaderEnum.SummeILief, Summe(summen, "L"));
            SetzeWert(Enums.InhaltHeaderEnum.SummeILeist, Summe(summen, "S"));
            SetzeWert(Enums.InhaltHeaderEnum.SummeIDreieck, Summe(summen, "D"));
            // 0 gives Erstmeldung, and 2 gives 2. Berichtigung.
            SetzeWert(Enums.InhaltHeaderEnum.Berichtigung, berichtigung == 0 ? "Erstmeldung" : berichtigung.ToString() + ". Berichtigung");

            // Both monthly fields are visible only for monthly filing from 2012 on. Their texts
            // are set either way, so HeaderControl still returns them while they are hidden.
            bool monatlich = propertyBroker.MeldeZeitraum == (int)Enums.MeldezeitraumEnum.Monat && jahr >= 2012;
            SetzeWert(Enums.InhaltHeaderEnum.SonstLeist, propertyBroker.SonstLeist == (int)Enums.AusgSonstLeistEnum.monatlich
                ? AusgSonstLeistProp.AusgSonstLeist_Monatlich : AusgSonstLeistProp.AusgSonstLeist_letztMon);
            // Any value other than Antrag or Widerruf, including 0, shows KeinAntrag.
            SetzeWert(Enums.InhaltHeaderEnum.MonAbg18a, propertyBroker.MonAbg18a == (int)Enums.MonatAgb18aEnum.Antrag ? MonAbg18aProp.MonAbg18a_Antrag
                : propertyBroker.MonAbg18a == (int)Enums.MonatAgb18aEnum.Widerruf ? MonAbg18aProp.MonAbg18a_Widerruf : MonAbg18aProp.MonAbg18a_KeinAntrag);
            foreach (Enums.InhaltHeaderEnum platz in new[] { Enums.InhaltHeaderEnum.SonstLeist, Enums.InhaltHeaderEnum.MonAbg18a })
            {
                _Bezeichnungen[(int)platz].Visible = monatlich;
                _Werte[(int)platz].Visible = monatlich;
            }

            _lblAnsicht.Text = ansicht;
        }

        /// <summary>
        /// Liefert den Text eines Kopffeldes (Platz nach Enums.InhaltHeaderEnum).
        /// </summary>
        public string HeaderControl(int platz)
        {
            // Takes a raw int so print code can read any slot; an index outside the array throws
            // IndexOutOfRangeException.
            return _Werte[platz].Text;
        }

        private void SetzeWert(Enums.InhaltHeaderEnum platz, string text)
        {
            _Werte[(int)platz].Text = text;
        }

        private static string Summe(List<ZMSumme> summen, string typ)
        {
            // A null list counts as 0, and types match ignoring case, so l and L both count toward
            // the Lieferungen sum.
            decimal betrag = summen == null ? 0 : summen.Where(x => string.Equals(x.Typ, typ, StringComparison.OrdinalIgnoreCase)).Sum(x => x.Betrag);
            // C2 formats with the current culture's currency, so 1234.5 under de-DE gives 1.234,50
            // €.
            return betrag.ToString("C2");
        }
    }
}
