/*
 * Eigenschaftsseite "Kumulierung" der ZM: Auswahl einer Kumulierungsart und der Mandanten, deren
 * Umsätze mit denen des geöffneten Mandanten gemeldet werden. Persist schreibt die Person-Ids als
 * kommagetrennte Liste (KumKreisSQL) und die Auswahl als XML (KumKreisXML), aus dem die Seite sie
 * beim nächsten Öffnen wiederherstellt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Basis.Windows.Forms;
using Tampa.Accounting.Data.Data;
using Tampa.Framework.Library.WorkItemProperties;

namespace Daltetec.Pelriro.Fibu.ZM.PropertyPage {
  public class ZMPropertyPageKum : PropertyView {
    /// <summary>
    /// Always item 0 of cboKumulierung; item i above 0 stands for _Kumulierungskreise[i - 1].
    /// </summary>
    private const string KeineKumulierung = "keine Kumulierung";

    private ZMPropertyBroker _PropertyBroker;
    private List<AccumulationSourceBase> _Kumulierungskreise;
    private bool _Geaendert;
    private bool _Laden;

    private SeparationBar sepKumulierung;
    private ComboBox cboKumulierung;
    private CheckedListBox lstMandanten;

    public ZMPropertyPageKum(ZMPropertyBroker PropertyBroker, IEnumerable<AccumulationSourceBase> Kumulierungskreise, bool kanzleiAkte, bool wjExists) {
      _PropertyBroker = PropertyBroker;
      // A null source becomes an empty list, which later disables both controls.
      _Kumulierungskreise = Kumulierungskreise == null ? new List<AccumulationSourceBase>() : Kumulierungskreise.ToList();

      InitializeComponent();

      _Laden = true;
      cboKumulierung.Items.Add(KeineKumulierung);
      foreach (AccumulationSourceBase kreis in _Kumulierungskreise) {
        cboKumulierung.Items.Add(kreis.Name);
      }
      // Restored while _Laden is true, so setting the index and the check marks does not mark the
      // page as changed.
      Wiederherstellen(_PropertyBroker.KumKreisXML);
      _Laden = false;

      // in der Kanzleiakte und ohne gültiges WJ wird nicht kumuliert
      if (kanzleiAkte || !wjExists || _Kumulierungskreise.Count == 0) {
        // Disabled only after restoring, so a saved selection is still shown but cannot be edited.
        cboKumulierung.Enabled = false;
        lstMandanten.Enabled = false;
      }
    }

    public override String PageKey {
      get { return ("Kumulierung"); }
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
        // Only checked entries are saved. PersonIds 12 and 40 give KumKreisSQL 12,40, and the XML
        // holds a Kumulierung element with the Art name and one Mandant element per PersonId. With
        // nothing checked, both values become empty strings and the Art is dropped.
        List<AccumulationEntry> auswahl = lstMandanten.CheckedItems.Cast<Eintrag>().Select(e => e.Mandant).ToList();
        _PropertyBroker.KumKreisSQL = string.Join(",", auswahl.Select(m => m.PersonId.ToString()));
        _PropertyBroker.KumKreisXML = auswahl.Count == 0 ? string.Empty
          : new XElement("Kumulierung", new XAttribute("Art", cboKumulierung.SelectedItem.ToString()),
              auswahl.Select(m => new XElement("Mandant", new XAttribute("PersonId", m.PersonId)))).ToString(SaveOptions.DisableFormatting);
      }
      return true;
    }

    /// <summary>
    /// Eintrag der Mandantenliste: Nummer und Name des Mandanten.
    /// </summary>
    private class Eintrag {
      public Eintrag(AccumulationEntry mandant) {
        Mandant = mandant;
      }

      public AccumulationEntry Mandant { get; private set; }

      public override string ToString() {
        // Shows Number, a space, then Name.
        return Mandant.Number.ToString() + " " + Mandant.Name;
      }
    }

    private void Wiederherstellen(string kumKreisXML) {
      // The Art is matched by its displayed name. An unknown or missing name gives -1, which
      // selects keine Kumulierung and restores no checks. MandantenFuellen is called directly
      // because the SelectedIndexChanged handler does nothing while _Laden is true.
      XElement kumulierung = string.IsNullOrEmpty(kumKreisXML) ? null : XElement.Parse(kumKreisXML);
      int art = kumulierung == null ? -1 : cboKumulierung.Items.IndexOf((string)kumulierung.Attribute("Art"));
      cboKumulierung.SelectedIndex = art < 0 ? 0 : art;
      MandantenFuellen();
      if (art > 0) {
        HashSet<int> gewaehlt = new HashSet<int>(kumulierung.Elements("Mandant").Select(m => (int)m.Attribute("PersonId")));
        for (int i = 0; i < lstMandanten.Items.Count; i++) {
          lstMandanten.SetItemChecked(i, gewaehlt.Contains(((Eintrag)lstMandanten.Items[i]).Mandant.PersonId));
        }
      }
    }

    private void MandantenFuellen() {
      // Every refill drops earlier check marks. Index 0 leaves the list empty; any other index
      // reads the source shifted by one for the keine Kumulierung entry.
      lstMandanten.Items.Clear();
      if (cboKumulierung.SelectedIndex > 0) {
        foreach (AccumulationEntry mandant in _Kumulierungskreise[cboKumulierung.SelectedIndex - 1].Entries) {
          lstMandanten.Items.Add(new Eintrag(mandant));
        }
      }
    }

    private void cboKumulierung_SelectedIndexChanged(object sender, EventArgs e) {
      if (!_Laden) {
        MandantenFuellen();
        Geaendert(sender, e);
      }
    }

    private void Geaendert(object sender, EventArgs e) {
      // Also wired to ItemCheck, which fires before the check state changes; Persist reads
      // CheckedItems only later, so the timing does not matter here.
      if (!_Laden) {
        _Geaendert = true;
        OnViewChanged();
      }
    }

    private void InitializeComponent() {
      this.sepKumulierung = new Basis.Windows.Forms.SeparationBar();
      this.cboKumulierung = new System.Windows.Forms.ComboBox();
      this.lstMandanten = new System.Windows.Forms.CheckedListBox();
      this.pnlContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlContainer
      // 
      this.pnlContainer.Controls.Add(this.lstMandanten);
      this.pnlContainer.Controls.Add(this.cboKumulierung);
      this.pnlContainer.Controls.Add(this.sepKumulierung);
      this.pnlContainer.Size = new System.Drawing.Size(429, 245);
      // 
      // sepKumulierung
      // 
      this.sepKumulierung.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
      this.sepKumulierung.Location = new System.Drawing.Point(3, 0);
      this.sepKumulierung.Name = "sepKumulierung";
      this.sepKumulierung.Size = new System.Drawing.Size(423, 20);
      this.sepKumulierung.Text = "Kumulierung";
      // 
      // cboKumulierung
      // 
      this.cboKumulierung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboKumulierung.Location = new System.Drawing.Point(6, 26);
      this.cboKumulierung.Name = "cboKumulierung";
      this.cboKumulierung.Size = new System.Drawing.Size(417, 21);
      this.cboKumulierung.TabIndex = 1;
      this.cboKumulierung.SelectedIndexChanged += new System.EventHandler(this.cboKumulierung_SelectedIndexChanged);
      // 
      // lstMandanten
      // 
      this.lstMandanten.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lstMandanten.CheckOnClick = true;
      this.lstMandanten.Location = new System.Drawing.Point(6, 53);
      this.lstMandanten.Name = "lstMandanten";
      this.lstMandanten.Size = new System.Drawing.Size(417, 184);
      this.lstMandanten.TabIndex = 2;
      this.lstMandanten.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.Geaendert);
      // 
      // ZMPropertyPageKum
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "ZMPropertyPageKum";
      this.Size = new System.Drawing.Size(429, 300);
      this.pnlContainer.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
