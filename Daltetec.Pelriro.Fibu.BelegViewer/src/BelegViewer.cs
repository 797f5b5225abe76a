/*
 * Builds and maintains the in-memory receipt list in Documents, which all methods share. The list
 * is filled from one of three sources, and each of them clears it first: files in a folder
 * (CheckFolder or ReadDocumentsFromFolder), rows from the archive query (ReadArchivDocuments), or
 * passed references such as paths, URLs or archive numbers (GetDocumentsFromInput). For folders,
 * the assignment flags saved per user, client and folder are read back and merged by full name,
 * and PersistDocumentInformations writes the current list back. UpdateDocumentList then turns
 * entries marked Merken into assigned ones, may remove them, and renumbers the visible Position of
 * the rest according to the view filter.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WAC.Applications.Global.Portal;
using Daltetec.Pelriro.Utils.IO;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    internal class BelegViewer
    {
        #region Felder
        /// <summary>
        /// Characters allowed in folder and file names. The backslash is not in this set, so
        /// CheckFolder skips it separately, while ReadDocumentsFromFolder replaces every other
        /// character outside the set with an underscore.
        /// </summary>
        private const string ZulZeichenVB = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÜäöüß(),.:/ -_";
        /// <summary>
        /// Cached result of UserHasActivatedPortalLogin. Null means the portal has not been asked
        /// yet.
        /// </summary>
        private bool? _userHasActivatedPortalLogin;
        /// <summary>
        /// Cached result of IsXInvoiceViewerXenonActivated. Null means the portal has not been
        /// asked yet.
        /// </summary>
        private bool? _isXInvoiceViewerXenonActivated;
        #endregion

        #region Eigenschaften
        /// <summary>
        /// Shared working list, filled by the read methods and renumbered by UpdateDocumentList.
        /// After a rebuild, the ListIndex of an entry equals its index in this list.
        /// </summary>
        public Documents Documents { get; set; }

        /// <summary>
        /// Prüft, ob das Produkt Xenon aktiviert ist.
        /// Die Abfrage wird nur einmal ausgeführt, anschließend gecacht.
        /// </summary>
        internal bool IsXInvoiceViewerXenonActivated
        {
            get
            {
                if (!_isXInvoiceViewerXenonActivated.HasValue)
                {
                    _isXInvoiceViewerXenonActivated = PortalRequest.IsXInvoiceViewerXenonActivated();
                }
                return _isXInvoiceViewerXenonActivated.Value;
            }
        }
        #endregion

        #region Initialisierung

        public BelegViewer()
        {
            // Starts empty; nothing is read until one of the read methods runs.
            Documents = new Documents();
        }
        #endregion

        #region public Methoden
        /// <summary>
        /// Prüft, ob der Nutzer im Portal aktiviert ist.Die Abfrage wird nur einmal ausgeführt, anschließend gecacht.
        /// </summary>
        /// <param name="idUser"></param>
        internal bool UserHasActivatedPortalLogin(int idUser)
        {
            // The first answer is kept for the life of this instance, whatever idUser is passed by
            // later calls.
            if (!_userHasActivatedPortalLogin.HasValue)
            {
                _userHasActivatedPortalLogin = PortalRequest.HasActivatedPortallogin(idUser);
            }
            return _userHasActivatedPortalLogin.Value;
        }

        /// <summary>
        /// Prüft, ob die Datei überhaupt einen Dateinamen und einen Pfad besitzt.
        /// Es wird dabei nicht auf die Existenz der Datei geprüft!
        /// </summary>
        /// <param name="filenameOrArchivNummer"></param>
        /// <returns></returns>
        private static bool IsValidFilename(string filenameOrArchivNummer)
        {
            // Only character positions are compared; the file system is not touched.
            int posBackslashBackslash = filenameOrArchivNummer.LastIndexOf(@"\\");
            int posDoppelpunkt = filenameOrArchivNummer.LastIndexOf(":");
            int posPunkt = filenameOrArchivNummer.LastIndexOf(".");
            int posBackslash = filenameOrArchivNummer.LastIndexOf(@"\");

            // A UNC double backslash anywhere, or a colon after the first character, is required,
            // plus a backslash and a dot after the first character. Example: for C:\Belege\a.pdf
            // the colon is at 1, the last backslash at 9 and the dot at 11, so it passes; a bare
            // number like 12345 has none of these and fails.
            return ((posBackslashBackslash >= 0 || posDoppelpunkt > 0) && posBackslash > 0 && posPunkt > 0);
        }

        /// <summary>
        /// Prüft, ob die Datei überhaupt einen Dateinamen und einen Pfad besitzt und ob eine Erweiterung existiert.
        /// Es wird dabei nicht auf die Existenz der Datei geprüft!
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        internal static bool IsValidDocumentFile(string file)
        {
            if (!IsValidFilename(file))
            {
                return false;
            }

            // Uses the extended list, so .XML is accepted here regardless of portal settings; the
            // extension is upper-cased to match the list entries.
            IList<string> knownExtensions = GetKnownExtensions(true);
            string extension = Helper.GetFileExtension(file).ToUpper();
            return knownExtensions.Contains(extension);
        }

        /// <summary>
        /// Prüft, ob das Verzeichnis zugriffsfähig ist und Zeichen vorhanden sind, die zu einem Fehler führen.
        /// Wenn das Verzeichnis verfügbar ist, werden die zur Verfügung stehenden Dokumente für die Belegeinsicht
        /// in der Liste ausgelesen.
        /// </summary>
        /// <param name="folder">Das auszulesende Verzeichnis</param>
        /// <param name="viewMode">Der aktuelle Viewmode.</param>
        internal CheckPfadResults CheckFolder(string folder, ViewMode viewMode, int idUser, bool NurZeichentest = false)
        {
            //Prüfung, ob tatsächlich ein Ordner vorhanden ist der in Verwendung ist
            if (!NurZeichentest && string.IsNullOrEmpty(folder))
            {
                // An empty folder is only rejected on a full check; the warning uses the caller's
                // viewMode.
                Helper.MsgBox("Es wurde kein Belegverzeichnis eingegeben." + Environment.NewLine + "Bitte tragen Sie dieses ein, oder wählen Sie ein Verzeichnis über den Datei-Explorer aus.",
                    MessageBoxIcon.Warning,
                    viewMode);
                return CheckPfadResults.FolderNotExists;
            }

            //prüfung auf ungültige Zeichen
            for (int i = 0; i < folder.Length; i++)
            {
                // Each character is checked on its own, and the first one outside ZulZeichenVB
                // ends the check with FolderNameInvalid and no message. Example: a folder name
                // containing '#' fails here, while C:\Belege\Eingang passes.
                string c = folder.Substring(i, 1);
                if (c.Equals(@"\"))
                {
                    continue;
                }
                if (!ZulZeichenVB.Contains(c))
                {
                    return CheckPfadResults.FolderNameInvalid;
                }
            }

            // With NurZeichentest, only the characters are checked, and FolderOk is returned
            // without touching the disk.
            if (!NurZeichentest)
            {
                if (new DirectoryInfo(folder).Exists)
                {
                    // Reading the folder replaces the current list and may rename files that
                    // contain disallowed characters before listing them.
                    ReadDocumentsFromFolder(folder, idUser);
                    // FolderIsEmpty means that no file with a known extension ended up in
                    // Documents.
                    if (Documents.Count == 0)
                    {
                        Helper.MsgBox($"Der gewählte Verzeichnis: '{folder}' enthält keine gültigen Belege.",
                               MessageBoxIcon.Warning,
                               viewMode);
                        return CheckPfadResults.FolderIsEmpty;
                    }
                }
                else
                {
                    Helper.MsgBox("Das Belegverzeichnis wurde nicht gefunden." + Environment.NewLine + "Bitte tragen Sie dieses ein, oder wählen Sie ein Verzeichnis über den Datei-Explorer aus.",
                                    MessageBoxIcon.Warning,
                                    viewMode);
                    return CheckPfadResults.FolderNotExists;
                }
            }
            return CheckPfadResults.FolderOk;

        }

        /// <summary>
        /// Liefert eine Liste mit Informationen zu den Dokumenten im übergebenen Verzeichnis, die
        /// zuvor in den BuRe Einstellungen zu diesem Verzeichnis persistiert wurden.
        /// </summary>
        /// <param name="iduser"></param>
        /// <param name="idmandant"></param>
        /// <param name="ordner"></param>
        /// <returns></returns>
        internal List<DocumentInfo> GetDocumentInformations(int iduser, int idmandant, string ordner)
        {
            // Loads the XML saved by PersistDocumentInformations for this user, client and folder.
            // No stored XML gives null, which SyncDocumentInformation treats as nothing to merge.
            string xml = DatabaseQuery.LoadMainList(iduser, idmandant, ordner);
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            return GenericXmlSerializer.DeserializeFromString<List<DocumentInfo>>(xml);
        }

        /// <summary>
        /// Speichert die Informationen der Dokumente im übergebenen Verzeichnis.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="viewMode"></param>
        /// <param name="idMandant"></param>
        /// <param name="ordner"></param>
        internal void PersistDocumentInformations(int idUser, ViewMode viewMode, int idMandant, string ordner)
        {
            // The whole current list is serialized, including entries that the filter hides, so
            // the stored flags follow whatever Documents holds at this moment.
            string xml = GenericXmlSerializer.SerializeToString(Documents);
            DatabaseQuery.SaveMainList(xml, idUser, idMandant, ordner);
        }

        /// <summary>
        /// Prüft, ob sich zum Beleg ein Archiveintrag in den Archivbüchern befindet.
        /// </summary>
        /// <param name="beleg"></param>
        /// <param name="idMandant"></param>
        /// <param name="archiveId"></param>
        /// <returns></returns>
        private bool ExistsInArchiveBook(string beleg, int idMandant, out int archiveId)
        {
            string strArchiveId = DatabaseQuery.GetARCID(beleg, idMandant);
            archiveId = int.Parse(strArchiveId);
            // An archive id of 0 from the query means there is no archive entry.
            return (archiveId != 0);
        }

        /// <summary>
        /// Liest die zu parsenden Dokumente ein, prüft, ob sie vorhanden sind und übergibt eine Liste
        /// mit Dokumenten an die private Dokumentenliste.
        /// </summary>
        /// <param name="documents"></param>
        /// <param name="idMandant"></param>
        /// <param name="showMessage"></param>
        /// <param name="hasArchivDocuments">Liefert true, wenn die zu parsenden Strings Archivdokumente enthielten. Wird kein Archivnummer gefunden, z. B. weil der zu prüfende String keine Archivnummer beinhaltet, so wird false retourniert.</param>
        /// <returns></returns>
        internal bool GetDocumentsFromInput(List<string> documents, int idMandant, bool showMessage, ref bool hasArchivDocuments)
        {
            // Previous entries are dropped, and positions restart at 1 for each call.
            Documents.Clear();

            bool sbaInstalled = false;
            int missedCount = 0;
            string name;
            string extension;
            // Counts the entries that took the SBAViewer branch; it is compared with
            // Documents.Count later to find out whether the input was SBA references only.
            int containsSbaDocuments = 0;
            // Die Prüfungen sind notwendig, da sie auch bei Aktualisierung der Liste ausgeführt werden.
            // Bei einer Aktualisierung haben die zu prüfen Strings keine Nachwirkung auf die Darstellung durch BuRe.
            if (DatabaseQuery.MandatorHasDMS(idMandant))
            {
                // The archive connection is only checked when the client has a DMS. Otherwise
                // sbaInstalled stays false, and strings not matched earlier go on to the
                // SmartConnect check.
                sbaInstalled = Helper.CheckArchivAngeschlossen();
            }

            int position = 0;
            // Each string takes the first matching branch, in this order: URL, path with a
            // backslash, SBA reference, Dw reference, archive number (only when the archive is
            // connected), SmartConnect reference. A string matching nothing is dropped without a
            // message. position counts only added entries, so they are numbered 1, 2, 3 without
            // gaps.
            foreach (string docName in documents)
            {
                if (Helper.IsUrl(docName))
                {
                    position++;
                    var info = new DocumentInfo
                    {
                        Name = docName,
                        FullName = docName,
                        Extension = string.Empty,
                        ViewStatus = ViewerType.WebBrowser,
                        Position = position,
                        Zugeordnet = false,
                        Dateisize = 0,
                        Erstelldatum = DateTime.Now,
                        Status = DocumentState.NichtVerarbeitet
                    };
                    Documents.Add(info);
                    // ListIndex is the index of the entry in Documents right after it was added.
                    info.ListIndex = Documents.IndexOf(info);
                }
                else
                if (docName.Contains(@"\") || docName.Contains(Path.DirectorySeparatorChar.ToString()))
                {
                    // A path containing a backslash that CheckPfad does not recognize is skipped
                    // here; it neither falls through to the later branches nor counts as missed.
                    bool dateiErkannt = Helper.CheckPfad(docName, out name, out extension);
                    if (dateiErkannt)
                    {
                        // XML invoices detected by Helper get the XInvoiceViewer; every other file
                        // gets the GdViewer.
                        ViewerType viewType = Helper.IsXRechnung(docName) || Helper.IsZugferdRechnung(docName) ? ViewerType.XInvoiceViewer : ViewerType.GdViewer;
                        position++;
                        var info = new DocumentInfo
                        {
                            Name = name,
                            FullName = docName,
                            Extension = extension,
                            ViewStatus = viewType,
                            Position = position,
                            Zugeordnet = false,
                            Dateisize = 0,
                            Erstelldatum = DateTime.Now,
                            Status = DocumentState.NichtVerarbeitet
                        };
                        Documents.Add(info);
                        info.ListIndex = Documents.IndexOf(info);
                    }
                }
                else if (Helper.CheckIsSBA(docName))
                {
                    containsSbaDocuments++;
                    position++;
                    var info = new DocumentInfo
                    {
                        Name = docName,
                        FullName = docName,
                        Extension = string.Empty,
                        ViewStatus = ViewerType.SBAViewer,
                        Position = position,
                        Zugeordnet = false,
                        Dateisize = 0,
                        Erstelldatum = DateTime.Now,
                        Status = DocumentState.NichtVerarbeitet
                    };
                    Documents.Add(info);
                    info.ListIndex = Documents.IndexOf(info);
                }
                else if (Helper.CheckIsDw(docName))
                {
                    position++;
                    var info = new DocumentInfo
                    {
                        Name = docName,
                        FullName = docName,
                        Extension = string.Empty,
                        ViewStatus = ViewerType.DwViewer,
                        Position = position,
                        Zugeordnet = false,
                        Dateisize = 0,
                        Erstelldatum = DateTime.Now,
                        Status = DocumentState.NichtVerarbeitet
                    };
                    Documents.Add(info);
                    info.ListIndex = Documents.IndexOf(info);
                }
                else if (sbaInstalled)
                {
                    // hasArchivDocuments is only set here, inside the connected-archive branch;
                    // otherwise the value passed in by the caller is kept.
                    hasArchivDocuments = true;
                    int archiveId;
                    // Numbers without an archive entry are counted in missedCount and reported
                    // after the loop.
                    bool isArchiveDocument = ExistsInArchiveBook(docName, idMandant, out archiveId);
                    if (isArchiveDocument)
                    {
                        position++;
                        var info = new DocumentInfo
                        {
                            Name = archiveId.ToString(),
                            FullName = "Archivnummer: " + docName.PadRight(12),
                            Extension = string.Empty,
                            ViewStatus = ViewerType.StarkeViewer,
                            Position = position,
                            Zugeordnet = false,
                            Dateisize = 0,
                            Erstelldatum = DateTime.Now,
                            Status = DocumentState.NichtVerarbeitet
                        };
                        Documents.Add(info);
                        info.ListIndex = Documents.IndexOf(info);

                    }
                    else
                    {
                        missedCount++;
                    }
                }
                else
                if (Helper.CheckIsSmartConnect(docName))
                {
                    // A reference whose document path name equals the fixed text
                    // Kanzlei-Rechnungsdokument opens in XInvoiceViewerXenon; any other opens in
                    // XmlViewer.
                    ViewerType viewType = DatabaseQuery.GetDokPfadNameByArchivNumber(docName) == "Kanzlei-Rechnungsdokument" ? ViewerType.XInvoiceViewerXenon : ViewerType.XmlViewer;
                    position++;
                    var info = new DocumentInfo
                    {
                        Name = docName,
                        FullName = docName,
                        Extension = string.Empty,
                        ViewStatus = viewType,
                        Position = position,
                        Zugeordnet = false,
                        Dateisize = 0,
                        Erstelldatum = DateTime.Now,
                        Status = DocumentState.NichtVerarbeitet
                    };
                    Documents.Add(info);
                    info.ListIndex = Documents.IndexOf(info);
                }
            }

            //Fehlerprüfung
            #region Records-Fehlerhandling
            bool blnResult = true;
            // Only the first matching case sets the message. Missing archive numbers still return
            // true while some entries remain. Example: with 3 archive numbers of which one is
            // missing, the message reads 1 von 3, because Documents.Count + missedCount = 2 + 1.
            string strMessage = string.Empty;
            if (hasArchivDocuments && !sbaInstalled)
            {
                strMessage = "Belege aus dem Archiv können nur angezeigt werden, wenn DALTETEC iDokument installiert wurde.";
                blnResult = false;
            }
            else
            if (hasArchivDocuments && missedCount > 0 && Documents.Count == 0)
            {
                strMessage = "Die zum Anzeigen übergebenen Belege sind nicht mehr vorhanden.";
                blnResult = false;
            }
            else
            if (hasArchivDocuments && missedCount > 0)
            {
                strMessage = string.Format("{0} von {1} Belegen sind nicht mehr vorhanden und können daher nicht angezeigt werden.",
                                        missedCount, Documents.Count + missedCount);
                blnResult = true;
            }
            else
            if (Documents.Count == 0)
            {
                strMessage = "Das zugeordnete Dokument kann nicht angezeigt werden.";
                blnResult = false;
            }
            else if (containsSbaDocuments == Documents.Count && !Helper.CheckIsSBAInstalledAndVersionOk())
            {
                // Applies only when every entry is an SBA reference. An empty list never gets
                // here, because the Documents.Count == 0 case comes first.
                strMessage = "Der Beleg kann nicht angezeigt werden.\nScannen - Buchen - Archivieren ist nicht mit der korrekten Version installiert.";
                blnResult = false;
            }

            // Without showMessage the result is still returned and only the warning is suppressed;
            // the warning always uses the DocumentsFromFolder mode.
            if (showMessage && !string.IsNullOrEmpty(strMessage))
            {
                Helper.MsgBox(strMessage, MessageBoxIcon.Warning, ViewMode.DocumentsFromFolder);
            }

            #endregion

            return blnResult;
        }

        /// <summary>
        /// Liest die Dokumente aus dem Archiv ein.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idMandant"></param>
        /// <param name="properties"></param>
        internal void ReadArchivDocuments(int idUser, int idMandant, ViewerProperties properties)
        {
            // Archive rows are mapped as follows: column 0 becomes the Name, and column 1 fills
            // both FullName (after a label) and Extension. Position is the 1-based row number.
            DataTable tbl = new DataTable();
            tbl = DatabaseQuery.GetArchivDocuments(idUser, idMandant, properties);

            Documents.Clear();

            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                var info = new DocumentInfo
                {
                    Name = tbl.Rows[i][0].ToString(),
                    FullName = "Archivnummer: " + tbl.Rows[i][1].ToString(),
                    Extension = tbl.Rows[i][1].ToString(),
                    Position = i + 1,
                    Zugeordnet = false,
                    Dateisize = 0,
                    Erstelldatum = DateTime.Now,
                    Status = DocumentState.NichtVerarbeitet,
                    ViewStatus = ViewerType.StarkeViewer
                };
                Documents.Add(info);
                info.ListIndex = Documents.IndexOf(info);

            }
            // Without forceUpdate, the positions from the loop above stay as they are unless a
            // Merken entry changes the list.
            UpdateDocumentList(properties);
        }

        internal void ReadDocumentsFromFolder(int idUser, int idMandant, ViewerProperties properties)
        {
            // The order matters: the folder is read first, then the stored flags are merged by
            // FullName, and then the positions are rebuilt with forceUpdate, so hidden entries get
            // Position 0.
            ReadDocumentsFromFolder(properties.Ordner, idUser);
            List<DocumentInfo> persitedDocuments = GetDocumentInformations(idUser, idMandant, properties.Ordner);
            SyncDocumentInformation(persitedDocuments);
            UpdateDocumentList(properties, true);
        }

        /// <summary>
        /// Liest die Dokumente im zugeordneten Verzeichnis ein.
        /// </summary>
        /// <param name="folder">Das einzulesende Verzeichnis</param>
        /// <param name="idUser"></param>
        internal void ReadDocumentsFromFolder(string folder, int idUser)
        {
            // GetFiles lists only the top directory; subfolders are ignored.
            var directory = new DirectoryInfo(folder);
            FileInfo[] fileList = directory.GetFiles();

            if (fileList.Length == 0)
            {
                Documents.Clear();
                return;
            }

            int position = 0;
            // XML files are only listed when the user has portal login or the XInvoiceViewerXenon
            // product is active.
            IList<string> knownExtensions = GetKnownExtensions(UserHasActivatedPortalLogin(idUser) || IsXInvoiceViewerXenonActivated);
            bool umbenannt = false;

            #region Umstellung der Dateien mit min. einem ungültigen Zeichen mit aktuell zulässigen Zeichen

            // Files with a disallowed character are renamed on disk before listing. Every such
            // character becomes an underscore, then the name passes through DateiNameDoppelt, and
            // the move only happens when that returns a non-empty name.
            foreach (FileInfo filename in fileList)
            {
                string name = filename.DirectoryName;
                string fn = filename.Name;
                bool ersetzt = false;

                for (int i = 0; i < filename.Name.Length; i++)
                {
                    string c = filename.Name.Substring(i, 1);
                    if (ZulZeichenVB.Contains(c))
                    {
                        continue;
                    }
                    // Replace swaps every occurrence of the character at once, so later
                    // occurrences of the same character change nothing more.
                    fn = fn.Replace(c, "_");
                    ersetzt = true;
                }
                if (!ersetzt)
                {
                    continue;
                }

                fn = new DateiNameDoppelt(fn, name, KlammerTyp.Klammer).DateinameNeu();
                if (fn.Length > 0)
                {
                    File.Move(filename.FullName, Path.Combine(name, fn));
                    umbenannt = true;
                }
            }

            #endregion

            if (umbenannt)
            {
                // The file list is read again, so that renamed files appear under their new names.
                fileList = directory.GetFiles();
            }

            // position advances for every file, including skipped ones. UpdateDocumentList with
            // forceUpdate later rewrites both ListIndex and Position.
            Documents.Clear();
            foreach (FileInfo file in fileList)
            {
                // FileInfo.Extension includes the dot, so .pdf upper-cased matches the .PDF entry.
                if (knownExtensions.Contains(file.Extension.ToUpper()))
                {
                    ViewerType viewType = ViewerType.GdViewer;
                    Documents.Add(new DocumentInfo
                    {
                        ListIndex = position,
                        Name = file.Name,
                        FullName = file.FullName,
                        Extension = file.Extension,
                        Position = position + 1,
                        Zugeordnet = false,
                        Dateisize = file.Length,
                        Erstelldatum = file.CreationTime,
                        Status = DocumentState.NichtVerarbeitet,
                        ViewStatus = viewType
                    });
                }

                position++;
            }
        }

        /// <summary>
        /// Synchronisiere die geladene Dokumentenliste mit den zu vorher vorhandenen Dokumentinformationen.
        /// </summary>
        /// <param name="persitedDocuments"></param>
        private void SyncDocumentInformation(List<DocumentInfo> persitedDocuments)
        {
            // Only the Zugeordnet flag is taken over, from the first stored entry with the same
            // FullName. Listed files without a stored entry keep false, and stored entries for
            // files that are gone are ignored.
            if (Documents.Count == 0 || persitedDocuments == null)
            {
                return;
            }
            //für alle Dokumente der Liste
            for (int i = 0; i < Documents.Count; i++)
            {
                string filename = Documents[i].FullName;

                for (int j = 0; j < persitedDocuments.Count; j++)
                {
                    //Für alle Dokumente der übergebenen Liste
                    bool ok = false;
                    // String equality here is case-sensitive, so a path that differs only in
                    // letter case does not match.
                    if (filename == persitedDocuments[j].FullName)
                    {
                        Documents[i].Zugeordnet = persitedDocuments[j].Zugeordnet;
                        ok = true;
                    }

                    if (ok)
                    {
                        break;
                    }
                }
            }
        }
      
        /// <summary>
        /// Aktualisiert die angezeigten Portionen der Dokumente in der Dokumentenliste.
        /// </summary>
        public void UpdateDocumentList(ViewerProperties properties)
        {
            // Not forced: positions are only rebuilt when a Merken entry changed the list.
            UpdateDocumentList(properties, false);
        }

        /// <summary>
        /// Aktualisiert die Angezeigten Portionen der Dokumente in der Dokumentenliste.
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="forceUpdate">Wenn forceUpdate=false, wird die Dokumentenliste nur bei Änderung des Status 
        /// eines Dokuments aktual.
        /// </param>
        private void UpdateDocumentList(ViewerProperties properties, bool forceUpdate)
        {
            bool wasChanged = false;

            //die soeben bearbeiteten Dokumente mit dem Zustand Merken kommen auf Zugeordnet
            #region Behandlung der mit 'Merken' markierten Dokumente
            for (int i = Documents.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards, so RemoveAt does not shift entries that are still to be
                // visited.
                if (Documents[i].Status != DocumentState.Merken)
                {
                    continue;
                }

                // Every Merken entry becomes assigned regardless of the filter. It is removed only
                // in archive mode or when files are moved, and only while the archive or the
                // OnlyNew view is shown.
                Documents[i].Status = DocumentState.Zugeordnet;
                Documents[i].Zugeordnet = true;

                if (properties.Archiv || properties.AnzeigenDatei == DocumentsToView.OnlyNew)
                {
                    wasChanged = true;
                    if (properties.Archiv || properties.BelegVerarbeiten == BelegVerarbeitung.Move)
                    {
                        Documents.RemoveAt(i);
                    }
                }
            }

            #endregion

            // Returns when no Merken entry affected the view and no rebuild was forced; positions
            // then stay as they were.
            if (!wasChanged && !forceUpdate)
            {
                return;
            }
            
            //Neu-aufbau der Liste (bei Ausführen, Zustand merken oder aktualisieren
            int position = 1;
            // Example with the OnlyNew filter and entries [new, assigned, new]: Position becomes
            // 1, 0, 2 and ListIndex becomes 0, 1, 2. Position 0 marks an entry that the filter
            // hides.
            foreach (DocumentInfo document in Documents)
            {
                document.ListIndex = Documents.IndexOf(document);
                if (AcceptDocument(document, properties))
                {
                    document.Position = position;
                    position++;
                }
                else
                {
                     document.Position = 0;
                }
            }
        }

        /// <summary>
        /// Prüft, ob das Dokument in die Dokumentenliste übernommen werden soll.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        public static bool AcceptDocument(DocumentInfo document, ViewerProperties properties)
        {
            if (document == null)
            {
                return false;
            }

            switch (properties.AnzeigenDatei)
            {
                case DocumentsToView.OnlyNew:
                    return !document.Zugeordnet;
                case DocumentsToView.OnlyDedicated:
                    return document.Zugeordnet;
                case DocumentsToView.All:
                    return true;
                default:
                    // Filter values not listed above hide every entry.
                    return false;
            }
        }
        #endregion

        #region private Methoden
        private static IList<string> GetKnownExtensions(bool extendKnownExtensions)
        {
            // Entries are upper case with a leading dot, so callers must upper-case the extension
            // before calling Contains.
            var knownExtensions = new List<string>() { ".BMP", ".GIF", ".ICO", ".JPG", ".JPEG", ".PNG", ".TIF", ".TIFF", ".WMF", ".PDF"};

            if (extendKnownExtensions)
            {
                // .XML is only added for the extended list; callers only use Contains, so its
                // place in the list does not matter.
                knownExtensions.Add(".XML");
            }
            knownExtensions.AddRange(new List<string>() { ".DOC", ".DOCX", ".DOCM", ".RTF", ".TXT" });
            return knownExtensions;
        }
        #endregion

        /// <summary>
        /// Result of CheckFolder; only FolderOk means the folder passed every check that was
        /// requested.
        /// </summary>
        internal enum CheckPfadResults
        {
            FolderOk,
            FolderIsEmpty,
            FolderNotExists,
            FolderNameInvalid
        }
    }
}
