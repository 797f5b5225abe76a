/*
 * Runs the settings dialog for the document viewer. The constructor stores the passed
 * ViewerProperties in _Properties, and InitializeView copies it into the controls. OkButton_Click
 * checks the folder or the archive filters, copies the controls back through SetProperties and
 * saves them. rb_CheckedChanged also writes _Properties.Archiv, and it does so as soon as the
 * radio selection changes, so the OK checks and HelpContextId see the current choice. The layout
 * is rebuilt in code depending on the view mode and on whether an archive is attached and
 * licensed. In folder mode OK locks the chosen folder for the user and client, and closing with
 * Cancel releases the lock on _Properties.Ordner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Daltetec.Pelriro.Sys.Common.Resources;
using Daltetec.Pelriro.Utils.Help;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    internal partial class PropertiesForm : Form, IRequestHelp
  {
    /// <summary>
    /// Switches passed by the caller: CanSwitchMode enables the standard/archive radio group in
    /// archive layout, and CanSelectViewerCount enables the document count box in folder layout.
    /// </summary>
    internal class Options
    {
      public bool CanSwitchMode { get; set; }
      public bool CanSelectViewerCount { get; set; }
    }
    #region Fields

    /// <summary>
    /// View mode chosen by the caller. It picks the window title, the layout branch, the help topic
    /// and the key under which the settings are saved.
    /// </summary>
    private ViewMode _IDAnzeige;

    private int _IDMandant;
    private int _IDUser;
    /// <summary>
    /// True only when the mode is not CheckValues, the client has a document management system and
    /// Helper reports the archive as attached. It decides which SetProperties branch runs and
    /// whether OK takes a folder lock.
    /// </summary>
    private bool _MitARC;
    /// <summary>
    /// Settings being edited. The controls are filled from it and written back into it before
    /// saving.
    /// </summary>
    private ViewerProperties _Properties;
    /// <summary>
    /// Booking date passed in. Its year seeds the three entries of the booking year list.
    /// </summary>
    private System.DateTime _Buchungsdatum;
    #endregion

    #region Constructor

    /// <summary>
    /// Convenience constructor that allows both mode switching and count selection.
    /// </summary>
    internal PropertiesForm(ViewerProperties properties, int idUser, int idMandant, ViewMode viewMode, System.DateTime buchungsdatum)
      : this(properties, idUser, idMandant, viewMode, new Options { CanSwitchMode = true, CanSelectViewerCount = true }, buchungsdatum)
    { }
  /// <summary>
  /// One viewer instance shared by the folder checks and by the archive test read in
  /// ARCBelegeVorhanden. Its Documents list is read after ReadArchivDocuments.
  /// </summary>
  private BelegViewer myBV = new BelegViewer();

    internal PropertiesForm(ViewerProperties properties, int idUser, int idMandant, ViewMode viewMode, Options options, System.DateTime buchungsdatum)
    {
      InitializeComponent();


      // Fields must be set before InitializeView, which reads all of them.
      _Properties = properties;
      _IDUser = idUser;
      _IDAnzeige = viewMode;
      _IDMandant = idMandant;
      _Buchungsdatum = buchungsdatum;

      this.Icon = ResourceManager.GetIcon(ImageConst.menu_fibu_belegvorschau, IconSize._16x16);
      VerzeichnisSuchenStd.Image = ResourceManager.GetIcon(ImageConst.folder_open, IconSize._16x16).ToBitmap();
      // The title suffix depends only on whether the mode is CheckValues.
      if (_IDAnzeige == ViewMode.ViewOnly)
        this.Text = this.Text + @" Belege anzeigen";
      else
        this.Text = this.Text + @" Buchen vom Beleg";
      InitializeView(options);
    }

    #endregion

    #region Events

    private void AbbruchButton_Click(object sender, EventArgs e)
    {
      // Setting Cancel makes FormClosing release the folder lock.
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }
    private void FrmBelegviewerProperty_FormClosing(object sender, FormClosingEventArgs e)
    {
      // A modal WinForms dialog closed by the close box or Escape also ends with DialogResult
      // Cancel, so each of these paths releases the lock held for the stored folder.
      if (this.DialogResult == DialogResult.Cancel)
      {
        DatabaseQuery.EntsperreOrdner(this._Properties.Ordner, this._IDUser);
      }
    }

    #endregion

    #region Methods
    private void FuellecbDokumentart()
    {
      List<String> clsDokItem = new List<string>();
      // Archive document types from the database. Items are appended without clearing, so this is
      // meant to run once per dialog.
      clsDokItem = DatabaseQuery.GetArcDokumente();
      for (int i = 0; i < clsDokItem.Count; i++)
      {
        cbDokumentart.Items.Add(clsDokItem[i].ToString());
      }
    }

    /// <summary>
    /// Offers the booking year and the two years before it as strings. For booking year Y the list
    /// is Y, Y-1, Y-2, so a saved BuchJahr outside this range cannot be selected in the drop-down
    /// list.
    /// </summary>
    private void FuelleBuchJahr()
    {
      BuchJahr.Items.Clear();
      BuchJahr.Items.Add(_Buchungsdatum.Year.ToString());
      BuchJahr.Items.Add(_Buchungsdatum.Year - 1 + "");
      BuchJahr.Items.Add(_Buchungsdatum.Year - 2 + "");
    }

    /// <summary>
    /// Enables each from/to pair only while its checkbox is ticked. It runs at load and on every
    /// click of the three filter checkboxes.
    /// </summary>
    private void SetFeldStatus()
    {
      if (cbArchivnummer.Checked)
      {
        betreffvon.Enabled = true;
        betreffbis.Enabled = true;
      }
      else
      {
        betreffvon.Enabled = false;
        betreffbis.Enabled = false;
      }
      if (cbArchivdatum.Checked)
      {
        ArcDatumvon.Enabled = true;
        ArcDatumbis.Enabled = true;
      }
      else
      {
        ArcDatumvon.Enabled = false;
        ArcDatumbis.Enabled = false;
      }
      if (cbBuchMonat.Checked)
      {
        BuchMonat.Enabled = true;
        BuchJahr.Enabled = true;
      }
      else
      {
        BuchMonat.Enabled = false;
        BuchJahr.Enabled = false;
      }
    }

    /// <summary>
    /// A saved month may be a number or a name. Numbers 1 to 12 map to German month names matching
    /// the BuchMonat items, so "3" gives "März". Any other number falls back to "Januar", and text
    /// such as "März" is returned unchanged.
    /// </summary>
    private string getMonat(string name)
    {
      int i;
      if (!Int32.TryParse(name, out i))
        return name;

      string Monat = "Januar";
      switch (i)
      {
        case 1:
          Monat = "Januar";
          break;
        case 2:
          Monat = "Februar";
          break;
        case 3:
          Monat = "März";
          break;
        case 4:
          Monat = "April";
          break;
        case 5:
          Monat = "Mai";
          break;
        case 6:
          Monat = "Juni";
          break;
        case 7:
          Monat = "Juli";
          break;
        case 8:
          Monat = "August";
          break;
        case 9:
          Monat = "September";
          break;
        case 10:
          Monat = "Oktober";
          break;
        case 11:
          Monat = "November";
          break;
        case 12:
          Monat = "Dezember";
          break;
      }
      return Monat;
    }

    /// <summary>
    /// Fills and sets the archive filter controls. This runs only in the archive layout.
    /// </summary>
    private void ArcWerteZusatz()
    {
      this.FuellecbDokumentart();
      this.FuelleBuchJahr();
      this.SetFeldStatus();
      this.BuchMonat.Text = this.getMonat(this._Properties.BuchMonat);
      this.BuchJahr.Text = this._Properties.BuchJahr;
      if (_Properties.Archiv)
      {
        this.StdFrame.Visible = false;
        this.ARCFrame.Visible = true;
        // Setting Checked raises rb_CheckedChanged, which also writes _Properties.Archiv and
        // toggles gbBuchenausSBSI.Enabled.
        this.rbArchiv.Checked = true;
      }
      else
      {
        this.StdFrame.Visible = true;
        this.ARCFrame.Visible = false;
        this.rbStandard.Checked = true;
      }
      this.ArcDatumvon.Value = this._Properties.ArchiviertVon;
      // The upper archive date is always reset to now rather than restored from the saved
      // ArchiviertBis.
      this.ArcDatumbis.Value = DateTime.Now;
    }

    private void InitializeView(Options options)
    {
      this.gpBuchenvonBelegvon.Visible = false;
      _MitARC = false;
      // The archive is only considered outside CheckValues mode and for clients that have a
      // document management system.
      if (_IDAnzeige != ViewMode.ViewOnly && DatabaseQuery.MandatorHasDMS(_IDMandant))
      {
        _MitARC = Helper.CheckArchivAngeschlossen();
      }
      this.HelpButton.Image = ResourceManager.GetIcon(ImageConst.info_16x16, IconSize._16x16).ToBitmap();
      //Set Zusatzinformationen mit Standardwerten
      txtordnerStd.Text = _Properties.Ordner;
      // The stored count is 1-based and the list index is 0-based. For example, AnzahlBelege 3
      // selects index 2, the "3 " item, and SetProperties adds 1 back. With four items, the stored
      // count must lie between 0 and 4.
      AnzahlBelegeStd.SelectedIndex = _Properties.AnzahlBelege - 1;
      // These casts rely on the enum values matching the order of the list items, for example zoom
      // 0 for "100%", 1 for "auf Beleghöhe" and 2 for "auf Belegbreite".
      DarstellungStd.SelectedIndex = (int)_Properties.Zoom;
      DarstellungARC.SelectedIndex = (int)_Properties.ZoomArc;
      VerarbeitenStd.SelectedIndex = (int)_Properties.BelegVerarbeiten;
      AnzeigenStd.SelectedIndex = (int)_Properties.AnzeigenDatei;
      EigenschaftenStartanzeigen.Checked = _Properties.PropStartAnzeigen;
      cbStatusArchivbuch.SelectedIndex = (int)_Properties.StatusArchivBuch;
      betreffbis.Text = _Properties.BetreffBis;
      betreffvon.Text = _Properties.BetreffVon;
      if (!string.IsNullOrEmpty(_Properties.ARCDokumentart))
        cbDokumentart.Text = _Properties.ARCDokumentart;
      else
        cbDokumentart.Text = "Eingangsrechnung-Kosten";
      cbArchivdatum.Checked = _Properties.MitArchivDatum;
      cbArchivnummer.Checked = _Properties.MitBetreff;
      cbBuchMonat.Checked = _Properties.MitBuchDatum;
      cbBuchungUebernehmen.Checked = _Properties.MitUebernahme;
      // Border and title bar extents, so the sizes set below can be worked out from client-area
      // sizes.
      int hAdd = this.Height - this.ClientSize.Height;
      int wAdd = this.Width - this.ClientSize.Width;
      // The operator & is not short-circuit, so the licence query runs even when _MitARC is false.
      if (_MitARC & _IDAnzeige == ViewMode.DocumentsFromFolder & DatabaseQuery.LizenzSBSiDokument())
      {
        // Alturas is the running top edge for stacking the group boxes. With the designer heights
        // it goes 8, then 8 + 192 + 6 = 206, then 206 + 41 + 6 = 253, then 253 + 41 + 6 = 300. The
        // window height becomes 300 + 6 + 24 + 6 + hAdd.
        int Alturas = 8;
        this.gpBuchenvonBelegvon.Visible = true;
        // Both frames share one position, and only one of them is visible at a time.
        this.StdFrame.Location = new System.Drawing.Point(8, Alturas);
        this.ARCFrame.Location = new System.Drawing.Point(8, Alturas);
        Alturas += this.ARCFrame.Height + 6;
        this.StdFrame.Text = "Standard Einstellungen";
        this.gbBuchenausSBSI.Location = new System.Drawing.Point(8, Alturas);
        this.gbBuchenausSBSI.Width = this.ARCFrame.Width;
        Alturas += this.gbBuchenausSBSI.Height + 6;
        this.gpBuchenvonBelegvon.Location = new System.Drawing.Point(8, Alturas);
        Alturas += this.gpBuchenvonBelegvon.Height + 6;
        this.ArcWerteZusatz();
        // The frame visibility is set again after ArcWerteZusatz so that it follows
        // _Properties.Archiv.
        this.gpBuchenvonBelegvon.Enabled = options.CanSwitchMode;
        this.ARCFrame.Visible = _Properties.Archiv;
        this.StdFrame.Visible = !_Properties.Archiv;
        this.Height = Alturas + 6 + this.OkButton.Height + 6 + hAdd;
        this.Width = this.ARCFrame.Width + 16 + wAdd;
      }
      else
      {
        this.ARCFrame.Visible = false;
        this.StdFrame.Visible = true;
        this.StdFrame.Location = new System.Drawing.Point(7, 2);
        this.gbBuchenausSBSI.Visible = false;

        this.AnzahlBelegeStd.Enabled = options.CanSelectViewerCount;
        if (_IDAnzeige == ViewMode.ViewOnly)
        {
          // Compact fixed-size layout for CheckValues: only the count and zoom remain, moved to
          // the top of the frame.
          this.Height = 145;
          this.Width = 269;

          this.txtordnerStd.Visible = false;
          this.VerzeichnisSuchenStd.Visible = false;
          this.EigenschaftenStartanzeigen.Visible = false;
          this.VerarbeitenStd.Visible = false;
          this.AnzeigenStd.Visible = false;
          this.OrdnerStd.Visible = false;
          this.lVerarbeitungStd.Visible = false;

          this.lAnzeigeStd.Visible = false;
          lanzahlBelegStd.Location = new Point(12, 14);
          AnzahlBelegeStd.Location = new Point(105, 11);
          lDarstellungStd.Location = new Point(12, 40);
          DarstellungStd.Location = new Point(105, 37);
          StdFrame.Height = 68;
          StdFrame.Width = 249;
          ARCFrame.Visible = false;
          StdFrame.Visible = true;
          OkButton.TabIndex = 3;
          AbbruchButton.TabIndex = 4;
          HelpButton.TabIndex = 5;
        }
        else
        {
          // Fixed-size folder layout with all standard controls placed in rows about 27 pixels
          // apart.
          this.Height = 248;
          this.Width = 445;
          StdFrame.Height = 164;
          StdFrame.Width = 425;

          this.txtordnerStd.Enabled = true;
          this.VerzeichnisSuchenStd.Enabled = true;
          this.EigenschaftenStartanzeigen.Enabled = true;
          VerzeichnisSuchenStd.Enabled = true;
          VerarbeitenStd.Enabled = true;

          this.OrdnerStd.Location = new System.Drawing.Point(11, 22);
          this.txtordnerStd.Location = new System.Drawing.Point(104, 19);
          this.VerzeichnisSuchenStd.Location = new System.Drawing.Point(379, 16);
          this.lanzahlBelegStd.Location = new System.Drawing.Point(11, 49);
          this.AnzahlBelegeStd.Location = new System.Drawing.Point(104, 45);
          this.lDarstellungStd.Location = new System.Drawing.Point(11, 75);
          this.DarstellungStd.Location = new System.Drawing.Point(104, 72);
          this.lVerarbeitungStd.Location = new System.Drawing.Point(11, 102);
          this.VerarbeitenStd.Location = new System.Drawing.Point(104, 99);
          this.lAnzeigeStd.Location = new System.Drawing.Point(11, 129);
          this.AnzeigenStd.Location = new System.Drawing.Point(104, 126);

          // With no folder entered, the warning leaves InitializeView early, so the folder check
          // below is skipped. The dialog still opens with the layout already set.
          if (string.IsNullOrEmpty(txtordnerStd.Text))
          {
            Helper.MsgBox("Das Belegverzeichnis wurde nicht eingetragen." + Environment.NewLine + "Bitte tragen Sie dieses ein, oder wählen Sie ein Verzeichnis" +
              Environment.NewLine + "über den Datei-Explorer aus.", MessageBoxIcon.Warning, this._IDAnzeige);
            return;
          }
          // The result is discarded here. OK checks the folder again.
          myBV.CheckFolder(txtordnerStd.Text, this._IDAnzeige, this._IDUser, false);
        }
      }
    }

    private void HelpButton_Click(object sender, EventArgs e)
    {
      this.helpProvider.ShowHelp(this);
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
      // Starts as FolderOk so that CheckValues mode and archive mode skip the folder checks.
      BelegViewer.CheckPfadResults controlResult = BelegViewer.CheckPfadResults.FolderOk;
      if (_IDAnzeige != ViewMode.ViewOnly & !rbArchiv.Checked)
      {
        controlResult = myBV.CheckFolder(txtordnerStd.Text, _IDAnzeige, _IDUser, false);

        // A missing or empty folder keeps the dialog open with focus on the path box.
        if (controlResult == BelegViewer.CheckPfadResults.FolderNotExists || controlResult == BelegViewer.CheckPfadResults.FolderIsEmpty)
        {
          txtordnerStd.Focus();
          return;
        }

        if (controlResult == BelegViewer.CheckPfadResults.FolderNameInvalid)
        {
          Helper.MsgBox("Der ausgewählte Pfad " + this.txtordnerStd.Text + " enthält ein ungültiges Zeichen. " + Environment.NewLine +
          "Bitte wählen Sie ein anderes Verzeichnis aus oder ändern Sie den Namen des Verzeichnisses.", MessageBoxIcon.Warning, _IDAnzeige);
          txtordnerStd.Focus();
          return;
        }
      }
      // _Properties.Archiv already reflects the radio selection through rb_CheckedChanged.
      if (_MitARC && _Properties.Archiv)
      {
        if (!Helper.CanLoginArchiv(_IDMandant))
        {
          Helper.MsgBox("Die Anmeldung an DALTETEC iDokument ist nicht möglich.", MessageBoxIcon.Warning, _IDAnzeige);
          return;
        }
        else
        {
          // A test read with the current filters must return at least one document before the
          // settings are accepted.
          if (!ARCBelegeVorhanden())
          {
            Helper.MsgBox("Die Filtereinstellungen erbrachten kein anzeigbares Ergebnis.", MessageBoxIcon.Warning, _IDAnzeige);
            return;
          }
        }
      }
      if (!_MitARC && controlResult == BelegViewer.CheckPfadResults.FolderIsEmpty)
      {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
        return;
      }

      // After this, _Properties.Ordner holds the text box path.
      string bisherigerOrdner = _Properties.Ordner;
      SetProperties(_Properties);
      if (!_MitARC)
      {
        if (BelegViewer.CheckPfadResults.FolderOk == controlResult)
        {
          if (!DatabaseQuery.SperreOrdner(_IDUser, _IDMandant, txtordnerStd.Text))
          {
            // When the lock fails, the stale lock is cleared. A non-empty result is the name of
            // the other user holding the folder, and the dialog then stays open. An empty result
            // falls through and saves anyway.
            string Vorhanden = DatabaseQuery.BereinigeSperrung(_IDUser, _IDMandant, this.txtordnerStd.Text);
            if (!string.IsNullOrEmpty(Vorhanden))
            {
              Helper.MsgBox("Das Belegverzeichnis: " + txtordnerStd.Text + Environment.NewLine +
                "wird bereits vom Mitarbeiter: " + Vorhanden + " verwendet " + Environment.NewLine +
                "und ist daher gesperrt.", MessageBoxIcon.Warning, _IDAnzeige);
              return;
            }
          }
          // The folder used before is released once the new one is locked.
          if (bisherigerOrdner != _Properties.Ordner)
            DatabaseQuery.EntsperreOrdner(bisherigerOrdner, _IDUser);
        }
      }

      // SetProperties does not copy this flag, so it is set separately before saving.
      _Properties.PropStartAnzeigen = EigenschaftenStartanzeigen.Checked;
      // The settings are stored per user, view mode and client.
      new ViewerPropertiesRepository().WriteProperties(this._IDUser, this._IDAnzeige, this._IDMandant, this._Properties);
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void VerzeichnisSuchen_Click(object sender, EventArgs e)
    {
      // The browser starts at the saved folder, not at the text box, and falls back to the data
      // path. Cancelling the browser leaves the text unchanged.
      FolderBrowserDialog Folder = new FolderBrowserDialog();
      if (!string.IsNullOrEmpty(_Properties.Ordner))
      {
        Folder.SelectedPath = _Properties.Ordner;
      }
      else
      {
        Folder.SelectedPath = Helper.PelriroDatenPfad();
      }

      if (Folder.ShowDialog() == DialogResult.OK)
      {
        this.txtordnerStd.Text = Folder.SelectedPath;
      }
    }

    private void cbCheckbox(object sender, System.EventArgs e)
    {
      SetFeldStatus();
    }

    /// <summary>
    /// Both radio buttons are wired here, so one switch raises this twice. Each call reads only
    /// rbArchiv.Checked, so both calls end in the same state.
    /// </summary>
    private void rb_CheckedChanged(object sender, EventArgs e)
    {
      if (this.rbArchiv.Checked)
      {
        this.ARCFrame.Visible = true;
        this.StdFrame.Visible = false;
        this._Properties.Archiv = true;
        this.gbBuchenausSBSI.Enabled = true;
      }
      else
      {
        this._Properties.Archiv = false;
        this.ARCFrame.Visible = false;
        this.StdFrame.Visible = true;
        this.gbBuchenausSBSI.Enabled = false;
      }
    }

    /// <summary>
    /// Writes these defaults into _Properties: count 1, and "0" for empty number ranges and year.
    /// It then copies the controls into a separate ViewerProperties and reads the archive with it.
    /// The defaults are later overwritten by the SetProperties call in OK.
    /// </summary>
    private bool ARCBelegeVorhanden()
    {
      _Properties.AnzahlBelege = 1;
      if (string.IsNullOrEmpty(_Properties.BetreffVon))
        _Properties.BetreffVon = "0";
      if (string.IsNullOrEmpty(_Properties.BetreffBis))
        _Properties.BetreffBis = "0";
      if (string.IsNullOrEmpty(_Properties.BuchJahr))
        _Properties.BuchJahr = "0";

      ViewerProperties TestProp = new ViewerProperties();
      SetProperties(TestProp);
      myBV.ReadArchivDocuments(_IDUser, _IDMandant, TestProp);
      return myBV.Documents.Count != 0;
    }

    /// <summary>
    /// Copies the control values into the target. Only when _MitARC is true are the archive filter
    /// fields copied.
    /// </summary>
    private void SetProperties(ViewerProperties properties)
    {
      if (_MitARC)
      {
        properties.Archiv = this.rbArchiv.Checked;
        properties.Ordner = this.txtordnerStd.Text;
        properties.BelegVerarbeiten = (BelegVerarbeitung)VerarbeitenStd.SelectedIndex;
        properties.AnzeigenDatei = (DocumentsToView)AnzeigenStd.SelectedIndex;
        // Converts the list index back to a 1-based count, so index 0 gives 1.
        properties.AnzahlBelege = AnzahlBelegeStd.SelectedIndex + 1;
        properties.Zoom = (ZoomType)DarstellungStd.SelectedIndex;
        properties.ZoomArc = (ZoomType)DarstellungARC.SelectedIndex;
        properties.BetreffBis = betreffbis.Text;
        properties.BetreffVon = betreffvon.Text;
        properties.ArchiviertBis = ArcDatumbis.Value;
        properties.ArchiviertVon = ArcDatumvon.Value;
        properties.BuchMonat = this.BuchMonat.Text;
        properties.BuchJahr = this.BuchJahr.Text;
        properties.ARCDokumentart = this.cbDokumentart.Text;
        properties.StatusArchivBuch = (ArchivStatus)this.cbStatusArchivbuch.SelectedIndex;
        properties.MitArchivDatum = this.cbArchivdatum.Checked;
        properties.MitBetreff = this.cbArchivnummer.Checked;
        properties.MitBuchDatum = this.cbBuchMonat.Checked;
        properties.MitUebernahme = this.cbBuchungUebernehmen.Checked;
      }
      else
      {
        // Without an archive, Archiv is forced to false, the archive zoom mirrors the standard
        // zoom, and the archive filter fields are left as they were.
        properties.Archiv = false;
        properties.Ordner = this.txtordnerStd.Text;
        properties.BelegVerarbeiten = (BelegVerarbeitung)VerarbeitenStd.SelectedIndex;
        properties.AnzeigenDatei = (DocumentsToView)AnzeigenStd.SelectedIndex;
        properties.AnzahlBelege = AnzahlBelegeStd.SelectedIndex + 1;
        properties.Zoom = (ZoomType)DarstellungStd.SelectedIndex;
        properties.ZoomArc = (ZoomType)DarstellungStd.SelectedIndex;
      }
    }
    #endregion

    #region IRequestHelp Members

    public Daltetec.Pelriro.Utils.Help.HelpFile HelpFile
    {
      get { return Daltetec.Pelriro.Utils.Help.HelpFile.FibuBelegviewer; }
    }

    /// <summary>
    /// Picks one of four help topics from the view mode and the archive flag. The archive flag can
    /// change while the dialog is open.
    /// </summary>
    public int HelpContextId
    {
      get
      {
        if (_IDAnzeige == ViewMode.ViewOnly)
        {
          if (!_Properties.Archiv)
            return HelpContextIdentifier.PropertiesViewOnly;
          else
            return HelpContextIdentifier.PropertiesViewOnlyArchiv;
        }
        else
        {
          if (!_Properties.Archiv)
            return HelpContextIdentifier.PropertiesDocumentsFromFolder;
          else
            return HelpContextIdentifier.PropertiesDocumentsFromFolderArchiv;
        }
      }
    }

    #endregion

    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {

    }
  }
}
