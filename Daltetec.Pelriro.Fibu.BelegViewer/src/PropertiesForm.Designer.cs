namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  partial class PropertiesForm
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button AbbruchButton;
    private System.Windows.Forms.Button OkButton;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    private System.Windows.Forms.CheckBox EigenschaftenStartanzeigen;
    private System.Windows.Forms.Button HelpButton;
    private System.Windows.Forms.GroupBox gpBuchenvonBelegvon;
    private System.Windows.Forms.RadioButton rbArchiv;
    private System.Windows.Forms.RadioButton rbStandard;
    private System.Windows.Forms.GroupBox ARCFrame;
    private System.Windows.Forms.GroupBox groupBox5;
    private System.Windows.Forms.ComboBox BuchJahr;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.ComboBox BuchMonat;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.CheckBox cbBuchMonat;
    private System.Windows.Forms.Label lDokumentart;
    private System.Windows.Forms.ComboBox cbDokumentart;
    private System.Windows.Forms.ComboBox cbStatusArchivbuch;
    private System.Windows.Forms.Label lblStatusArchivbuch;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.CheckBox cbArchivdatum;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.DateTimePicker ArcDatumbis;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.DateTimePicker ArcDatumvon;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.CheckBox cbArchivnummer;
    private System.Windows.Forms.TextBox betreffbis;
    private System.Windows.Forms.TextBox betreffvon;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.GroupBox StdFrame;
    private System.Windows.Forms.Button VerzeichnisSuchenStd;
    private System.Windows.Forms.ComboBox AnzeigenStd;
    private System.Windows.Forms.ComboBox VerarbeitenStd;
    private System.Windows.Forms.ComboBox AnzahlBelegeStd;
    private System.Windows.Forms.ComboBox DarstellungStd;
    private System.Windows.Forms.TextBox txtordnerStd;
    private System.Windows.Forms.Label lAnzeigeStd;
    private System.Windows.Forms.Label lVerarbeitungStd;
    private System.Windows.Forms.Label lDarstellungStd;
    private System.Windows.Forms.Label lanzahlBelegStd;
    private System.Windows.Forms.Label OrdnerStd;
    private System.Windows.Forms.Label lDarstellungARC;
    private System.Windows.Forms.ComboBox DarstellungARC;
    private Daltetec.Windows.Forms.CustomControls.HelpProvider helpProvider;
    private System.Windows.Forms.GroupBox gbBuchenausSBSI;
    private System.Windows.Forms.CheckBox cbBuchungUebernehmen;
    private System.IO.FileSystemWatcher fileSystemWatcher1;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
      this.AbbruchButton = new System.Windows.Forms.Button();
      this.OkButton = new System.Windows.Forms.Button();
      this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.EigenschaftenStartanzeigen = new System.Windows.Forms.CheckBox();
      this.HelpButton = new System.Windows.Forms.Button();
      this.gpBuchenvonBelegvon = new System.Windows.Forms.GroupBox();
      this.rbArchiv = new System.Windows.Forms.RadioButton();
      this.rbStandard = new System.Windows.Forms.RadioButton();
      this.ARCFrame = new System.Windows.Forms.GroupBox();
      this.DarstellungARC = new System.Windows.Forms.ComboBox();
      this.lDarstellungARC = new System.Windows.Forms.Label();
      this.groupBox5 = new System.Windows.Forms.GroupBox();
      this.BuchJahr = new System.Windows.Forms.ComboBox();
      this.label6 = new System.Windows.Forms.Label();
      this.BuchMonat = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.cbBuchMonat = new System.Windows.Forms.CheckBox();
      this.lDokumentart = new System.Windows.Forms.Label();
      this.cbDokumentart = new System.Windows.Forms.ComboBox();
      this.cbStatusArchivbuch = new System.Windows.Forms.ComboBox();
      this.lblStatusArchivbuch = new System.Windows.Forms.Label();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.cbArchivdatum = new System.Windows.Forms.CheckBox();
      this.label4 = new System.Windows.Forms.Label();
      this.ArcDatumbis = new System.Windows.Forms.DateTimePicker();
      this.label3 = new System.Windows.Forms.Label();
      this.ArcDatumvon = new System.Windows.Forms.DateTimePicker();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.cbArchivnummer = new System.Windows.Forms.CheckBox();
      this.betreffbis = new System.Windows.Forms.TextBox();
      this.betreffvon = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.StdFrame = new System.Windows.Forms.GroupBox();
      this.VerzeichnisSuchenStd = new System.Windows.Forms.Button();
      this.AnzeigenStd = new System.Windows.Forms.ComboBox();
      this.VerarbeitenStd = new System.Windows.Forms.ComboBox();
      this.AnzahlBelegeStd = new System.Windows.Forms.ComboBox();
      this.DarstellungStd = new System.Windows.Forms.ComboBox();
      this.txtordnerStd = new System.Windows.Forms.TextBox();
      this.lAnzeigeStd = new System.Windows.Forms.Label();
      this.lVerarbeitungStd = new System.Windows.Forms.Label();
      this.lDarstellungStd = new System.Windows.Forms.Label();
      this.lanzahlBelegStd = new System.Windows.Forms.Label();
      this.OrdnerStd = new System.Windows.Forms.Label();
      this.helpProvider = new Daltetec.Windows.Forms.CustomControls.HelpProvider(this.components);
      this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
      this.gbBuchenausSBSI = new System.Windows.Forms.GroupBox();
      this.cbBuchungUebernehmen = new System.Windows.Forms.CheckBox();
      this.gpBuchenvonBelegvon.SuspendLayout();
      this.ARCFrame.SuspendLayout();
      this.groupBox5.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.StdFrame.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
      this.gbBuchenausSBSI.SuspendLayout();
      this.SuspendLayout();
      // 
      // AbbruchButton
      // 
      this.AbbruchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.AbbruchButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.AbbruchButton.Location = new System.Drawing.Point(818, 412);
      this.AbbruchButton.Name = "AbbruchButton";
      this.AbbruchButton.Size = new System.Drawing.Size(75, 24);
      this.AbbruchButton.TabIndex = 5;
      this.AbbruchButton.Text = "Abbrechen";
      this.AbbruchButton.UseVisualStyleBackColor = true;
      this.AbbruchButton.Click += new System.EventHandler(this.AbbruchButton_Click);
      // 
      // OkButton
      // 
      this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.OkButton.Location = new System.Drawing.Point(737, 412);
      this.OkButton.Name = "OkButton";
      this.OkButton.Size = new System.Drawing.Size(75, 24);
      this.OkButton.TabIndex = 4;
      this.OkButton.Text = "OK";
      this.OkButton.UseVisualStyleBackColor = true;
      this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
      // 
      // EigenschaftenStartanzeigen
      // 
      this.EigenschaftenStartanzeigen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.EigenschaftenStartanzeigen.AutoSize = true;
      this.EigenschaftenStartanzeigen.Location = new System.Drawing.Point(12, 417);
      this.EigenschaftenStartanzeigen.Name = "EigenschaftenStartanzeigen";
      this.EigenschaftenStartanzeigen.Size = new System.Drawing.Size(190, 17);
      this.EigenschaftenStartanzeigen.TabIndex = 3;
      this.EigenschaftenStartanzeigen.Text = "Eigenschaften beim Start anzeigen";
      this.EigenschaftenStartanzeigen.UseVisualStyleBackColor = true;
      // 
      // HelpButton
      // 
      this.HelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.HelpButton.Location = new System.Drawing.Point(899, 412);
      this.HelpButton.Name = "HelpButton";
      this.HelpButton.Size = new System.Drawing.Size(24, 24);
      this.HelpButton.TabIndex = 6;
      this.HelpButton.UseVisualStyleBackColor = true;
      this.HelpButton.Click += new System.EventHandler(this.HelpButton_Click);
      // 
      // gpBuchenvonBelegvon
      // 
      this.gpBuchenvonBelegvon.Controls.Add(this.rbArchiv);
      this.gpBuchenvonBelegvon.Controls.Add(this.rbStandard);
      this.gpBuchenvonBelegvon.Location = new System.Drawing.Point(12, 210);
      this.gpBuchenvonBelegvon.Name = "gpBuchenvonBelegvon";
      this.gpBuchenvonBelegvon.Size = new System.Drawing.Size(225, 41);
      this.gpBuchenvonBelegvon.TabIndex = 2;
      this.gpBuchenvonBelegvon.TabStop = false;
      this.gpBuchenvonBelegvon.Text = "Buchen vom Beleg";
      this.gpBuchenvonBelegvon.Visible = false;
      // 
      // rbArchiv
      // 
      this.rbArchiv.AutoSize = true;
      this.rbArchiv.Location = new System.Drawing.Point(93, 16);
      this.rbArchiv.Name = "rbArchiv";
      this.rbArchiv.Size = new System.Drawing.Size(103, 17);
      this.rbArchiv.TabIndex = 1;
      this.rbArchiv.TabStop = true;
      this.rbArchiv.Text = " DALTETEC iDokument";
      this.rbArchiv.UseVisualStyleBackColor = true;
      this.rbArchiv.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      // 
      // rbStandard
      // 
      this.rbStandard.AutoSize = true;
      this.rbStandard.Location = new System.Drawing.Point(9, 16);
      this.rbStandard.Name = "rbStandard";
      this.rbStandard.Size = new System.Drawing.Size(68, 17);
      this.rbStandard.TabIndex = 0;
      this.rbStandard.TabStop = true;
      this.rbStandard.Text = "Standard";
      this.rbStandard.UseVisualStyleBackColor = true;
      this.rbStandard.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
      // 
      // ARCFrame
      // 
      this.ARCFrame.Controls.Add(this.DarstellungARC);
      this.ARCFrame.Controls.Add(this.lDarstellungARC);
      this.ARCFrame.Controls.Add(this.groupBox5);
      this.ARCFrame.Controls.Add(this.lDokumentart);
      this.ARCFrame.Controls.Add(this.cbDokumentart);
      this.ARCFrame.Controls.Add(this.cbStatusArchivbuch);
      this.ARCFrame.Controls.Add(this.lblStatusArchivbuch);
      this.ARCFrame.Controls.Add(this.groupBox3);
      this.ARCFrame.Controls.Add(this.groupBox2);
      this.ARCFrame.Location = new System.Drawing.Point(12, 12);
      this.ARCFrame.Name = "ARCFrame";
      this.ARCFrame.Size = new System.Drawing.Size(410, 192);
      this.ARCFrame.TabIndex = 0;
      this.ARCFrame.TabStop = false;
      this.ARCFrame.Text = "Filterkriterien ";
      // 
      // DarstellungARC
      // 
      this.DarstellungARC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DarstellungARC.FormattingEnabled = true;
      this.DarstellungARC.Items.AddRange(new object[] {
            "100%",
            "auf Beleghöhe",
            "auf Belegbreite"});
      this.DarstellungARC.Location = new System.Drawing.Point(106, 72);
      this.DarstellungARC.Name = "DarstellungARC";
      this.DarstellungARC.Size = new System.Drawing.Size(153, 21);
      this.DarstellungARC.TabIndex = 5;
      // 
      // lDarstellungARC
      // 
      this.lDarstellungARC.AutoSize = true;
      this.lDarstellungARC.Location = new System.Drawing.Point(10, 75);
      this.lDarstellungARC.Name = "lDarstellungARC";
      this.lDarstellungARC.Size = new System.Drawing.Size(34, 13);
      this.lDarstellungARC.TabIndex = 4;
      this.lDarstellungARC.Text = "Zoom";
      // 
      // groupBox5
      // 
      this.groupBox5.Controls.Add(this.BuchJahr);
      this.groupBox5.Controls.Add(this.label6);
      this.groupBox5.Controls.Add(this.BuchMonat);
      this.groupBox5.Controls.Add(this.label5);
      this.groupBox5.Controls.Add(this.cbBuchMonat);
      this.groupBox5.Location = new System.Drawing.Point(273, 106);
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.Size = new System.Drawing.Size(131, 80);
      this.groupBox5.TabIndex = 8;
      this.groupBox5.TabStop = false;
      // 
      // BuchJahr
      // 
      this.BuchJahr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.BuchJahr.FormattingEnabled = true;
      this.BuchJahr.Location = new System.Drawing.Point(46, 20);
      this.BuchJahr.Name = "BuchJahr";
      this.BuchJahr.Size = new System.Drawing.Size(79, 21);
      this.BuchJahr.TabIndex = 2;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(6, 52);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(37, 13);
      this.label6.TabIndex = 3;
      this.label6.Text = "Monat";
      // 
      // BuchMonat
      // 
      this.BuchMonat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.BuchMonat.FormattingEnabled = true;
      this.BuchMonat.Items.AddRange(new object[] {
            "Januar",
            "Februar",
            "März",
            "April",
            "Mai",
            "Juni",
            "Juli",
            "August",
            "September",
            "Oktober",
            "November",
            "Dezember"});
      this.BuchMonat.Location = new System.Drawing.Point(46, 47);
      this.BuchMonat.Name = "BuchMonat";
      this.BuchMonat.Size = new System.Drawing.Size(79, 21);
      this.BuchMonat.TabIndex = 4;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(6, 23);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(27, 13);
      this.label5.TabIndex = 1;
      this.label5.Text = "Jahr";
      // 
      // cbBuchMonat
      // 
      this.cbBuchMonat.AutoSize = true;
      this.cbBuchMonat.Location = new System.Drawing.Point(9, 0);
      this.cbBuchMonat.Name = "cbBuchMonat";
      this.cbBuchMonat.Size = new System.Drawing.Size(103, 17);
      this.cbBuchMonat.TabIndex = 0;
      this.cbBuchMonat.Text = "Buchungsmonat";
      this.cbBuchMonat.UseVisualStyleBackColor = true;
      this.cbBuchMonat.Click += new System.EventHandler(this.cbCheckbox);
      // 
      // lDokumentart
      // 
      this.lDokumentart.AutoSize = true;
      this.lDokumentart.Location = new System.Drawing.Point(10, 48);
      this.lDokumentart.Name = "lDokumentart";
      this.lDokumentart.Size = new System.Drawing.Size(82, 13);
      this.lDokumentart.TabIndex = 2;
      this.lDokumentart.Text = "Dokumentname";
      // 
      // cbDokumentart
      // 
      this.cbDokumentart.FormattingEnabled = true;
      this.cbDokumentart.Location = new System.Drawing.Point(106, 45);
      this.cbDokumentart.Name = "cbDokumentart";
      this.cbDokumentart.Size = new System.Drawing.Size(154, 21);
      this.cbDokumentart.TabIndex = 3;
      // 
      // cbStatusArchivbuch
      // 
      this.cbStatusArchivbuch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbStatusArchivbuch.FormattingEnabled = true;
      this.cbStatusArchivbuch.Items.AddRange(new object[] {
            "offen",
            "verschlagwortet",
            "gebucht"});
      this.cbStatusArchivbuch.Location = new System.Drawing.Point(106, 18);
      this.cbStatusArchivbuch.Name = "cbStatusArchivbuch";
      this.cbStatusArchivbuch.Size = new System.Drawing.Size(154, 21);
      this.cbStatusArchivbuch.TabIndex = 1;
      // 
      // lblStatusArchivbuch
      // 
      this.lblStatusArchivbuch.AutoSize = true;
      this.lblStatusArchivbuch.Location = new System.Drawing.Point(10, 21);
      this.lblStatusArchivbuch.Name = "lblStatusArchivbuch";
      this.lblStatusArchivbuch.Size = new System.Drawing.Size(94, 13);
      this.lblStatusArchivbuch.TabIndex = 0;
      this.lblStatusArchivbuch.Text = "Status Archivbuch";
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.cbArchivdatum);
      this.groupBox3.Controls.Add(this.label4);
      this.groupBox3.Controls.Add(this.ArcDatumbis);
      this.groupBox3.Controls.Add(this.label3);
      this.groupBox3.Controls.Add(this.ArcDatumvon);
      this.groupBox3.Location = new System.Drawing.Point(137, 106);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(130, 80);
      this.groupBox3.TabIndex = 7;
      this.groupBox3.TabStop = false;
      // 
      // cbArchivdatum
      // 
      this.cbArchivdatum.AutoSize = true;
      this.cbArchivdatum.Location = new System.Drawing.Point(9, 0);
      this.cbArchivdatum.Name = "cbArchivdatum";
      this.cbArchivdatum.Size = new System.Drawing.Size(85, 17);
      this.cbArchivdatum.TabIndex = 0;
      this.cbArchivdatum.Text = "Archivdatum";
      this.cbArchivdatum.UseVisualStyleBackColor = true;
      this.cbArchivdatum.Click += new System.EventHandler(this.cbCheckbox);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(6, 52);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(20, 13);
      this.label4.TabIndex = 3;
      this.label4.Text = "bis";
      // 
      // ArcDatumbis
      // 
      this.ArcDatumbis.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.ArcDatumbis.Location = new System.Drawing.Point(38, 45);
      this.ArcDatumbis.Name = "ArcDatumbis";
      this.ArcDatumbis.Size = new System.Drawing.Size(86, 20);
      this.ArcDatumbis.TabIndex = 4;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(6, 22);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(25, 13);
      this.label3.TabIndex = 1;
      this.label3.Text = "von";
      // 
      // ArcDatumvon
      // 
      this.ArcDatumvon.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.ArcDatumvon.Location = new System.Drawing.Point(38, 19);
      this.ArcDatumvon.Name = "ArcDatumvon";
      this.ArcDatumvon.Size = new System.Drawing.Size(86, 20);
      this.ArcDatumvon.TabIndex = 2;
      this.ArcDatumvon.Value = new System.DateTime(2009, 1, 1, 11, 44, 0, 0);
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.cbArchivnummer);
      this.groupBox2.Controls.Add(this.betreffbis);
      this.groupBox2.Controls.Add(this.betreffvon);
      this.groupBox2.Controls.Add(this.label2);
      this.groupBox2.Controls.Add(this.label1);
      this.groupBox2.Location = new System.Drawing.Point(6, 106);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(125, 80);
      this.groupBox2.TabIndex = 6;
      this.groupBox2.TabStop = false;
      this.groupBox2.UseCompatibleTextRendering = true;
      // 
      // cbArchivnummer
      // 
      this.cbArchivnummer.AutoSize = true;
      this.cbArchivnummer.Location = new System.Drawing.Point(9, -1);
      this.cbArchivnummer.Name = "cbArchivnummer";
      this.cbArchivnummer.Size = new System.Drawing.Size(90, 17);
      this.cbArchivnummer.TabIndex = 0;
      this.cbArchivnummer.Text = "Belegnummer";
      this.cbArchivnummer.UseVisualStyleBackColor = true;
      this.cbArchivnummer.Click += new System.EventHandler(this.cbCheckbox);
      // 
      // betreffbis
      // 
      this.betreffbis.Location = new System.Drawing.Point(45, 45);
      this.betreffbis.Name = "betreffbis";
      this.betreffbis.Size = new System.Drawing.Size(74, 20);
      this.betreffbis.TabIndex = 4;
      // 
      // betreffvon
      // 
      this.betreffvon.Location = new System.Drawing.Point(45, 19);
      this.betreffvon.Name = "betreffvon";
      this.betreffvon.Size = new System.Drawing.Size(74, 20);
      this.betreffvon.TabIndex = 2;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(6, 48);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(20, 13);
      this.label2.TabIndex = 3;
      this.label2.Text = "bis";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(6, 22);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(25, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "von";
      // 
      // StdFrame
      // 
      this.StdFrame.Controls.Add(this.VerzeichnisSuchenStd);
      this.StdFrame.Controls.Add(this.AnzeigenStd);
      this.StdFrame.Controls.Add(this.VerarbeitenStd);
      this.StdFrame.Controls.Add(this.AnzahlBelegeStd);
      this.StdFrame.Controls.Add(this.DarstellungStd);
      this.StdFrame.Controls.Add(this.txtordnerStd);
      this.StdFrame.Controls.Add(this.lAnzeigeStd);
      this.StdFrame.Controls.Add(this.lVerarbeitungStd);
      this.StdFrame.Controls.Add(this.lDarstellungStd);
      this.StdFrame.Controls.Add(this.lanzahlBelegStd);
      this.StdFrame.Controls.Add(this.OrdnerStd);
      this.StdFrame.Location = new System.Drawing.Point(455, 12);
      this.StdFrame.Name = "StdFrame";
      this.StdFrame.Size = new System.Drawing.Size(416, 160);
      this.StdFrame.TabIndex = 1;
      this.StdFrame.TabStop = false;
      // 
      // VerzeichnisSuchenStd
      // 
      this.VerzeichnisSuchenStd.Location = new System.Drawing.Point(379, 19);
      this.VerzeichnisSuchenStd.Name = "VerzeichnisSuchenStd";
      this.VerzeichnisSuchenStd.Size = new System.Drawing.Size(24, 24);
      this.VerzeichnisSuchenStd.TabIndex = 2;
      this.VerzeichnisSuchenStd.UseVisualStyleBackColor = true;
      this.VerzeichnisSuchenStd.Click += new System.EventHandler(this.VerzeichnisSuchen_Click);
      // 
      // AnzeigenStd
      // 
      this.AnzeigenStd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.AnzeigenStd.FormattingEnabled = true;
      this.AnzeigenStd.Items.AddRange(new object[] {
            "nur neue",
            "alle",
            "zugeordnete"});
      this.AnzeigenStd.Location = new System.Drawing.Point(110, 130);
      this.AnzeigenStd.Name = "AnzeigenStd";
      this.AnzeigenStd.Size = new System.Drawing.Size(121, 21);
      this.AnzeigenStd.TabIndex = 10;
      // 
      // VerarbeitenStd
      // 
      this.VerarbeitenStd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.VerarbeitenStd.FormattingEnabled = true;
      this.VerarbeitenStd.Items.AddRange(new object[] {
            "Kopieren",
            "Verknüpfen",
            "Verschieben"});
      this.VerarbeitenStd.Location = new System.Drawing.Point(110, 103);
      this.VerarbeitenStd.Name = "VerarbeitenStd";
      this.VerarbeitenStd.Size = new System.Drawing.Size(121, 21);
      this.VerarbeitenStd.TabIndex = 8;
      // 
      // AnzahlBelegeStd
      // 
      this.AnzahlBelegeStd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.AnzahlBelegeStd.FormattingEnabled = true;
      this.AnzahlBelegeStd.Items.AddRange(new object[] {
            "1",
            "2",
            "3 ",
            "4 "});
      this.AnzahlBelegeStd.Location = new System.Drawing.Point(110, 49);
      this.AnzahlBelegeStd.Name = "AnzahlBelegeStd";
      this.AnzahlBelegeStd.Size = new System.Drawing.Size(40, 21);
      this.AnzahlBelegeStd.TabIndex = 4;
      // 
      // DarstellungStd
      // 
      this.DarstellungStd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DarstellungStd.FormattingEnabled = true;
      this.DarstellungStd.Items.AddRange(new object[] {
            "100%",
            "auf Beleghöhe",
            "auf Belegbreite"});
      this.DarstellungStd.Location = new System.Drawing.Point(110, 76);
      this.DarstellungStd.Name = "DarstellungStd";
      this.DarstellungStd.Size = new System.Drawing.Size(121, 21);
      this.DarstellungStd.TabIndex = 6;
      // 
      // txtordnerStd
      // 
      this.txtordnerStd.Location = new System.Drawing.Point(110, 22);
      this.txtordnerStd.Name = "txtordnerStd";
      this.txtordnerStd.Size = new System.Drawing.Size(263, 20);
      this.txtordnerStd.TabIndex = 1;
      // 
      // lAnzeigeStd
      // 
      this.lAnzeigeStd.AutoSize = true;
      this.lAnzeigeStd.Location = new System.Drawing.Point(6, 133);
      this.lAnzeigeStd.Name = "lAnzeigeStd";
      this.lAnzeigeStd.Size = new System.Drawing.Size(81, 13);
      this.lAnzeigeStd.TabIndex = 9;
      this.lAnzeigeStd.Text = "Anzeige Belege";
      // 
      // lVerarbeitungStd
      // 
      this.lVerarbeitungStd.AutoSize = true;
      this.lVerarbeitungStd.Location = new System.Drawing.Point(6, 106);
      this.lVerarbeitungStd.Name = "lVerarbeitungStd";
      this.lVerarbeitungStd.Size = new System.Drawing.Size(67, 13);
      this.lVerarbeitungStd.TabIndex = 7;
      this.lVerarbeitungStd.Text = "Verarbeitung";
      // 
      // lDarstellungStd
      // 
      this.lDarstellungStd.AutoSize = true;
      this.lDarstellungStd.Location = new System.Drawing.Point(6, 79);
      this.lDarstellungStd.Name = "lDarstellungStd";
      this.lDarstellungStd.Size = new System.Drawing.Size(34, 13);
      this.lDarstellungStd.TabIndex = 5;
      this.lDarstellungStd.Text = "Zoom";
      // 
      // lanzahlBelegStd
      // 
      this.lanzahlBelegStd.AutoSize = true;
      this.lanzahlBelegStd.Location = new System.Drawing.Point(6, 52);
      this.lanzahlBelegStd.Name = "lanzahlBelegStd";
      this.lanzahlBelegStd.Size = new System.Drawing.Size(75, 13);
      this.lanzahlBelegStd.TabIndex = 3;
      this.lanzahlBelegStd.Text = "Anzahl Belege";
      // 
      // OrdnerStd
      // 
      this.OrdnerStd.AutoSize = true;
      this.OrdnerStd.Location = new System.Drawing.Point(6, 25);
      this.OrdnerStd.Name = "OrdnerStd";
      this.OrdnerStd.Size = new System.Drawing.Size(87, 13);
      this.OrdnerStd.TabIndex = 0;
      this.OrdnerStd.Text = "Belegverzeichnis";
      // 
      // helpProvider
      // 
      this.helpProvider.ContainerControl = this;
      // 
      // fileSystemWatcher1
      // 
      this.fileSystemWatcher1.EnableRaisingEvents = true;
      this.fileSystemWatcher1.SynchronizingObject = this;
      // 
      // gbBuchenausSBSI
      // 
      this.gbBuchenausSBSI.Controls.Add(this.cbBuchungUebernehmen);
      this.gbBuchenausSBSI.Location = new System.Drawing.Point(12, 257);
      this.gbBuchenausSBSI.Name = "gbBuchenausSBSI";
      this.gbBuchenausSBSI.Size = new System.Drawing.Size(416, 41);
      this.gbBuchenausSBSI.TabIndex = 7;
      this.gbBuchenausSBSI.TabStop = false;
      // 
      // cbBuchungUebernehmen
      // 
      this.cbBuchungUebernehmen.AutoSize = true;
      this.cbBuchungUebernehmen.Location = new System.Drawing.Point(18, 16);
      this.cbBuchungUebernehmen.Name = "cbBuchungUebernehmen";
      this.cbBuchungUebernehmen.Size = new System.Drawing.Size(297, 17);
      this.cbBuchungUebernehmen.TabIndex = 0;
      this.cbBuchungUebernehmen.Text = "Buchungsinformationen aus DALTETEC iDokument übernehmen";
      this.cbBuchungUebernehmen.UseVisualStyleBackColor = true;
      this.cbBuchungUebernehmen.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
      // 
      // PropertiesForm
      // 
      this.AcceptButton = this.OkButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.AbbruchButton;
      this.ClientSize = new System.Drawing.Size(935, 448);
      this.Controls.Add(this.gbBuchenausSBSI);
      this.Controls.Add(this.StdFrame);
      this.Controls.Add(this.ARCFrame);
      this.Controls.Add(this.HelpButton);
      this.Controls.Add(this.AbbruchButton);
      this.Controls.Add(this.OkButton);
      this.Controls.Add(this.gpBuchenvonBelegvon);
      this.Controls.Add(this.EigenschaftenStartanzeigen);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.helpProvider.SetHelpContextId(this, 0);
      this.helpProvider.SetHelpFile(this, Daltetec.Pelriro.Utils.Help.HelpFile.Fibu);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.Location = new System.Drawing.Point(4, 4);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PropertiesForm";
      this.helpProvider.SetRequestHelp(this, true);
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmBelegviewerProperty_FormClosing);
      this.gpBuchenvonBelegvon.ResumeLayout(false);
      this.gpBuchenvonBelegvon.PerformLayout();
      this.ARCFrame.ResumeLayout(false);
      this.ARCFrame.PerformLayout();
      this.groupBox5.ResumeLayout(false);
      this.groupBox5.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.StdFrame.ResumeLayout(false);
      this.StdFrame.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
      this.gbBuchenausSBSI.ResumeLayout(false);
      this.gbBuchenausSBSI.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
