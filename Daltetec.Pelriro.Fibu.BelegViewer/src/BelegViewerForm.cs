/*
 * The viewer window that FibuBelegviewer opens for the booking screen. It reads the documents of its
 * view mode into a BelegViewer list (folder, archive or the passed references) and shows
 * AnzahlBelege of them side by side, each in a ctlWKViewer under a CheckPicturebox. The host moves
 * through the list by groups of AnzahlBelege and through the pages of the active document, marks
 * documents for the booking (each change raises BelegUebernehmen), takes them with GetAktuellerBeleg
 * and confirms the booking with BelegeGebucht, which assigns the marked documents and stores the list.
 * During a split booking the marked documents stay marked until its end. The window position is kept
 * per user, view mode and client.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Daltetec.Pelriro.Sys.Common.Resources;
using Daltetec.Pelriro.Utils.Help;
using SBA.Record.Interface;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  internal partial class BelegViewerForm : Form, IRequestHelp
  {
    #region Fields

    /// <summary>
    /// Chooses the document source in LadeBelege and the help topic: ViewOnly shows only the passed
    /// references, and every other mode reads a folder or the archive.
    /// </summary>
    private readonly ViewMode _ViewMode;
    /// <summary>
    /// Used only in ViewOnly mode, where these references are the whole document list.
    /// </summary>
    private readonly List<string> _Belege;
    private readonly int _IdUser;
    private readonly int _IdMandant;
    private readonly DateTime _Buchungsdatum;
    private readonly BelegViewer _BelegViewer = new BelegViewer();
    /// <summary>
    /// Created with client, user and booking date, supplies _RecordInfo and is disposed when the
    /// window closes.
    /// </summary>
    private readonly DataInfo _DataInfo;
    private readonly List<BelegAnzeige> _Anzeigen = new List<BelegAnzeige>();
    private ViewerProperties _Properties;
    /// <summary>
    /// Fetched at most once, the first time a loaded list holds an XInvoiceViewer document, and
    /// then passed to every pane's Zeige.
    /// </summary>
    private RecordInfo _RecordInfo;

    /// <summary>Position (1-based, see DocumentInfo.Position) of the document in the first pane.</summary>
    private int _ErstePosition = 1;
    /// <summary>
    /// Index into _Anzeigen of the highlighted pane; readers go through AktiveAnzeige, which clamps
    /// it to the last pane.
    /// </summary>
    private int _AktiveAnzeige;
    /// <summary>
    /// While set, BelegeGebucht does nothing, so documents marked during a split booking keep their
    /// mark until BelegeEndSubdivisionBook.
    /// </summary>
    private bool _Splitbuchung;
    /// <summary>Set when the panes were emptied to release the files; the next display reloads them.</summary>
    private bool _Entladen;
    /// <summary>
    /// Full names of the documents taken by the last completed booking; BelegSelectPrevious marks
    /// them again.
    /// </summary>
    private List<string> _VorherigeBelege = new List<string>();

    #endregion

    #region Events

    public event EventHandler<EventArgs> ReturnFocus;
    public event EventHandler<BelegUebernehmenEventArgs> BelegUebernehmen;

    #endregion

    #region Constructor

    internal BelegViewerForm(ViewMode viewMode, List<string> belege, int idUser, int idMandant, DateTime buchungsdatum)
    {
      InitializeComponent();
      _ViewMode = viewMode;
      // A null reference list is replaced by an empty one, so ViewOnly mode then shows no
      // documents instead of failing.
      _Belege = belege ?? new List<string>();
      _IdUser = idUser;
      _IdMandant = idMandant;
      _Buchungsdatum = buchungsdatum;
      _DataInfo = new DataInfo(idMandant, idUser, buchungsdatum);

      this.Icon = ResourceManager.GetIcon(ImageConst.menu_fibu_belegvorschau, IconSize._16x16);
      Helper.SetToolStripItemImage(tsbDrucken, ImageConst.Print_16x16);
      Helper.SetToolStripItemImage(tsbEigenschaften, ImageConst.folder_open);
      Helper.SetToolStripItemImage(tsbHilfe, ImageConst.info_16x16);
    }

    #endregion

    #region Properties

    /// <summary>
    /// The whole list in viewer order, including documents outside the panes.
    /// </summary>
    internal IReadOnlyList<DocumentInfo> Dokumente => _BelegViewer.Documents;

    /// <summary>Documents in the panes, from left to right (null for an empty pane).</summary>
    internal IEnumerable<DocumentInfo> AngezeigteDokumente => _Anzeigen.Select(a => a.Dokument);

    internal ViewerProperties Properties => _Properties;

    /// <summary>
    /// Null only while no panes exist; otherwise a stale index falls back to the rightmost pane.
    /// </summary>
    private BelegAnzeige AktiveAnzeige => _Anzeigen.Count == 0 ? null : _Anzeigen[Math.Min(_AktiveAnzeige, _Anzeigen.Count - 1)];

    public HelpFile HelpFile => HelpFile.FibuBelegviewer;

    public int HelpContextId
    {
      get
      {
        if (_ViewMode == ViewMode.ViewOnly) return HelpContextIdentifier.ViewerViewOnly;
        // Before LadeBelege has read the properties, the folder topic is returned.
        return _Properties != null && _Properties.Archiv ? HelpContextIdentifier.ViewerDocumentsFromFolderArchiv : HelpContextIdentifier.ViewerDocumentsFromFolder;
      }
    }

    #endregion

    #region Methods called by FibuBelegviewer

    /// <summary>Reads settings, window position and documents and shows the first documents.</summary>
    public void LoadView()
    {
      // The stored bounds are applied before the documents are read, so the first display already
      // has its final size.
      FormParameter parameter = Helper.GetFormParameter(_IdUser, _ViewMode, _IdMandant);
      this.Location = parameter.Location;
      this.Size = new Size(parameter.Width, parameter.Height);
      LadeBelege();
    }

    public void ShowBelegviewer()
    {
      if (!Visible) Show();
      if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
      // After UnloadDocuments or BelegeGebucht the panes must reload their files; the same group
      // of documents is shown again.
      if (_Entladen) ZeigeBelege(_ErstePosition);
      Activate();
    }

    public void HideBelegviewer()
    {
      Hide();
    }

    public void CloseBelegviewer()
    {
      Close();
    }

    public void SetFocus()
    {
      Activate();
      AktiveAnzeige?.Viewer.Focus();
    }

    public void MoveToDocument(MoveDirection direction)
    {
      // One step moves a whole group of panes, and is at least 1. Example with 3 panes, first
      // position 4 and last position 10: Previous asks for 1, Next for 7, Last for 10 - 3 + 1 = 8.
      int anzahl = Math.Max(_Anzeigen.Count, 1);
      switch (direction)
      {
        case MoveDirection.First:
          ZeigeBelege(1);
          break;
        case MoveDirection.Previous:
          // Going before the start is not checked here; ZeigeBelege clamps the position to 1.
          ZeigeBelege(_ErstePosition - anzahl);
          break;
        case MoveDirection.Next:
          // Next only moves if a document exists at the next group's start. With first position 8
          // and 3 panes in a list of 10, 11 > 10 and the view stays.
          if (_ErstePosition + anzahl <= _BelegViewer.Documents.GetLastPosition()) ZeigeBelege(_ErstePosition + anzahl);
          break;
        case MoveDirection.Last:
          ZeigeBelege(_BelegViewer.Documents.GetLastPosition() - anzahl + 1);
          break;
        case MoveDirection.TextBoxInput:
          // Numbers out of range are clamped by ZeigeBelege; text that is not a number makes
          // UpdateStatus write the current position back.
          if (int.TryParse(txtPosition.Text, out int position)) ZeigeBelege(position);
          else UpdateStatus();
          break;
      }
    }

    public void MoveToFirstPage() => AktiveAnzeige?.Viewer.DisplayFirstPage();

    public void MoveToLastPage() => AktiveAnzeige?.Viewer.DisplayLastPage();

    public void MoveToNextPage() => AktiveAnzeige?.Viewer.DisplayNextPage();

    public void MoveToPreviousPage() => AktiveAnzeige?.Viewer.DisplayPreviousPage();

    public void BelegMerken() => SetzeZustand(AktiveAnzeige, DocumentState.Merken);

    public void BelegNichtMerken() => SetzeZustand(AktiveAnzeige, DocumentState.NichtVerarbeitet);

    public void BelegMerkenAlle()
    {
      foreach (BelegAnzeige anzeige in _Anzeigen)
      {
        // Only the visible panes are marked, and already marked documents are skipped, so each
        // newly marked document raises BelegUebernehmen once.
        if (anzeige.Dokument != null && anzeige.Dokument.Status != DocumentState.Merken) SetzeZustand(anzeige, DocumentState.Merken);
      }
    }

    /// <summary>
    /// The booking took the marked documents: they become assigned (and leave the list when files are
    /// moved or taken from the archive), and the folder's list is stored. During a split booking the
    /// documents stay marked until BelegeEndSubdivisionBook.
    /// </summary>
    public void BelegeGebucht()
    {
      // The names are collected before UpdateDocumentList can remove documents from the list.
      List<string> gebucht = _BelegViewer.Documents.Where(d => d.Status == DocumentState.Merken).Select(d => d.FullName).ToList();
      if (gebucht.Count == 0 || _Splitbuchung) return;

      _VorherigeBelege = gebucht;
      _BelegViewer.UpdateDocumentList(_Properties);
      // Only a folder's list is stored; the archive and ViewOnly lists are not.
      if (_ViewMode == ViewMode.DocumentsFromFolder && !_Properties.Archiv)
      {
        _BelegViewer.PersistDocumentInformations(_IdUser, _ViewMode, _IdMandant, _Properties.Ordner);
      }
      // The panes must reload even if they get the same DocumentInfo back, because the files or
      // their list may have changed.
      _Entladen = true;
      ZeigeBelege(_ErstePosition);
    }

    /// <summary>Marks the documents of the previous booking again, as far as they are still in the list.</summary>
    public void BelegSelectPrevious()
    {
      DocumentInfo erster = null;
      // ToList takes a snapshot of the matches because the loop changes their status. Matches come
      // in list order, so the first one is the lowest position.
      foreach (DocumentInfo dokument in _BelegViewer.Documents.Where(d => _VorherigeBelege.Contains(d.FullName)).ToList())
      {
        erster ??= dokument;
        BelegAnzeige anzeige = _Anzeigen.FirstOrDefault(a => a.Dokument == dokument);
        // A visible document goes through SetzeZustand so its mark box follows; a hidden one only
        // gets its status and the event.
        if (anzeige != null) SetzeZustand(anzeige, DocumentState.Merken);
        else
        {
          dokument.Status = DocumentState.Merken;
          OnBelegUebernehmen(new BelegUebernehmenEventArgs(true, dokument.FullName));
        }
      }
      // If the first re-marked document is not in a pane, the view jumps to it, putting it in the
      // first pane unless the list end is too close.
      if (erster != null && erster.Position > 0 && !_Anzeigen.Any(a => a.Dokument == erster)) ZeigeBelege(erster.Position);
    }

    public void BelegeBeginnSubdivisionBook()
    {
      _Splitbuchung = true;
    }

    /// <summary>Ends a split booking; true when documents were marked for it, which are then booked.</summary>
    public bool BelegeEndSubdivisionBook()
    {
      // The flag must be cleared first, or BelegeGebucht would return at once.
      _Splitbuchung = false;
      bool gemerkt = _BelegViewer.Documents.Any(d => d.Status == DocumentState.Merken);
      if (gemerkt) BelegeGebucht();
      return gemerkt;
    }

    /// <summary>Closes the shown documents so that the host can copy or move their files.</summary>
    public void UnloadDocuments()
    {
      // The panes keep their DocumentInfo, so only _Entladen makes the next ZeigeBelege reload the
      // files.
      foreach (BelegAnzeige anzeige in _Anzeigen) anzeige.Viewer.CloseDocument();
      _Entladen = true;
    }

    /// <summary>The marked documents, or else the active one.</summary>
    public List<string> GetAktuellerBeleg()
    {
      // The marked documents come in list order, from the whole list, not only the panes.
      List<string> belege = _BelegViewer.Documents.Where(d => d.Status == DocumentState.Merken).Select(d => d.FullName).ToList();
      if (belege.Count == 0 && AktiveAnzeige?.Dokument != null) belege.Add(AktiveAnzeige.Dokument.FullName);
      return belege;
    }

    public BelegVerarbeitung GetBelegVerarbeitung()
    {
      // Needs _Properties from LoadView. An archive setting overrides the configured handling.
      return _Properties.Archiv ? BelegVerarbeitung.Archiv : _Properties.BelegVerarbeiten;
    }

    #endregion

    #region Loading and display

    private void LadeBelege()
    {
      // The properties are read again on each call, so settings saved in PropertiesForm take
      // effect on reload.
      _Properties = new ViewerPropertiesRepository().ReadProperties(_IdUser, _ViewMode, _IdMandant);
      if (_ViewMode == ViewMode.ViewOnly)
      {
        bool archivBelege = false;
        _BelegViewer.GetDocumentsFromInput(_Belege, _IdMandant, false, ref archivBelege);
        this.Text = "Belegviewer - Belege anzeigen";
      }
      else if (_Properties.Archiv)
      {
        _BelegViewer.ReadArchivDocuments(_IdUser, _IdMandant, _Properties);
        this.Text = "Belegviewer - Buchen vom Beleg (Archiv: " + _Properties.ARCDokumentart + ")";
      }
      else
      {
        _BelegViewer.ReadDocumentsFromFolder(_IdUser, _IdMandant, _Properties);
        this.Text = "Belegviewer - Buchen vom Beleg (" + _Properties.Ordner + ")";
      }
      // The record information is only needed for XInvoice documents, so it is not fetched for
      // lists without them.
      if (_RecordInfo == null && _BelegViewer.Documents.Any(d => d.ViewStatus == ViewerType.XInvoiceViewer))
      {
        _RecordInfo = _DataInfo.GetRecordInfo();
      }
      // The pane count is clamped to 1..4, e.g. a setting of 0 gives 1 pane and 6 gives 4.
      ErstelleAnzeigen(Math.Max(1, Math.Min(_Properties.AnzahlBelege, 4)));
      _Entladen = true;
      // A reload always starts again at the first document.
      ZeigeBelege(1);
    }

    private void ErstelleAnzeigen(int anzahl)
    {
      // The old panes close their files and are disposed before new panes replace them.
      foreach (BelegAnzeige anzeige in _Anzeigen)
      {
        anzeige.Viewer.CloseDocument();
        anzeige.Dispose();
      }
      _Anzeigen.Clear();
      tlpBelege.SuspendLayout();
      tlpBelege.Controls.Clear();
      tlpBelege.ColumnStyles.Clear();
      tlpBelege.ColumnCount = anzahl;
      // Archive and folder views keep separate zoom settings.
      ZoomType zoom = _Properties.Archiv ? _Properties.ZoomArc : _Properties.Zoom;
      for (int i = 0; i < anzahl; i++)
      {
        // Equal shares: with 3 panes each column gets 33.3 percent.
        tlpBelege.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / anzahl));
        var anzeige = new BelegAnzeige(i);
        switch (zoom)
        {
          case ZoomType.DocumentHeight:
            anzeige.Viewer.SetZoomHeightViewer();
            break;
          case ZoomType.DocumentWidth:
            anzeige.Viewer.SetZoomWidthViewer();
            break;
          default:
            anzeige.Viewer.SetZoom100();
            break;
        }
        // The pane raises Aktiviert when its title is clicked or its viewer gets focus.
        anzeige.Aktiviert += (sender, e) => SetzeAktiveAnzeige(((BelegAnzeige)sender).Index);
        // The lambda captures the loop-local anzeige, so each handler belongs to its own pane.
        anzeige.Check.StateChanged += (sender, e) => Check_StateChanged(anzeige);
        // Page changes and document loads refresh the status bar and the print and save buttons.
        anzeige.Viewer.AfterDocumentChange += (sender, e) => UpdateStatus();
        _Anzeigen.Add(anzeige);
        tlpBelege.Controls.Add(anzeige, i, 0);
      }
      tlpBelege.ResumeLayout();
      _AktiveAnzeige = 0;
    }

    /// <summary>Shows the documents from this position on, one per pane.</summary>
    private void ZeigeBelege(int erstePosition)
    {
      int letzte = _BelegViewer.Documents.GetLastPosition();
      // The position is clamped to 1..last - panes + 1, so the last group fills all panes where
      // possible. With 10 documents and 3 panes, 9 becomes 8 and 0 becomes 1; with 2 documents and
      // 3 panes the result is 1.
      _ErstePosition = Math.Max(1, Math.Min(erstePosition, Math.Max(letzte - _Anzeigen.Count + 1, 1)));
      // The flag is consumed here, so only this display forces a reload.
      bool neuLaden = _Entladen;
      _Entladen = false;
      for (int i = 0; i < _Anzeigen.Count; i++)
      {
        _Anzeigen[i].Zeige(_BelegViewer.Documents.GetDocumentByPosition(_ErstePosition + i), _RecordInfo, neuLaden);
      }
      // The active pane keeps its index if it still exists; with no panes, -1 becomes 0 in
      // SetzeAktiveAnzeige.
      SetzeAktiveAnzeige(Math.Min(_AktiveAnzeige, _Anzeigen.Count - 1));
    }

    private void SetzeAktiveAnzeige(int index)
    {
      _AktiveAnzeige = Math.Max(index, 0);
      // Exactly one pane, the one whose index matches, gets the highlighted header.
      foreach (BelegAnzeige anzeige in _Anzeigen) anzeige.IstAktiv = anzeige.Index == _AktiveAnzeige;
      UpdateStatus();
    }

    private void UpdateStatus()
    {
      int letzte = _BelegViewer.Documents.GetLastPosition();
      // The text box shows the first pane's position, not the active one's, and "0" for an empty
      // list.
      txtPosition.Text = letzte == 0 ? "0" : _ErstePosition.ToString();
      lblAnzahl.Text = "/ " + letzte;
      DocumentInfo aktiv = AktiveAnzeige?.Dokument;
      // The count covers the whole list, so documents marked outside the panes are included.
      int gemerkt = _BelegViewer.Documents.Count(d => d.Status == DocumentState.Merken);
      tsslStatus.Text = (aktiv == null ? "Kein Beleg" : "Beleg " + aktiv.Position + ": " + aktiv.FullName) + "   |   gemerkt: " + gemerkt;
      tsbDrucken.Enabled = AktiveAnzeige != null && AktiveAnzeige.Viewer.IsPrintable;
      tsbPdfSpeichern.Enabled = AktiveAnzeige != null && AktiveAnzeige.Viewer.IsSaveAsEnabled;
    }

    private void SetzeZustand(BelegAnzeige anzeige, DocumentState zustand)
    {
      // Empty panes are ignored and raise no event.
      if (anzeige?.Dokument == null) return;
      anzeige.Dokument.Status = zustand;
      anzeige.Check.Zustand = zustand;
      // Unmarking also raises the event, with false, so the host can drop the document.
      OnBelegUebernehmen(new BelegUebernehmenEventArgs(zustand == DocumentState.Merken, anzeige.Dokument.FullName));
      UpdateStatus();
    }

    private void Check_StateChanged(BelegAnzeige anzeige)
    {
      // Empty panes have a hidden mark box; a change there does not touch any document.
      if (anzeige.Dokument == null) return;
      // Clicking a mark box also makes its pane the active one.
      SetzeAktiveAnzeige(anzeige.Index);
      // Here the mark box leads and the document status follows; SetzeZustand does it the other
      // way round.
      anzeige.Dokument.Status = anzeige.Check.Zustand;
      OnBelegUebernehmen(new BelegUebernehmenEventArgs(anzeige.Check.Zustand == DocumentState.Merken, anzeige.Dokument.FullName));
      UpdateStatus();
    }

    private void OnBelegUebernehmen(BelegUebernehmenEventArgs args)
    {
      BelegUebernehmen?.Invoke(this, args);
    }

    private void OnReturnFocus()
    {
      ReturnFocus?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region Event handlers

    private void tsbErsterBeleg_Click(object sender, EventArgs e) => MoveToDocument(MoveDirection.First);

    private void tsbVorherigerBeleg_Click(object sender, EventArgs e) => MoveToDocument(MoveDirection.Previous);

    private void tsbNaechsterBeleg_Click(object sender, EventArgs e) => MoveToDocument(MoveDirection.Next);

    private void tsbLetzterBeleg_Click(object sender, EventArgs e) => MoveToDocument(MoveDirection.Last);

    private void txtPosition_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Enter) return;
      MoveToDocument(MoveDirection.TextBoxInput);
      // Keeps the Enter key from being passed on to the text box after it was handled.
      e.SuppressKeyPress = true;
    }

    private void tsbErsteSeite_Click(object sender, EventArgs e) => MoveToFirstPage();

    private void tsbVorherigeSeite_Click(object sender, EventArgs e) => MoveToPreviousPage();

    private void tsbNaechsteSeite_Click(object sender, EventArgs e) => MoveToNextPage();

    private void tsbLetzteSeite_Click(object sender, EventArgs e) => MoveToLastPage();

    private void tsbZoom100_Click(object sender, EventArgs e) => AktiveAnzeige?.Viewer.SetZoom100();

    private void tsbZoomBreite_Click(object sender, EventArgs e) => AktiveAnzeige?.Viewer.SetZoomWidthViewer();

    private void tsbZoomHoehe_Click(object sender, EventArgs e) => AktiveAnzeige?.Viewer.SetZoomHeightViewer();

    private void tsbMerken_Click(object sender, EventArgs e)
    {
      // Toggles: a marked active document is unmarked, anything else is marked.
      if (AktiveAnzeige?.Dokument?.Status == DocumentState.Merken) BelegNichtMerken();
      else BelegMerken();
    }

    private void tsbAlleMerken_Click(object sender, EventArgs e) => BelegMerkenAlle();

    private void tsbZurBuchung_Click(object sender, EventArgs e) => OnReturnFocus();

    private void tsbDrucken_Click(object sender, EventArgs e)
    {
      if (AktiveAnzeige != null && AktiveAnzeige.Viewer.IsPrintable) AktiveAnzeige.Viewer.PrintDialog(this);
    }

    private void tsbPdfSpeichern_Click(object sender, EventArgs e)
    {
      if (AktiveAnzeige == null || !AktiveAnzeige.Viewer.IsSaveAsEnabled) return;
      // The suggested name is the document's name with its extension replaced by .pdf.
      using (var dialog = new SaveFileDialog { Filter = "PDF-Dateien (*.pdf)|*.pdf", FileName = System.IO.Path.GetFileNameWithoutExtension(AktiveAnzeige.Dokument.Name) + ".pdf" })
      {
        if (dialog.ShowDialog(this) != DialogResult.OK) return;
        try
        {
          AktiveAnzeige.Viewer.SaveDocumentToPDF(dialog.FileName);
        }
        catch (Exception ex)
        {
          Helper.MsgBox("Der Beleg konnte nicht als PDF gespeichert werden." + Environment.NewLine + ex.Message, MessageBoxIcon.Warning, _ViewMode);
        }
      }
    }

    private void tsbEigenschaften_Click(object sender, EventArgs e)
    {
      using (var properties = new PropertiesForm(_Properties, _IdUser, _IdMandant, _ViewMode, _Buchungsdatum))
      {
        // Only OK reloads: the panes are rebuilt, the list is reread and the view returns to the
        // first document.
        if (properties.ShowDialog(this) == DialogResult.OK) LadeBelege();
      }
    }

    private void tsbHilfe_Click(object sender, EventArgs e) => helpProvider.ShowHelp(this);

    private void BelegViewerForm_KeyDown(object sender, KeyEventArgs e)
    {
      // Escape hands the focus back to the booking screen through ReturnFocus, like the toolbar
      // button.
      if (e.KeyCode == Keys.Escape)
      {
        OnReturnFocus();
        e.Handled = true;
      }
    }

    private void BelegViewerForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Bounds are only stored in the normal state, so minimized or maximized sizes are not kept.
      if (WindowState == FormWindowState.Normal)
      {
        Helper.SetFormParameter(new FormParameter { Left = Left, Top = Top, Width = Width, Height = Height }, _IdUser, _ViewMode, _IdMandant);
      }
      // The files are released before the folder's list is stored and the locks are dropped.
      UnloadDocuments();
      // Only folder mode holds locks; _Properties is null if the window closes before LoadView.
      if (_ViewMode == ViewMode.DocumentsFromFolder && _Properties != null)
      {
        if (_Properties.Archiv)
        {
          DatabaseQuery.EntsperreMitarbeiter(_IdUser);
        }
        else
        {
          _BelegViewer.PersistDocumentInformations(_IdUser, _ViewMode, _IdMandant, _Properties.Ordner);
          DatabaseQuery.EntsperreOrdner(_Properties.Ordner, _IdUser);
        }
      }
      _DataInfo.Dispose();
    }

    #endregion

    /// <summary>
    /// One pane: the mark box and the document's title above a ctlWKViewer.
    /// </summary>
    private sealed class BelegAnzeige : Panel
    {
      /// <summary>
      /// Header strip 36 pixels high holding the mark box and the title.
      /// </summary>
      private readonly Panel _Kopf = new Panel { Dock = DockStyle.Top, Height = 36 };
      private readonly Label _Titel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };

      internal BelegAnzeige(int index)
      {
        Index = index;
        Dock = DockStyle.Fill;
        Margin = new Padding(2);
        // Hidden until a document is shown, so empty panes cannot be marked.
        Check = new CheckPicturebox { Dock = DockStyle.Left, Visible = false };
        Viewer = new ctlWKViewer { Dock = DockStyle.Fill };
        // The title (Fill) is added before the mark box (Left), so the box is docked at the left
        // edge and the title fills the rest.
        _Kopf.Controls.Add(_Titel);
        _Kopf.Controls.Add(Check);
        // The viewer (Fill) is added before the header (Top), so the header is docked first and
        // the viewer fills the space below it.
        Controls.Add(Viewer);
        Controls.Add(_Kopf);
        _Titel.Click += (sender, e) => Aktiviert?.Invoke(this, EventArgs.Empty);
        Viewer.Enter += (sender, e) => Aktiviert?.Invoke(this, EventArgs.Empty);
      }

      internal event EventHandler Aktiviert;

      internal int Index { get; }

      internal CheckPicturebox Check { get; }

      internal ctlWKViewer Viewer { get; }

      internal DocumentInfo Dokument { get; private set; }

      internal bool IstAktiv
      {
        set { _Kopf.BackColor = value ? SystemColors.GradientActiveCaption : SystemColors.Control; }
      }

      internal void Zeige(DocumentInfo dokument, RecordInfo recordInfo, bool neuLaden)
      {
        // For the same document without reload, only the title and mark box are refreshed, since
        // status or assignment may have changed; the viewer keeps its page and zoom.
        if (dokument == Dokument && !neuLaden)
        {
          if (dokument != null) ZeigeTitel(null);
          return;
        }
        Dokument = dokument;
        // The previous file is closed before a new one is loaded or the pane is left empty.
        Viewer.CloseDocument();
        Check.Visible = dokument != null;
        if (dokument == null)
        {
          _Titel.Text = string.Empty;
          return;
        }
        string hinweis = null;
        // Only these two viewer types are loaded; any other document keeps its title with a note.
        if (dokument.ViewStatus == ViewerType.GdViewer || dokument.ViewStatus == ViewerType.XInvoiceViewer)
        {
          try
          {
            Viewer.DisplayFromFile(dokument.FullName, recordInfo);
          }
          catch (Exception ex)
          {
            // A load error appears in the title, so one bad file does not stop the other panes.
            hinweis = ex.Message;
          }
        }
        else
        {
          hinweis = "kann hier nicht angezeigt werden";
        }
        ZeigeTitel(hinweis);
      }

      private void ZeigeTitel(string hinweis)
      {
        Check.Zustand = Dokument.Status;
        // Example title: "3: a.pdf (zugeordnet) - kann hier nicht angezeigt werden".
        _Titel.Text = Dokument.Position + ": " + Dokument.Name
          + (Dokument.Zugeordnet ? " (zugeordnet)" : string.Empty)
          + (string.IsNullOrEmpty(hinweis) ? string.Empty : " - " + hinweis);
      }
    }
  }
}
