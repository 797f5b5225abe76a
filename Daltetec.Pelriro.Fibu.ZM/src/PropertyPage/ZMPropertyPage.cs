/*
 * Eigenschaftsseite "Dokument" der ZM: Meldezeitraum (Jahr, Quartal, Monat) und Zeitraum, bei
 * monatlicher Abgabe die Ausgabe der sonstigen Leistungen und der Antrag nach § 18a, die Ansicht,
 * der Buchungszustand (mit "Erfassung / Import" für die manuelle ZM), Beleg 2, Abschlussbuchungen
 * und die Berichtigung der manuellen ZM. Persist schreibt die Auswahl in den ZMPropertyBroker.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Basis.Windows.Forms;
using Daltetec.Pelriro.Fibu.ZM.Data;
using Tampa.Framework.Library.WorkItemProperties;

namespace Daltetec.Pelriro.Fibu.ZM.PropertyPage {
  public class ZMPropertyPage : PropertyView {
    private ZMPropertyBroker _PropertyBroker;
    /// <summary>
    /// Set by the first user change in Geaendert and never reset here; DataChanged reports it.
    /// </summary>
    private bool _Geaendert;
    /// <summary>
    /// True while code, not the user, changes selections. Geaendert ignores events during that
    /// time, because Fuellen and Auswaehlen raise SelectedIndexChanged.
    /// </summary>
    private bool _Laden;

    private SeparationBar sepMeldung;
    private SeparationBar sepAnzeige;
    private ComboBox cboMeldeZeitraum;
    private ComboBox cboZeitraum;
    private ComboBox cboSonstLeist;
    private ComboBox cboMonAbg18a;
    private ComboBox cboAnzeige;
    private ComboBox cboZustand;
    private CheckBox chkBeleg2;
    private CheckBox chkAbschluss;
    private CheckBox chkBerichtigung;

    /// <summary>
    /// Eintrag einer Auswahlliste: gespeicherter Wert und angezeigter Text.
    /// </summary>
    private class Eintrag {
      /// <summary>
      /// Wert is what Persist stores in the broker; Text is what the ComboBox shows through
      /// ToString.
      /// </summary>
      public Eintrag(int wert, string text) {
        Wert = wert;
        Text = text;
      }

      public int Wert { get; private set; }
      public string Text { get; private set; }

      public override string ToString() {
        return Text;
      }
    }

    public ZMPropertyPage(ZMPropertyBroker PropertyBroker, int ps, int jahr, ZMDataBase DataBase, bool wjExists) {
      _PropertyBroker = PropertyBroker;

      InitializeComponent();

      // _Laden stays true until the end of the constructor, so filling, selecting and the forced
      // settings in Abhaengigkeiten are not reported as user changes.
      _Laden = true;
      Fuellen(cboMeldeZeitraum, new Eintrag(0, MeldezeitraumProp.MeldeZeitraum_GanzesJahr), new Eintrag(1, MeldezeitraumProp.MeldeZeitraum_Quartal),
        new Eintrag(2, MeldezeitraumProp.MeldeZeitraum_Monat));
      Fuellen(cboSonstLeist, new Eintrag(1, AusgSonstLeistProp.AusgSonstLeist_letztMon), new Eintrag(2, AusgSonstLeistProp.AusgSonstLeist_Monatlich));
      Fuellen(cboMonAbg18a, new Eintrag(3, MonAbg18aProp.MonAbg18a_KeinAntrag), new Eintrag(1, MonAbg18aProp.MonAbg18a_Antrag),
        new Eintrag(2, MonAbg18aProp.MonAbg18a_Widerruf));
      Fuellen(cboAnzeige, new Eintrag(1, AnzeigeProp.Einzelansicht), new Eintrag(2, AnzeigeProp.Meldungsansicht),
        new Eintrag(3, AnzeigeProp.MeldungsansichtZuMelden), new Eintrag(4, AnzeigeProp.ManuelleErfass));
      Fuellen(cboZustand, new Eintrag(3, ZustandProp.Zustand_VorlEnd), new Eintrag(1, ZustandProp.Zustand_Vorl),
        new Eintrag(2, ZustandProp.Zustand_End), new Eintrag(4, ZustandProp.Zustand_ErfImp));

      // The Meldezeitraum is selected before ZeitraeumeFuellen because the period choices depend
      // on it; the stored Zeitraum can only be selected after the list exists.
      Auswaehlen(cboMeldeZeitraum, _PropertyBroker.MeldeZeitraum);
      ZeitraeumeFuellen();
      Auswaehlen(cboZeitraum, _PropertyBroker.Zeitraum);
      Auswaehlen(cboSonstLeist, _PropertyBroker.SonstLeist);
      Auswaehlen(cboMonAbg18a, _PropertyBroker.MonAbg18a);
      Auswaehlen(cboAnzeige, _PropertyBroker.Anzeige);
      // A stored Zustand of 0 is shown as entry 3, the first in the list.
      Auswaehlen(cboZustand, _PropertyBroker.Zustand == 0 ? 3 : _PropertyBroker.Zustand);
      chkBeleg2.Checked = _PropertyBroker.Beleg2;
      chkAbschluss.Checked = _PropertyBroker.Abschluss;
      chkBerichtigung.Checked = _PropertyBroker.Berichtigung;

      if (jahr < 2012) { // bis 2011 wurde die ZM nur quartalsweise abgegeben
        Auswaehlen(cboMeldeZeitraum, 1);
        cboMeldeZeitraum.Enabled = false;
      }
      if (!wjExists) { // ohne gültiges WJ gibt es keine Buchungen: nur Erfassung / Import
        Auswaehlen(cboZustand, 4);
        cboZustand.Enabled = false;
      }
      Abhaengigkeiten();
      _Laden = false;
    }

    public override String PageKey {
      get { return ("Dokument"); }
    }

    public override PropertyGroupNames Group {
      get { return (PropertyGroupNames.None); }
    }

    public override Tampa.Framework.Library.WorkItemProperties.PropertyContainer PropertyContainer { get; set; }

    public override bool DataChanged {
      get { return _Geaendert; }
    }

    public override bool Persist() {
      if (_PropertyBroker != null) {
        _PropertyBroker.MeldeZeitraum = Wert(cboMeldeZeitraum);
        _PropertyBroker.Zeitraum = Wert(cboZeitraum);
        _PropertyBroker.SonstLeist = Wert(cboSonstLeist);
        _PropertyBroker.MonAbg18a = Wert(cboMonAbg18a);
        _PropertyBroker.Anzeige = Wert(cboAnzeige);
        // An unselected combo is written as 0 by Wert. Zustand is narrowed to byte, which holds
        // every list value from 1 to 4.
        _PropertyBroker.Zustand = (byte)Wert(cboZustand);
        _PropertyBroker.Beleg2 = chkBeleg2.Checked;
        _PropertyBroker.Abschluss = chkAbschluss.Checked;
        _PropertyBroker.Berichtigung = chkBerichtigung.Checked;
      }
      return true;
    }

    private static void Fuellen(ComboBox combo, params Eintrag[] eintraege) {
      combo.Items.Clear();
      combo.Items.AddRange(eintraege);
    }

    /// <summary>
    /// Falls back to the first entry when the value is not in the list: Zeitraum 50 in the quarter
    /// list 1 to 4 selects 1. An empty list keeps no selection.
    /// </summary>
    private static void Auswaehlen(ComboBox combo, int wert) {
      foreach (Eintrag eintrag in combo.Items) {
        if (eintrag.Wert == wert) {
          combo.SelectedItem = eintrag;
          return;
        }
      }
      if (combo.Items.Count > 0) {
        combo.SelectedIndex = 0;
      }
    }

    private static int Wert(ComboBox combo) {
      return combo.SelectedItem == null ? 0 : ((Eintrag)combo.SelectedItem).Wert;
    }

    /// <summary>
    /// Die Zeiträume hängen vom Meldezeitraum ab (Enums.ZeitraumEnum).
    /// </summary>
    private void ZeitraeumeFuellen() {
      // Read before refilling because Fuellen clears the items; on the first call from the
      // constructor nothing is selected yet, so alt is 0.
      int alt = Wert(cboZeitraum);
      switch (Wert(cboMeldeZeitraum)) {
        case 1:
          Fuellen(cboZeitraum, Eintraege(1, 2, 3, 4));
          break;
        case 2:
          Fuellen(cboZeitraum, Eintraege(10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 11, 12, 13, 14));
          break;
        default:
          Fuellen(cboZeitraum, Eintraege(0));
          break;
      }
      // Keeps the previous period if the new list contains it, otherwise takes the first entry;
      // switching from quarter 3 to monthly selects 10.
      Auswaehlen(cboZeitraum, alt);
    }

    private static Eintrag[] Eintraege(params int[] zeitraeume) {
      return Array.ConvertAll(zeitraeume, z => new Eintrag(z, ZeitraumProp.MeldeZeitraumText(z)));
    }

    /// <summary>
    /// Monatsangaben nur bei monatlicher Abgabe, Berichtigung nur bei Erfassung / Import, dort immer die manuelle Ansicht.
    /// </summary>
    private void Abhaengigkeiten() {
      // Value 2 is the Monat entry and value 4 the Erfassung / Import entry filled in the
      // constructor.
      bool monatlich = Wert(cboMeldeZeitraum) == 2;
      cboSonstLeist.Enabled = monatlich;
      cboMonAbg18a.Enabled = monatlich;

      bool manuell = Wert(cboZustand) == 4;
      if (manuell) {
        Auswaehlen(cboAnzeige, 4);
      }
      else if (Wert(cboAnzeige) == 4) {
        Auswaehlen(cboAnzeige, 1);
      }
      cboAnzeige.Enabled = !manuell;
      chkBerichtigung.Enabled = manuell;
      chkBeleg2.Enabled = !manuell;
      chkAbschluss.Enabled = !manuell;
    }

    private void Geaendert(object sender, EventArgs e) {
      // While one change is handled, _Laden blocks the events raised by the follow-up selections
      // below, so the chain runs only once. Choosing Ansicht 4 pulls Zustand to 4, and
      // Abhaengigkeiten then locks Ansicht.
      if (_Laden) {
        return;
      }
      _Laden = true;
      if (sender == cboMeldeZeitraum) {
        ZeitraeumeFuellen();
      }
      if (sender == cboAnzeige && Wert(cboAnzeige) == 4) {
        Auswaehlen(cboZustand, 4);
      }
      Abhaengigkeiten();
      _Laden = false;
      _Geaendert = true;
      OnViewChanged();
    }

    private ComboBox NeueAuswahl(string name, string bezeichnung, int y) {
      // The label sits 3 pixels lower so its text lines up with the combo. DropDownList allows
      // only listed entries, which Wert relies on when it casts SelectedItem to Eintrag.
      System.Windows.Forms.Label label = new System.Windows.Forms.Label() { Text = bezeichnung, Location = new Point(6, y + 3), Size = new Size(170, 18) };
      ComboBox combo = new ComboBox() { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(180, y), Size = new Size(240, 21) };
      combo.SelectedIndexChanged += Geaendert;
      this.pnlContainer.Controls.Add(label);
      this.pnlContainer.Controls.Add(combo);
      return combo;
    }

    private CheckBox NeuesKennzeichen(string name, string bezeichnung, int x, int y) {
      CheckBox check = new CheckBox() { Name = name, Text = bezeichnung, Location = new Point(x, y), Size = new Size(200, 20) };
      check.CheckedChanged += Geaendert;
      this.pnlContainer.Controls.Add(check);
      return check;
    }

    /// <summary>
    /// Rows are 26 pixels apart, starting below the Meldung bar. pnlContainer comes from
    /// PropertyView and is filled through NeueAuswahl and NeuesKennzeichen.
    /// </summary>
    private void InitializeComponent() {
      this.pnlContainer.SuspendLayout();
      this.SuspendLayout();
      this.sepMeldung = new Basis.Windows.Forms.SeparationBar() { Text = "Meldung", Location = new Point(3, 0), Size = new Size(423, 20) };
      this.sepMeldung.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
      this.pnlContainer.Controls.Add(this.sepMeldung);
      this.cboMeldeZeitraum = NeueAuswahl("cboMeldeZeitraum", "Meldezeitraum", 26);
      this.cboZeitraum = NeueAuswahl("cboZeitraum", "Zeitraum", 52);
      this.cboSonstLeist = NeueAuswahl("cboSonstLeist", "Ausgabe sonstige Leistungen", 78);
      this.cboMonAbg18a = NeueAuswahl("cboMonAbg18a", "monatliche Abgabe § 18a UStG", 104);
      this.sepAnzeige = new Basis.Windows.Forms.SeparationBar() { Text = "Anzeige", Location = new Point(3, 132), Size = new Size(423, 20) };
      this.sepAnzeige.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
      this.pnlContainer.Controls.Add(this.sepAnzeige);
      this.cboAnzeige = NeueAuswahl("cboAnzeige", "Ansicht", 158);
      this.cboZustand = NeueAuswahl("cboZustand", "Buchungen", 184);
      this.chkBeleg2 = NeuesKennzeichen("chkBeleg2", "mit Beleg 2", 6, 212);
      this.chkAbschluss = NeuesKennzeichen("chkAbschluss", "mit Abschlussbuchungen", 210, 212);
      this.chkBerichtigung = NeuesKennzeichen("chkBerichtigung", "Berichtigung (Erfassung / Import)", 6, 236);
      this.pnlContainer.Size = new Size(429, 265);
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "ZMPropertyPage";
      this.Size = new Size(429, 300);
      this.pnlContainer.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
