/*
 * Hosts a document viewer form on behalf of a caller that supplies only an integer window handle.
 * Start stores user, client and booking date and writes that date's year and month into the stored
 * viewer properties; ZeigeBeleg then builds the form, or shows the existing one again, either for
 * a folder or for a given list of documents. Start must run before ZeigeBeleg, because
 * CreateWindow reads _Properties. Most public methods call _ViewerForm without a null check, so
 * they need an open form. The form's closed, return-focus and take-over events are passed on as
 * this class's own events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Daltetec.Pelriro.Fibu.BelegViewer;

public class FibuBelegviewer
{
    private const eShowMode _ShowMode = eShowMode.Original;
    private enum eShowMode
    {
        Original = 0,
        SetWindowLong = 1,
        SetForGroundWindow = 2
    }
    #region Win APIs
    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);
    [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
    private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, int dwNewLong);
    [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
    private static extern IntPtr SetWindowLongPtr32(IntPtr hWnd, int nIndex, int dwNewLong);
    private const int GWW_HWNDPARENT = -8;
    #endregion
    #region private

    private int _IdMandant;
    private int _IdUser;
    /// <summary>
    /// Shared helper that holds the documents read from a folder and checks folder paths.
    /// </summary>
    private BelegViewer _BelegViewerClass = new BelegViewer();
    /// <summary>
    /// Key for reading and writing the stored properties, together with user and client;
    /// CreateOrShowWindow overwrites it with the mode actually opened.
    /// </summary>
    private ViewMode _ViewMode = ViewMode.DocumentsFromFolder;

    /// <summary>
    /// Document list handed to the form; it keeps the previous list when ZeigeBeleg is called
    /// without one.
    /// </summary>
    private List<string> _Belege = new List<string>();
    private BelegViewerForm _ViewerForm = null;
    /// <summary>
    /// Host window handle as received in Start; it is turned into an IntPtr each time it is used as
    /// a dialog or form owner.
    /// </summary>
    private int _parentHandle = 0;
    private IntPtr _OriginalParentHandle = new IntPtr();
    private IntPtr _ParentHandle = new IntPtr();
    private WindowWrapper _ParentWindowWrapper;

    private ViewerProperties _Properties;
    /// <summary>
    /// Re-entry guard that is set only while CreateWindow runs.
    /// </summary>
    private bool _IsLoading = false;
    private DateTime _Buchungsdatum;

    #endregion
    #region public Events

    public event EventHandler<System.EventArgs> BelegViewerClosed;
    public event EventHandler<System.EventArgs> ReturnFocus;
    public event EventHandler<BelegUebernehmenEventArgs> BelegUebernehmen;

    #endregion
    #region Viewer Events

    /// <summary>
    /// Detaches all three handlers and drops the reference, so the next ZeigeBeleg builds a new
    /// form instead of showing this closed one.
    /// </summary>
    private void _ViewerForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Removing a handler through a new delegate instance works because delegates compare equal
        // by target and method.
        _ViewerForm.FormClosed -= new FormClosedEventHandler(_ViewerForm_FormClosed);
        _ViewerForm.ReturnFocus -= new EventHandler<EventArgs>(_ViewerForm_ReturnFocus);
        _ViewerForm.BelegUebernehmen -= new EventHandler<BelegUebernehmenEventArgs>(_ViewerForm_BelegUebernehmen);

        _ViewerForm = null;


        // Raised after the field is cleared, so a handler that calls ZeigeBeleg gets a fresh form.
        if (BelegViewerClosed != null) BelegViewerClosed(this, System.EventArgs.Empty);
    }

    private void _ViewerForm_ReturnFocus(object sender, System.EventArgs e)
    {
        RaiseReturnFocus();
    }

    #endregion
    #region Public Functions

    public bool AkzeptDatei(string Datei)
    {
        return BelegViewer.IsValidDocumentFile(Datei);
    }

    public void BeginnSubdivisionBook()
    {
        _ViewerForm.BelegeBeginnSubdivisionBook();
    }

    public void CloseBelegViewer()
    {
        if (_ViewerForm != null)
            _ViewerForm.CloseBelegviewer();
    }

    public bool EndSubdivisionBook()
    {
        return _ViewerForm.BelegeEndSubdivisionBook();
    }

    public void FirstBeleg()
    {
        _ViewerForm.MoveToDocument(MoveDirection.First);
    }

    public void FirstMultiPageBeleg()
    {
        _ViewerForm.MoveToFirstPage();
    }

    public void Focus()
    {
        _ViewerForm.SetFocus();
    }

    public void GebuchteBelege()
    {
        _ViewerForm.BelegeGebucht();
    }

    public List<string> GetBeleg()
    {
        // Returns null when no form is open.
        if (_ViewerForm == null) return null;
        _ViewerForm.UnloadDocuments();
        return _ViewerForm.GetAktuellerBeleg();
    }

    public BelegVerarbeitung GetBelegverarbeitung()
    {
        if (_ViewerForm != null)
        {
            return _ViewerForm.GetBelegVerarbeitung();
        }

        // Falls back to Copy when no form exists.
        return BelegVerarbeitung.Copy;

    }

    public void HideBelegViewer()
    {
        _ViewerForm.HideBelegviewer();
    }

    public void LastBeleg()
    {
        _ViewerForm.MoveToDocument(MoveDirection.Last);
    }

    public void LastMultiPageBeleg()
    {
        _ViewerForm.MoveToLastPage();
    }

    public void MarkallBeleg()
    {
        _ViewerForm.BelegMerkenAlle();
    }

    public void MarkBeleg()
    {
        _ViewerForm.BelegMerken();
    }

    public void NextBeleg()
    {
        _ViewerForm.MoveToDocument(MoveDirection.Next);
    }

    public void NextMultiPageBeleg()
    {
        _ViewerForm.MoveToNextPage();
    }

    public void NotMarkBeleg()
    {
        _ViewerForm.BelegNichtMerken();
    }

    public void PreviousBeleg()
    {
        _ViewerForm.MoveToDocument(MoveDirection.Previous);
    }

    public void PreviousMultiPageBeleg()
    {
        _ViewerForm.MoveToPreviousPage();
    }

    public void SelectPreviousDocuments()
    {
        _ViewerForm.BelegSelectPrevious();
    }

    private void ShowBelegViewer()
    {
        if (_ViewerForm != null)
            _ViewerForm.ShowBelegviewer();
    }

    /// <summary>
    /// Reads the properties for user, current mode and client, replaces BuchJahr and BuchMonat with
    /// the booking date, and stores them again. Month is not padded: a March date gives "3", not
    /// "03".
    /// </summary>
    public void Start(int idUser, int parentHandle, int idMandant, DateTime buMaDatum)
    {
        _IdUser = idUser;
        _parentHandle = parentHandle;
        _IdMandant = idMandant;
        _Buchungsdatum = buMaDatum;


        ViewerPropertiesRepository properties = new ViewerPropertiesRepository();
        _Properties = properties.ReadProperties(_IdUser, _ViewMode, _IdMandant);

        //wenn einen Buchungsdatum existiert, dann setze den leeren werte auf den Buchung Monat und Jahr
        _Properties.BuchJahr = buMaDatum.Year.ToString();
        _Properties.BuchMonat = buMaDatum.Month.ToString();

        properties.WriteProperties(_IdUser, _ViewMode, _IdMandant, _Properties);
    }

    public void DeleteProperties(int idUser, int idMandant)
    {
        _IdUser = idUser;
        _IdMandant = idMandant;

        ViewerPropertiesRepository properties = new ViewerPropertiesRepository();
        // The properties are loaded before they are deleted, so _Properties still holds the
        // removed values afterwards.
        _Properties = properties.ReadProperties(_IdUser, _ViewMode, _IdMandant);

        properties.DeleteProperties(_IdUser, _ViewMode, _IdMandant);

    }
    public bool ZeigeBeleg()
    {
        // Opens the viewer on the configured folder; the current document list is passed on
        // unchanged.
        return CreateOrShowWindow(null, ViewMode.DocumentsFromFolder);
    }

    public bool ZeigeBeleg(List<string> belege)
    {
        // Opens the viewer on the given document paths in view-only mode.
        return CreateOrShowWindow(belege, ViewMode.ViewOnly);
    }

    public bool ZeigeViewerProperty()
    {
        using PropertiesForm properties = new PropertiesForm(_Properties, _IdUser, _IdMandant, _ViewMode, _Buchungsdatum);
        // Modal dialog owned by the host window; the result is true only when it ends with OK, and
        // the using declaration disposes the form.
        properties.ShowDialog(new WindowWrapper(new IntPtr(_parentHandle)));
        if (properties.DialogResult == DialogResult.OK)
            return true;

        return false;
    }


    // prüft, ob der Ordner für das Verbuchen von Belegen verwendet wird oder andere (freie) Belege enthält.
    bool CheckOrdner(string ordner)
    {
        // 0. vorhandensein?
        // 1. enthält Dokumente?
        try
        {
            // Returns true only when the folder exists, contains documents and can be used by this
            // user. A missing or empty folder gives false. As a side effect the documents are
            // loaded into _BelegViewerClass.
            DirectoryInfo dir = new DirectoryInfo(ordner);

            if (dir.Exists)
            {
                _BelegViewerClass.ReadDocumentsFromFolder(ordner, _IdUser);

                if (_BelegViewerClass.Documents.Count > 0)
                {
                    // 2. daltetec-Ordner?

                    if (DatabaseQuery.SperreOrdner(_IdUser, _IdMandant, ordner))
                    {
                        return true;
                    }
                    else
                    {
                        // When the lock cannot be taken, this returns the name of the employee
                        // holding the folder. An empty name lets the caller continue.
                        string mitarbeiterName = DatabaseQuery.BereinigeSperrung(_IdUser, _IdMandant, ordner);

                        if (!string.IsNullOrEmpty(mitarbeiterName))
                        {
                            Helper.MsgBox("Das Belegverzeichnis: " + ordner + Environment.NewLine + "wird bereits vom Mitarbeiter: " + mitarbeiterName + " verwendet " + Environment.NewLine + "und ist daher gesperrt.", MessageBoxIcon.Warning, _ViewMode);
                            return false;
                        }
                        else
                            return true;

                    }
                }
            }
        }
        catch (Exception)
        {
            // Any exception counts as unusable, which sends CreateWindow into the properties
            // dialog.
            return false;
        }
        return false; //Order existiert nicht
    }

    /// <summary>
    /// Auslesen aus der Datenbank
    /// </summary>
    public string GetPropertyDokumentOrdner(int idUser, int idMandant, ViewMode viewMode = ViewMode.DocumentsFromFolder)
    {
        // Client 0 yields an empty path without reading the repository.
        if (idMandant == 0)
            return "";
        ViewerPropertiesRepository readProperties = new ViewerPropertiesRepository();
        ViewerProperties properties = readProperties.ReadProperties(idUser, viewMode, idMandant);

        return properties.Ordner;
    }
    #endregion
    #region Private functions
    private void RaiseReturnFocus()
    {
        // Copying the delegate to a local keeps it from becoming null between the check and the
        // call if the last handler is removed in between.
        EventHandler<System.EventArgs> temp = ReturnFocus;
        if (temp != null) temp(this, System.EventArgs.Empty);

    }
    /// <summary>
    /// Erzeugt das BelegViewerForm oder zeit das schon existierende wieder an. 
    /// </summary>
    private bool CreateOrShowWindow(List<string> belege, ViewMode modus)
    {
        // Refuses a second creation while one is running, for example a call that arrives while a
        // modal dialog inside CreateWindow is open.
        if (_IsLoading == true) return false;

        // An existing form is only shown again; the requested mode and documents are ignored in
        // that case.
        if (_ViewerForm != null)
        {
            ShowBelegViewer();
            return true;
        }

        _IsLoading = true;
        if (belege != null)
            _Belege = belege;

        _ViewMode = modus;
        try
        {
            bool result = CreateWindow(_ViewMode);
            return result;
        }
        finally
        {
            // Cleared in finally, so an exception during creation does not block all later calls.
            _IsLoading = false;
        }
    }
    private static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, int dwNewLong)
    {
        // A pointer size of 8 means a 64-bit process, where the SetWindowLongPtr export exists;
        // 32-bit user32 only exports SetWindowLong.
        if (IntPtr.Size == 8)
        {
            return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
        }
        else
        {
            return SetWindowLongPtr32(hWnd, nIndex, dwNewLong);
        }
    }

    /// <summary>
    /// lädt das Formular, setzt die Übergabeparameter, 
    /// liest die Belege ein und erstellt die TreeView
    /// Es werden nur Treeview und TreeView-Context sichtbar.
    /// </summary>
    private bool CreateWindow(ViewMode art)
    {

        // Controls whether the archive login check below runs. It turns false when view-only input
        // has no existing documents, or after the properties dialog was accepted.
        bool zeigeViewerPropert = true;

        if (art == ViewMode.ViewOnly)
        {
            bool vorhandeneBelege = false;
            // Failing to resolve the given documents aborts creation; vorhandeneBelege is set
            // through the ref argument.
            if (!_BelegViewerClass.GetDocumentsFromInput(_Belege, _IdMandant, true, ref vorhandeneBelege))
            {
                return false;
            }
            if (vorhandeneBelege)
            {
                _Properties.AnzahlBelege = 1;
            }
            else
                zeigeViewerPropert = false;

        }
        else if (art == ViewMode.DocumentsFromFolder)
        {

            bool showProper;
            // Fehlerbehandlung für "nicht existierenden Ordner"
            // leitet den User direkt in die Eigenschaften
            // 1. nicht vorhanden oder 2. verwendet
            if (!_Properties.Archiv && !CheckOrdner(_Properties.Ordner))
            {
                showProper = true;
            }
            else
                showProper = _Properties.PropStartAnzeigen;

            // Runs even after CheckOrdner, and only for a non-empty path; an invalid character
            // shows a warning and forces the dialog.
            if (_Properties.Ordner.Length > 0 && _BelegViewerClass.CheckFolder(_Properties.Ordner, ViewMode.DocumentsFromFolder, _IdUser, true) == BelegViewer.CheckPfadResults.FolderNameInvalid)
            {
                Helper.MsgBox("Der in den Eigenschaften eingestellte Pfad " + _Properties.Ordner
                                           + " enthält ein ungültiges Zeichen. " + Environment.NewLine + "Bitte wählen Sie ein anderes Verzeichnis aus.", MessageBoxIcon.Warning, ViewMode.DocumentsFromFolder);
                showProper = true;
            }

            if (showProper)
            {
                // Zeige die Eigenschaften des Viewers abänderbar
                if (ZeigeViewerProperty() == false)
                {
                    return false;
                }
                zeigeViewerPropert = false;
            }
        }


        if (zeigeViewerPropert == true)
        {
            // The archive login is checked only for clients that have a DMS, and a failed login
            // aborts creation.
            if (DatabaseQuery.MandatorHasDMS(_IdMandant))
            {
                if (!Helper.CanLoginArchiv(_IdMandant))
                {
                    Helper.MsgBox("Die Anmeldung an DALTETEC iDokument ist nicht möglich.", MessageBoxIcon.Warning, _ViewMode);
                    return false;
                }
            }
        }

        // The form always receives _Belege, even in folder mode, where it holds the list of an
        // earlier view-only call or is empty.
        _ViewerForm = new BelegViewerForm(art, _Belege, _IdUser, _IdMandant, _Buchungsdatum);

        _ViewerForm.FormClosed += new FormClosedEventHandler(_ViewerForm_FormClosed);
        _ViewerForm.ReturnFocus += new EventHandler<System.EventArgs>(_ViewerForm_ReturnFocus);
        _ViewerForm.BelegUebernehmen += new EventHandler<BelegUebernehmenEventArgs>(_ViewerForm_BelegUebernehmen);

        _ParentHandle = new IntPtr(_parentHandle);
        _ParentWindowWrapper = new WindowWrapper(_ParentHandle);
        // Control.FromHandle returns a managed control only if the handle belongs to one in this
        // process; otherwise the wrapper serves as owner.
        _ViewerForm.Show((IWin32Window)Control.FromHandle(_ParentHandle) ?? _ParentWindowWrapper);

        // The documents are loaded only after the form has been shown with its owner.
        _ViewerForm.LoadView();

        return true;
    }

    private void _ViewerForm_BelegUebernehmen(object sender, BelegUebernehmenEventArgs e)
    {
        OnBelegUebernehmen(e);
    }

    /// <summary>
    /// Subclasses can override this to change how the take-over event is raised; the local copy
    /// guards against the handler list changing between check and call.
    /// </summary>
    protected virtual void OnBelegUebernehmen(BelegUebernehmenEventArgs args)
    {
        EventHandler<BelegUebernehmenEventArgs> temp = BelegUebernehmen;
        if (temp != null) temp(this, args);
    }

    #endregion

}
