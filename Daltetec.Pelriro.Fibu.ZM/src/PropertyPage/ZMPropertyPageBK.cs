/*
 * Shows the company codes that can be picked for a ZM object and writes the choice back into a
 * ZMPropertyBroker. The constructor stores its arguments, then fills the CompanyCodeView from the
 * broker's saved CompanyCode string, or hides the view when MitBK is false. It locks the view when
 * wjExists is false. A ChangeMonitorProvider watches the view: its count drives DataChanged and
 * raises OnViewChanged. Persist serializes the selection and stores it on the broker together with
 * two derived identity values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Basis.Tools;
using Basis.Windows.Forms;
using Basis.Windows.Forms.ChangeMonitoring;
using Tampa.Accounting.Data.Data;
using Tampa.Accounting.Data.DataObjects;
using Tampa.Framework.Library;
using Tampa.Framework.Library.WorkItemProperties;
using Tampa.Framework.Resources;
using Tampa.Forms;
using Tampa.Forms.CompanyCode;

namespace Daltetec.Pelriro.Fibu.ZM.PropertyPage {
  public class ZMPropertyPageBK : PropertyView, ISupportsHelp {
    private ZMPropertyBroker _PropertyBroker;
    private CompanyCodeSource _BuchungsKreise;
    private bool _MitBK;

    private IContainer components;
    private SeparationBar sepBuchungskreise;
    private CompanyCodeView ctlBuchungskreise;
    private ChangeMonitorProvider changeMonitorProvider;


    /// <summary>
    /// Constructor-Methode
    /// </summary>
    /// <param name="PropertyBroker"></param>
    public ZMPropertyPageBK(ZMPropertyBroker PropertyBroker, CompanyCodeSource BuchungsKreise, bool MitBK, bool wjExists) {
      _PropertyBroker = PropertyBroker;
      _BuchungsKreise = BuchungsKreise;
      _MitBK = MitBK;

      InitializeComponent();
      // SetzenBKControl reads the three fields set above, so they must be assigned before this
      // call.
      SetzenBKControl();

      if (!wjExists) { // keine Änderung erlauben, wenn es keine gültl. WJ gibt
        SetEnabledDisabled(false);
      }
    }

    public override String PageKey {
      get { return ("Buchungskreise"); }
    }

    public override PropertyGroupNames Group {
      get { return (PropertyGroupNames.None); }
    }

    public override Tampa.Framework.Library.WorkItemProperties.PropertyContainer PropertyContainer { get; set; }

    public override bool DataChanged {
      get {
        // Wenn nichts verändert wurde, kann auf den persist-Aufruf verzichtet werden, da in diesem kein ContentChanged ausgelöst wird.
        return (changeMonitorProvider.ChangedControls.Count != 0);
      }
    }

    // Protokoll Daten einfach ins Parent PropertyBroker übernehmen (beim Neu anlegen kann das Dokument selber noch nicht gespeichert sein)
    public override bool Persist() {
      // With no broker or no item list, the broker is left untouched and the page still reports
      // success.
      if ((_PropertyBroker != null) && (ctlBuchungskreise.Items != null)) {
        string buchungsKreisBuchen = string.Empty;
        string buchungsKreiseSQL = string.Empty;
        // aus dem PropertyManager je Objekt die Daten lesen und in eine SQL-String-Struktur in Abhängigkeit der Fibu-Restriktionen übernehmen
        string objectCodes = ctlBuchungskreise.Items.Serialize();
        if (!string.IsNullOrEmpty(objectCodes)) {
          // If several codes are marked Accounting, the last one wins. Example: 1 (Accounting,
          // Evaluation), 2 (Evaluation), 3 (Accounting) gives "3" for BuchungsKreisBuchen and
          // "1,2" for BuchungsKreiseSQL.
          foreach (CompanyCodeObject i in CompanyCodeCollection.Create(objectCodes)) {
            // nur zur Erzeugung des Hinderungsgrundes
            if (i.Accounting) {
              buchungsKreisBuchen = i.Identity.ToString();
            }

            if (i.Evaluation) {
              if (!string.IsNullOrEmpty(buchungsKreiseSQL)) {
                buchungsKreiseSQL += ",";
              }
              buchungsKreiseSQL += i.Identity.ToString();
            }
          }
        }
        // When the serialized string is empty, all three broker values become empty strings.
        _PropertyBroker.CompanyCode = objectCodes;
        _PropertyBroker.BuchungsKreisBuchen = buchungsKreisBuchen;
        _PropertyBroker.BuchungsKreiseSQL = buchungsKreiseSQL;
      }

      return true;
    }

    /// <summary>
    /// Joins identities into a comma list, adding a separator only when the builder already holds
    /// text.
    /// </summary>
    private static StringBuilder AppendIdentity(StringBuilder stringCode, int identity) {
      if (stringCode.Length != 0) {
        stringCode.Append(",");
      }

      return (stringCode.Append(identity));
    }

    private void SetzenBKControl() {
      if (_MitBK == true) {

        ctlBuchungskreise.DataSource = _BuchungsKreise;
        // Merging the stored selection, or applying the defaults, happens between BeginLoad and
        // EndLoad.
        ctlBuchungskreise.BeginLoad();

        string str1 = _PropertyBroker.CompanyCode;

        // A non-empty stored string is merged into the view's items; otherwise the view falls back
        // to its defaults.
        if (!str1.IsNullOrEmpty()) {
          ctlBuchungskreise.Items.Merge(str1);
        }
        else {
          ctlBuchungskreise.SetDefaults();
        }

        ctlBuchungskreise.EndLoad();

      }
      else {
        ctlBuchungskreise.Visible = false;
        sepBuchungskreise.Text = "Es wurden keine Buchungskreise hinterlegt";
      }
    }

    public Tampa.Framework.Library.HelpContext GetHelpContext(HelpInformation helpInformation, HelpContext defaultContext) {
      // Builds the help file path from the configured help folder and a resource text, then opens
      // a fixed topic id in it.
      var helpPath = Path.Combine(new TampaSettings().HelpPath, ResourceAccess.GetText("Help_File_Finanzbuchhaltung"));
      // Help-ID aufrufen:
      return new Tampa.Framework.Library.HelpContext {
        Command = HelpNavigator.TopicId,
        Url = helpPath,
        Parameter = "579",
        ParentControl = defaultContext.ParentControl
      };
    }

    public void SetEnabledDisabled(bool Enable) {
      this.ctlBuchungskreise.Enabled = Enable;
    }

    /// <summary>
    /// Any change in the number of changed monitored controls is passed on to the host as a view
    /// change.
    /// </summary>
    private void changeMonitorProvider_AfterChangeCountChanged(object sender, EventArgs e) {
      OnViewChanged();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Only ctlBuchungskreise is registered for change monitoring, so DataChanged reflects edits to
    /// that control alone.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.sepBuchungskreise = new Basis.Windows.Forms.SeparationBar();
      this.ctlBuchungskreise = new Tampa.Forms.CompanyCode.CompanyCodeView();
      this.changeMonitorProvider = new Basis.Windows.Forms.ChangeMonitoring.ChangeMonitorProvider();
      this.pnlContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnlContainer
      // 
      this.pnlContainer.Controls.Add(this.ctlBuchungskreise);
      this.pnlContainer.Controls.Add(this.sepBuchungskreise);
      this.pnlContainer.Size = new System.Drawing.Size(429, 245);
      // 
      // sepBuchungskreise
      // 
      this.sepBuchungskreise.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sepBuchungskreise.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
      this.sepBuchungskreise.Location = new System.Drawing.Point(3, 0);
      this.sepBuchungskreise.Name = "sepBuchungskreise";
      this.sepBuchungskreise.Size = new System.Drawing.Size(423, 20);
      this.sepBuchungskreise.TabIndex = 8;
      this.sepBuchungskreise.Text = "Buchungskreise";
      // 
      // ctlBuchungskreise
      // 
      this.ctlBuchungskreise.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ctlBuchungskreise.ButtonIsVisible = true;
      this.ctlBuchungskreise.Location = new System.Drawing.Point(3, 26);
      this.ctlBuchungskreise.Name = "ctlBuchungskreise";
      this.ctlBuchungskreise.Size = new System.Drawing.Size(423, 216);
      this.ctlBuchungskreise.TabIndex = 10;
      this.changeMonitorProvider.SetMonitorChanges(this.ctlBuchungskreise, true);
      // 
      // changeMonitorProvider
      // 
      this.changeMonitorProvider.AfterChangeCountChanged += new System.EventHandler(this.changeMonitorProvider_AfterChangeCountChanged);
      // 
      // ZMPropertyPageBK
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.DoubleBuffered = true;
      this.Name = "ZMPropertyPageBK";
      this.Size = new System.Drawing.Size(429, 300);
      this.pnlContainer.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
