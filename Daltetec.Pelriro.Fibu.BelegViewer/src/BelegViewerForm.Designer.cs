namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  partial class BelegViewerForm
  {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ToolStrip toolStrip;
    private System.Windows.Forms.ToolStripButton tsbErsterBeleg;
    private System.Windows.Forms.ToolStripButton tsbVorherigerBeleg;
    private System.Windows.Forms.Panel pnlKopf;
    private System.Windows.Forms.TextBox txtPosition;
    private System.Windows.Forms.Label lblAnzahl;
    private System.Windows.Forms.ToolStripButton tsbNaechsterBeleg;
    private System.Windows.Forms.ToolStripButton tsbLetzterBeleg;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton tsbErsteSeite;
    private System.Windows.Forms.ToolStripButton tsbVorherigeSeite;
    private System.Windows.Forms.ToolStripButton tsbNaechsteSeite;
    private System.Windows.Forms.ToolStripButton tsbLetzteSeite;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton tsbZoom100;
    private System.Windows.Forms.ToolStripButton tsbZoomBreite;
    private System.Windows.Forms.ToolStripButton tsbZoomHoehe;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripButton tsbMerken;
    private System.Windows.Forms.ToolStripButton tsbAlleMerken;
    private System.Windows.Forms.ToolStripButton tsbZurBuchung;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripButton tsbDrucken;
    private System.Windows.Forms.ToolStripButton tsbPdfSpeichern;
    private System.Windows.Forms.ToolStripButton tsbEigenschaften;
    private System.Windows.Forms.ToolStripButton tsbHilfe;
    private System.Windows.Forms.TableLayoutPanel tlpBelege;
    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel tsslStatus;
    private Daltetec.Windows.Forms.CustomControls.HelpProvider helpProvider;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.toolStrip = new System.Windows.Forms.ToolStrip();
      this.tsbErsterBeleg = new System.Windows.Forms.ToolStripButton();
      this.tsbVorherigerBeleg = new System.Windows.Forms.ToolStripButton();
      this.pnlKopf = new System.Windows.Forms.Panel();
      this.txtPosition = new System.Windows.Forms.TextBox();
      this.lblAnzahl = new System.Windows.Forms.Label();
      this.tsbNaechsterBeleg = new System.Windows.Forms.ToolStripButton();
      this.tsbLetzterBeleg = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbErsteSeite = new System.Windows.Forms.ToolStripButton();
      this.tsbVorherigeSeite = new System.Windows.Forms.ToolStripButton();
      this.tsbNaechsteSeite = new System.Windows.Forms.ToolStripButton();
      this.tsbLetzteSeite = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbZoom100 = new System.Windows.Forms.ToolStripButton();
      this.tsbZoomBreite = new System.Windows.Forms.ToolStripButton();
      this.tsbZoomHoehe = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbMerken = new System.Windows.Forms.ToolStripButton();
      this.tsbAlleMerken = new System.Windows.Forms.ToolStripButton();
      this.tsbZurBuchung = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.tsbDrucken = new System.Windows.Forms.ToolStripButton();
      this.tsbPdfSpeichern = new System.Windows.Forms.ToolStripButton();
      this.tsbEigenschaften = new System.Windows.Forms.ToolStripButton();
      this.tsbHilfe = new System.Windows.Forms.ToolStripButton();
      this.tlpBelege = new System.Windows.Forms.TableLayoutPanel();
      this.statusStrip = new System.Windows.Forms.StatusStrip();
      this.tsslStatus = new System.Windows.Forms.ToolStripStatusLabel();
      this.helpProvider = new Daltetec.Windows.Forms.CustomControls.HelpProvider(this.components);
      this.pnlKopf.SuspendLayout();
      this.toolStrip.SuspendLayout();
      this.statusStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStrip
      // 
      this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbErsterBeleg, this.tsbVorherigerBeleg, this.tsbNaechsterBeleg, this.tsbLetzterBeleg,
            this.toolStripSeparator1, this.tsbErsteSeite, this.tsbVorherigeSeite, this.tsbNaechsteSeite, this.tsbLetzteSeite,
            this.toolStripSeparator2, this.tsbZoom100, this.tsbZoomBreite, this.tsbZoomHoehe,
            this.toolStripSeparator3, this.tsbMerken, this.tsbAlleMerken, this.tsbZurBuchung,
            this.toolStripSeparator4, this.tsbDrucken, this.tsbPdfSpeichern, this.tsbEigenschaften, this.tsbHilfe});
      this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
      this.toolStrip.Name = "toolStrip";
      this.toolStrip.TabIndex = 2;
      // 
      // pnlKopf
      // 
      this.pnlKopf.Controls.Add(this.toolStrip);
      this.pnlKopf.Controls.Add(this.lblAnzahl);
      this.pnlKopf.Controls.Add(this.txtPosition);
      this.pnlKopf.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlKopf.Name = "pnlKopf";
      this.pnlKopf.Size = new System.Drawing.Size(984, 25);
      this.pnlKopf.TabIndex = 0;
      // 
      // txtPosition
      // 
      this.txtPosition.Dock = System.Windows.Forms.DockStyle.Left;
      this.txtPosition.Name = "txtPosition";
      this.txtPosition.Size = new System.Drawing.Size(40, 20);
      this.txtPosition.TabIndex = 0;
      this.txtPosition.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.txtPosition.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPosition_KeyDown);
      // 
      // lblAnzahl
      // 
      this.lblAnzahl.Dock = System.Windows.Forms.DockStyle.Left;
      this.lblAnzahl.Name = "lblAnzahl";
      this.lblAnzahl.Size = new System.Drawing.Size(40, 25);
      this.lblAnzahl.TabIndex = 1;
      this.lblAnzahl.Text = "/ 0";
      this.lblAnzahl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // toolstrip buttons
      // 
      this.tsbErsterBeleg.Name = "tsbErsterBeleg";
      this.tsbErsterBeleg.Text = "|<";
      this.tsbErsterBeleg.ToolTipText = "Erster Beleg";
      this.tsbErsterBeleg.Click += new System.EventHandler(this.tsbErsterBeleg_Click);
      this.tsbVorherigerBeleg.Name = "tsbVorherigerBeleg";
      this.tsbVorherigerBeleg.Text = "<";
      this.tsbVorherigerBeleg.ToolTipText = "Vorheriger Beleg";
      this.tsbVorherigerBeleg.Click += new System.EventHandler(this.tsbVorherigerBeleg_Click);
      this.tsbNaechsterBeleg.Name = "tsbNaechsterBeleg";
      this.tsbNaechsterBeleg.Text = ">";
      this.tsbNaechsterBeleg.ToolTipText = "Nächster Beleg";
      this.tsbNaechsterBeleg.Click += new System.EventHandler(this.tsbNaechsterBeleg_Click);
      this.tsbLetzterBeleg.Name = "tsbLetzterBeleg";
      this.tsbLetzterBeleg.Text = ">|";
      this.tsbLetzterBeleg.ToolTipText = "Letzter Beleg";
      this.tsbLetzterBeleg.Click += new System.EventHandler(this.tsbLetzterBeleg_Click);
      this.tsbErsteSeite.Name = "tsbErsteSeite";
      this.tsbErsteSeite.Text = "S. |<";
      this.tsbErsteSeite.ToolTipText = "Erste Seite";
      this.tsbErsteSeite.Click += new System.EventHandler(this.tsbErsteSeite_Click);
      this.tsbVorherigeSeite.Name = "tsbVorherigeSeite";
      this.tsbVorherigeSeite.Text = "S. <";
      this.tsbVorherigeSeite.ToolTipText = "Vorherige Seite";
      this.tsbVorherigeSeite.Click += new System.EventHandler(this.tsbVorherigeSeite_Click);
      this.tsbNaechsteSeite.Name = "tsbNaechsteSeite";
      this.tsbNaechsteSeite.Text = "S. >";
      this.tsbNaechsteSeite.ToolTipText = "Nächste Seite";
      this.tsbNaechsteSeite.Click += new System.EventHandler(this.tsbNaechsteSeite_Click);
      this.tsbLetzteSeite.Name = "tsbLetzteSeite";
      this.tsbLetzteSeite.Text = "S. >|";
      this.tsbLetzteSeite.ToolTipText = "Letzte Seite";
      this.tsbLetzteSeite.Click += new System.EventHandler(this.tsbLetzteSeite_Click);
      this.tsbZoom100.Name = "tsbZoom100";
      this.tsbZoom100.Text = "100%";
      this.tsbZoom100.Click += new System.EventHandler(this.tsbZoom100_Click);
      this.tsbZoomBreite.Name = "tsbZoomBreite";
      this.tsbZoomBreite.Text = "Breite";
      this.tsbZoomBreite.ToolTipText = "Auf Belegbreite";
      this.tsbZoomBreite.Click += new System.EventHandler(this.tsbZoomBreite_Click);
      this.tsbZoomHoehe.Name = "tsbZoomHoehe";
      this.tsbZoomHoehe.Text = "Höhe";
      this.tsbZoomHoehe.ToolTipText = "Auf Beleghöhe";
      this.tsbZoomHoehe.Click += new System.EventHandler(this.tsbZoomHoehe_Click);
      this.tsbMerken.Name = "tsbMerken";
      this.tsbMerken.Text = "Merken";
      this.tsbMerken.ToolTipText = "Beleg für die Buchung merken / Merken aufheben";
      this.tsbMerken.Click += new System.EventHandler(this.tsbMerken_Click);
      this.tsbAlleMerken.Name = "tsbAlleMerken";
      this.tsbAlleMerken.Text = "Alle merken";
      this.tsbAlleMerken.Click += new System.EventHandler(this.tsbAlleMerken_Click);
      this.tsbZurBuchung.Name = "tsbZurBuchung";
      this.tsbZurBuchung.Text = "Zur Buchung";
      this.tsbZurBuchung.ToolTipText = "Zurück zur Buchung (Esc)";
      this.tsbZurBuchung.Click += new System.EventHandler(this.tsbZurBuchung_Click);
      this.tsbDrucken.Name = "tsbDrucken";
      this.tsbDrucken.Text = "Drucken";
      this.tsbDrucken.Click += new System.EventHandler(this.tsbDrucken_Click);
      this.tsbPdfSpeichern.Name = "tsbPdfSpeichern";
      this.tsbPdfSpeichern.Text = "Als PDF";
      this.tsbPdfSpeichern.ToolTipText = "Als PDF speichern";
      this.tsbPdfSpeichern.Click += new System.EventHandler(this.tsbPdfSpeichern_Click);
      this.tsbEigenschaften.Name = "tsbEigenschaften";
      this.tsbEigenschaften.Text = "Eigenschaften";
      this.tsbEigenschaften.Click += new System.EventHandler(this.tsbEigenschaften_Click);
      this.tsbHilfe.Name = "tsbHilfe";
      this.tsbHilfe.Text = "Hilfe";
      this.tsbHilfe.Click += new System.EventHandler(this.tsbHilfe_Click);
      // 
      // tlpBelege
      // 
      this.tlpBelege.ColumnCount = 1;
      this.tlpBelege.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpBelege.Name = "tlpBelege";
      this.tlpBelege.RowCount = 1;
      this.tlpBelege.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpBelege.TabIndex = 1;
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsslStatus });
      this.statusStrip.Name = "statusStrip";
      this.statusStrip.TabIndex = 2;
      this.tsslStatus.Name = "tsslStatus";
      this.tsslStatus.Spring = true;
      this.tsslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // helpProvider
      // 
      this.helpProvider.ContainerControl = this;
      // 
      // BelegViewerForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(984, 661);
      this.Controls.Add(this.tlpBelege);
      this.Controls.Add(this.statusStrip);
      this.Controls.Add(this.pnlKopf);
      this.KeyPreview = true;
      this.Name = "BelegViewerForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Belegviewer";
      this.helpProvider.SetHelpFile(this, Daltetec.Pelriro.Utils.Help.HelpFile.FibuBelegviewer);
      this.helpProvider.SetRequestHelp(this, true);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BelegViewerForm_FormClosing);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BelegViewerForm_KeyDown);
      this.toolStrip.ResumeLayout(false);
      this.toolStrip.PerformLayout();
      this.pnlKopf.ResumeLayout(false);
      this.pnlKopf.PerformLayout();
      this.statusStrip.ResumeLayout(false);
      this.statusStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
