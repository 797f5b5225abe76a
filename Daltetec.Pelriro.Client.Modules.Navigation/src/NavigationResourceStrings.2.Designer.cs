namespace Daltetec.Pelriro.Client.Modules.Navigation {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde automatisch von der Klasse StronglyTypedResourceBuilder
    // -Klasse über ein Tool wie ResGen oder Visual Studio generiert.
    // Um die Datei zu aktualisieren, bearbeiten Sie die ".ResX"-Datei und führen Sie ResGen
    // (mit der Option /str) erneut aus oder erstellen Sie Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class NavigationResourceStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NavigationResourceStrings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Daltetec.Pelriro.Client.Modules.Navigation.NavigationResourceStrings", typeof(NavigationResourceStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle Filter zurücksetzen ähnelt.
        /// </summary>
        public static string ButtonText_RestoreDefault {
            get {
                return ResourceManager.GetString("ButtonText_RestoreDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filtergruppe anwenden ähnelt.
        /// </summary>
        public static string ContextMenu_ApplyFilterGroup {
            get {
                return ResourceManager.GetString("ContextMenu_ApplyFilterGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Archivieren ähnelt.
        /// </summary>
        public static string ContextMenu_Archive {
            get {
                return ResourceManager.GetString("ContextMenu_Archive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopieren ähnelt.
        /// </summary>
        public static string ContextMenu_Copy {
            get {
                return ResourceManager.GetString("ContextMenu_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hierhin kopieren ähnelt.
        /// </summary>
        public static string ContextMenu_CopyHere {
            get {
                return ResourceManager.GetString("ContextMenu_CopyHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausschneiden ähnelt.
        /// </summary>
        public static string ContextMenu_Cut {
            get {
                return ResourceManager.GetString("ContextMenu_Cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen ähnelt.
        /// </summary>
        public static string ContextMenu_Delete {
            get {
                return ResourceManager.GetString("ContextMenu_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strg + Entf ähnelt.
        /// </summary>
        public static string ContextMenu_Delete_Shortcut {
            get {
                return ResourceManager.GetString("ContextMenu_Delete_Shortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Als OpenOfficeDokument speichern ähnelt.
        /// </summary>
        public static string ContextMenu_Document {
            get {
                return ResourceManager.GetString("ContextMenu_Document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Als E-Mail versenden ähnelt.
        /// </summary>
        public static string ContextMenu_EMail {
            get {
                return ResourceManager.GetString("ContextMenu_EMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hierhin Verknüpfen ähnelt.
        /// </summary>
        public static string ContextMenu_LinkHere {
            get {
                return ResourceManager.GetString("ContextMenu_LinkHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Neu ähnelt.
        /// </summary>
        public static string ContextMenu_New {
            get {
                return ResourceManager.GetString("ContextMenu_New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Öffnen ähnelt.
        /// </summary>
        public static string ContextMenu_Open {
            get {
                return ResourceManager.GetString("ContextMenu_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einfügen ähnelt.
        /// </summary>
        public static string ContextMenu_Paste {
            get {
                return ResourceManager.GetString("ContextMenu_Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verknüpfung einfügen ähnelt.
        /// </summary>
        public static string ContextMenu_PasteLink {
            get {
                return ResourceManager.GetString("ContextMenu_PasteLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Als PDF Dokument speichern ähnelt.
        /// </summary>
        public static string ContextMenu_PDF {
            get {
                return ResourceManager.GetString("ContextMenu_PDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eigenschaften ähnelt.
        /// </summary>
        public static string ContextMenu_Properties {
            get {
                return ResourceManager.GetString("ContextMenu_Properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Register ähnelt.
        /// </summary>
        public static string ContextMenu_Register {
            get {
                return ResourceManager.GetString("ContextMenu_Register", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Inhalt ähnelt.
        /// </summary>
        public static string ContextMenu_RegisterContent {
            get {
                return ResourceManager.GetString("ContextMenu_RegisterContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzeige ähnelt.
        /// </summary>
        public static string ContextMenu_RegisterShow {
            get {
                return ResourceManager.GetString("ContextMenu_RegisterShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reihenfolge ähnelt.
        /// </summary>
        public static string ContextMenu_RegisterSort {
            get {
                return ResourceManager.GetString("ContextMenu_RegisterSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument freigeben ähnelt.
        /// </summary>
        public static string ContextMenu_ReleaseDocument {
            get {
                return ResourceManager.GetString("ContextMenu_ReleaseDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Umbenennen ähnelt.
        /// </summary>
        public static string ContextMenu_Rename {
            get {
                return ResourceManager.GetString("ContextMenu_Rename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alt + Strg + Entf ähnelt.
        /// </summary>
        public static string ContextMenu_Rename_ShortCut {
            get {
                return ResourceManager.GetString("ContextMenu_Rename_ShortCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speichern ähnelt.
        /// </summary>
        public static string ContextMenu_Save {
            get {
                return ResourceManager.GetString("ContextMenu_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Senden an ähnelt.
        /// </summary>
        public static string ContextMenu_SendTo {
            get {
                return ResourceManager.GetString("ContextMenu_SendTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es wurden keine Mindanter gefunden ähnelt.
        /// </summary>
        public static string CreateCompany_NoLicence_Text {
            get {
                return ResourceManager.GetString("CreateCompany_NoLicence_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für die Angelegten Mandanten sind keine freien Lizenzen
        ///vorhanden. ähnelt.
        /// </summary>
        public static string CreateCompany_NoLicenceCompanies_Text {
            get {
                return ResourceManager.GetString("CreateCompany_NoLicenceCompanies_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für die verfügbaren Büros sind keine freien Lizenzen
        ///vorhanden. ähnelt.
        /// </summary>
        public static string CreateCompany_NoLicenceOffices_Text {
            get {
                return ResourceManager.GetString("CreateCompany_NoLicenceOffices_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mindanten in der Option konnten keinem Benutzer zugeteilt
        ///werden. ähnelt.
        /// </summary>
        public static string CreateCompany_NoPermittionCompanies_Text {
            get {
                return ResourceManager.GetString("CreateCompany_NoPermittionCompanies_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für den angelegten Mandanten sind keine freien Büros verhanden. ähnelt.
        /// </summary>
        public static string CreateCompany_NoPermittionOffices_Text {
            get {
                return ResourceManager.GetString("CreateCompany_NoPermittionOffices_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die angegebene Vorlage existiert nicht. ähnelt.
        /// </summary>
        public static string DialogMsg_TemplateExists {
            get {
                return ResourceManager.GetString("DialogMsg_TemplateExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exakte oder vollständige Übereinstimmung ähnelt.
        /// </summary>
        public static string DialogText_CaseSensitiv {
            get {
                return ResourceManager.GetString("DialogText_CaseSensitiv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die In dieser Option können keine Namen für das Register geändert werden. ähnelt.
        /// </summary>
        public static string DialogText_ChangeYear {
            get {
                return ResourceManager.GetString("DialogText_ChangeYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll das Dokument &apos;{0}&apos; gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteDocument {
            get {
                return ResourceManager.GetString("DialogText_DeleteDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll die Verknüpfung &apos;{0}&apos; auf eine externe Datei gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteExternalLink {
            get {
                return ResourceManager.GetString("DialogText_DeleteExternalLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll die Verknüpfung &apos;{0}&apos; auf das Dokument &apos;{1}&apos; gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteLink {
            get {
                return ResourceManager.GetString("DialogText_DeleteLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Dokument &apos;{0}&apos; wurde bereits von Ihnen freigegeben. Das Löschen von freigegebenen Dokumenten wird nicht empfohlen. Soll das Dokument &apos;{0}&apos; trotzdem gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteOwnDocumentReleased {
            get {
                return ResourceManager.GetString("DialogText_DeleteOwnDocumentReleased", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll das Register &apos;{0}&apos; gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteRegister {
            get {
                return ResourceManager.GetString("DialogText_DeleteRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll das freigegebene Dokument &apos;{0}&apos; gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteReleasedDocument {
            get {
                return ResourceManager.GetString("DialogText_DeleteReleasedDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll der {0} &apos;{1}&apos; gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteReleasedDocument_Single {
            get {
                return ResourceManager.GetString("DialogText_DeleteReleasedDocument_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Dokument &apos;{0}&apos; wurde bereits von einem anderen Benutzer freigegeben. Das Löschen von freigegebenen Dokumenten wird nicht empfohlen. Soll das Dokument &apos;{0}&apos; trotzdem gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteReleasedFromOther {
            get {
                return ResourceManager.GetString("DialogText_DeleteReleasedFromOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll die Vorlage &apos;{0}&apos; gelöscht werden? ähnelt.
        /// </summary>
        public static string DialogText_DeleteTemplate {
            get {
                return ResourceManager.GetString("DialogText_DeleteTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nach einem Fehler beim Schließen der Software konnten Dokumente nicht aktualisiert werden. Die Dokumente wurden entfernt. Die Software muss erneut gestartet werden. Dieser Fehler kann mögliche Ursachen in nicht gelöschten Windows-Sitzungsdateien haben. ähnelt.
        /// </summary>
        public static string DialogText_ErrorClosingAppWhileDeleting {
            get {
                return ResourceManager.GetString("DialogText_ErrorClosingAppWhileDeleting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Filter wurden auf die Struktur des zuvor ausgewählten Registers angewendet. ähnelt.
        /// </summary>
        public static string DialogText_FilterAppliedToStructure {
            get {
                return ResourceManager.GetString("DialogText_FilterAppliedToStructure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Name für diese Filtergruppe existiert bereits. ähnelt.
        /// </summary>
        public static string DialogText_FilterGroupAlreadyExists {
            get {
                return ResourceManager.GetString("DialogText_FilterGroupAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vollständige Dateinamen ohne Wildcards ähnelt.
        /// </summary>
        public static string DialogText_FullMatchSearch {
            get {
                return ResourceManager.GetString("DialogText_FullMatchSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ihre Berechtigungen reichen nicht aus, um das Dokument &apos;{0}&apos; zu speichern ähnelt.
        /// </summary>
        public static string DialogText_InsufficientPermissionsForDocument {
            get {
                return ResourceManager.GetString("DialogText_InsufficientPermissionsForDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ihre Berechtigungen reichen nicht aus, um die Dokumente {0} zu speichern ähnelt.
        /// </summary>
        public static string DialogText_InsufficientPermissionsForDocuments {
            get {
                return ResourceManager.GetString("DialogText_InsufficientPermissionsForDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Navigation wird aktualisiert, damit Änderungen wieder sichtbar werden. ähnelt.
        /// </summary>
        public static string DialogText_ItemToEmptyString {
            get {
                return ResourceManager.GetString("DialogText_ItemToEmptyString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Anzahl der Fenster für Visual Controls überschreitet das Limit. Benutzen sie das Dockfenster Management-Captuere-Work um offnende Visual Controls zu schließen und danach probieren sie nocheinmal ähnelt.
        /// </summary>
        public static string DialogText_MaxGdiObjectsReached {
            get {
                return ResourceManager.GetString("DialogText_MaxGdiObjectsReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Optionen können nur in die Bereiche Aktiv und Inaktiv kopiert Werden. ähnelt.
        /// </summary>
        public static string DialogText_Options {
            get {
                return ResourceManager.GetString("DialogText_Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Einfügen kann hier nicht ausgeführt werden. ähnelt.
        /// </summary>
        public static string DialogText_Paste {
            get {
                return ResourceManager.GetString("DialogText_Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sie haben nicht die erforderlichen Berechtigungen, um in dieses Register einzufügen ähnelt.
        /// </summary>
        public static string DialogText_Paste_NoPermission {
            get {
                return ResourceManager.GetString("DialogText_Paste_NoPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Register &apos;{0}&apos; befindet sich bereits im aktuellen Ordner. Sie können es nicht mehrfach im selben Ordner platzieren. ähnelt.
        /// </summary>
        public static string DialogText_Paste_SingleInstance {
            get {
                return ResourceManager.GetString("DialogText_Paste_SingleInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einfügen nur im selben Register möglich. ähnelt.
        /// </summary>
        public static string DialogText_Paste_WrongParent {
            get {
                return ResourceManager.GetString("DialogText_Paste_WrongParent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Einfügen von Dokumenten zwischen Jahren ist nicht möglich ähnelt.
        /// </summary>
        public static string DialogText_Paste_WrongYear {
            get {
                return ResourceManager.GetString("DialogText_Paste_WrongYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dieses Register hat bereits eine Filtergruppe angewendet. ähnelt.
        /// </summary>
        public static string DialogText_RegisterHasAlreadyFilterGroupApplied {
            get {
                return ResourceManager.GetString("DialogText_RegisterHasAlreadyFilterGroupApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das ausgewählte freigegebene Dokument konnte nicht geöffnet werden. Die Datei wurde nicht bearbeitet. ähnelt.
        /// </summary>
        public static string DialogText_ReleasedDocumentNotStartable {
            get {
                return ResourceManager.GetString("DialogText_ReleasedDocumentNotStartable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll das Dokument &apos;{0}&apos; freigegeben werden? ähnelt.
        /// </summary>
        public static string DialogText_ReleaseDocument {
            get {
                return ResourceManager.GetString("DialogText_ReleaseDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Soll der {0} &apos;{1}&apos; freigegeben werden? ähnelt.
        /// </summary>
        public static string DialogText_ReleaseDocument_Single {
            get {
                return ResourceManager.GetString("DialogText_ReleaseDocument_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Benutzerdefinierten Filter werden gelöscht. ähnelt.
        /// </summary>
        public static string DialogText_RestoreDefaultFilterGroups {
            get {
                return ResourceManager.GetString("DialogText_RestoreDefaultFilterGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nach folgender Zeichenkette suchen: ähnelt.
        /// </summary>
        public static string DialogText_SearchFor {
            get {
                return ResourceManager.GetString("DialogText_SearchFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument anlegen ähnelt.
        /// </summary>
        public static string DialogTitle_AddDocument {
            get {
                return ResourceManager.GetString("DialogTitle_AddDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Register anlegen ähnelt.
        /// </summary>
        public static string DialogTitle_AddRegister {
            get {
                return ResourceManager.GetString("DialogTitle_AddRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anwenden der Filtergruppen ähnelt.
        /// </summary>
        public static string DialogTitle_ApplyFilter {
            get {
                return ResourceManager.GetString("DialogTitle_ApplyFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mdanten anlegen nicht möglich ähnelt.
        /// </summary>
        public static string DialogTitle_CanNotCreateCompany {
            get {
                return ResourceManager.GetString("DialogTitle_CanNotCreateCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen ähnelt.
        /// </summary>
        public static string DialogTitle_Delete {
            get {
                return ResourceManager.GetString("DialogTitle_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Echec de dénombrement ähnelt.
        /// </summary>
        public static string DialogTitle_ErrorClosingAppWhileDeleting {
            get {
                return ResourceManager.GetString("DialogTitle_ErrorClosingAppWhileDeleting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Jahr wählen ähnelt.
        /// </summary>
        public static string DialogTitle_FillYear {
            get {
                return ResourceManager.GetString("DialogTitle_FillYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Navigation vollständig aktualisieren? ähnelt.
        /// </summary>
        public static string DialogTitle_ItemToEmptyString {
            get {
                return ResourceManager.GetString("DialogTitle_ItemToEmptyString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumente waren zu anzeigen nicht möglich ähnelt.
        /// </summary>
        public static string DialogTitle_MaxGdiObjectsReached {
            get {
                return ResourceManager.GetString("DialogTitle_MaxGdiObjectsReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Dokument konnte nicht geöffnet werden. ähnelt.
        /// </summary>
        public static string DialogTitle_OpenDocument {
            get {
                return ResourceManager.GetString("DialogTitle_OpenDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hier einfügen ähnelt.
        /// </summary>
        public static string DialogTitle_Paste {
            get {
                return ResourceManager.GetString("DialogTitle_Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Als Verknüpfung einfügen ähnelt.
        /// </summary>
        public static string DialogTitle_PasteLink {
            get {
                return ResourceManager.GetString("DialogTitle_PasteLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument nicht startbar ähnelt.
        /// </summary>
        public static string DialogTitle_ReleasedDocumentNotStartable {
            get {
                return ResourceManager.GetString("DialogTitle_ReleasedDocumentNotStartable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument freigeben ähnelt.
        /// </summary>
        public static string DialogTitle_ReleaseDocument {
            get {
                return ResourceManager.GetString("DialogTitle_ReleaseDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle Filter zurücksetzen ähnelt.
        /// </summary>
        public static string DialogTitle_RestoreDefaultFilterGroups {
            get {
                return ResourceManager.GetString("DialogTitle_RestoreDefaultFilterGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Suchen nach ähnelt.
        /// </summary>
        public static string DialogTitle_Search {
            get {
                return ResourceManager.GetString("DialogTitle_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlage nicht vorhanden ähnelt.
        /// </summary>
        public static string DialogTitle_TemplateExists {
            get {
                return ResourceManager.GetString("DialogTitle_TemplateExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für die gewünschte Operation konnten keine Jahre ermittelt werden. ähnelt.
        /// </summary>
        public static string ErrorMessage_UnparsableYear {
            get {
                return ResourceManager.GetString("ErrorMessage_UnparsableYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für die gewünschte Operation konnte das angegebene Jahr nicht ermittelt werden. ähnelt.
        /// </summary>
        public static string ErrorMessage_YearDoesNotExit {
            get {
                return ResourceManager.GetString("ErrorMessage_YearDoesNotExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Standardfiltergruppen ähnelt.
        /// </summary>
        public static string GroupHeader_StandardFilterGroup {
            get {
                return ResourceManager.GetString("GroupHeader_StandardFilterGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Benutzerdefinierte Filtergruppen ähnelt.
        /// </summary>
        public static string GroupHeader_UserDefinedFilterGroup {
            get {
                return ResourceManager.GetString("GroupHeader_UserDefinedFilterGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es wurden keine vergleichbaren Jahre gefunden ähnelt.
        /// </summary>
        public static string Jahresauswahl_KeineJahreVorhanden_Text {
            get {
                return ResourceManager.GetString("Jahresauswahl_KeineJahreVorhanden_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximal {0} Eintrag ähnelt.
        /// </summary>
        public static string Jahresauswahl_MaxAnzahlJahre {
            get {
                return ResourceManager.GetString("Jahresauswahl_MaxAnzahlJahre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mischzustand aus vorgetragenen und nicht vorgetragenen Jahren ähnelt.
        /// </summary>
        public static string Jahresauswahl_MehrfachauswahlNichtVorgetragen_Text {
            get {
                return ResourceManager.GetString("Jahresauswahl_MehrfachauswahlNichtVorgetragen_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 15 ähnelt.
        /// </summary>
        public static string Jahresauswahl_TextAnzeigeBreite {
            get {
                return ResourceManager.GetString("Jahresauswahl_TextAnzeigeBreite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die , ähnelt.
        /// </summary>
        public static string Jahresauswahl_Trennzeichen {
            get {
                return ResourceManager.GetString("Jahresauswahl_Trennzeichen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die , ähnelt.
        /// </summary>
        public static string Jahresauswahl_Ueberlauf {
            get {
                return ResourceManager.GetString("Jahresauswahl_Ueberlauf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Navigation wird initialisiert ähnelt.
        /// </summary>
        public static string LoadingFolderStructure_BusyText {
            get {
                return ResourceManager.GetString("LoadingFolderStructure_BusyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumente-DMS ähnelt.
        /// </summary>
        public static string MessageBoxDialogTitle {
            get {
                return ResourceManager.GetString("MessageBoxDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diese Datei wurde durch eine neuere Release Version ausgetauscht, möchten Sie diese Version öffnen? ähnelt.
        /// </summary>
        public static string ObsoleteDocumentDialog_Text {
            get {
                return ResourceManager.GetString("ObsoleteDocumentDialog_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PELRIRO Verfahrensverzeichnis ähnelt.
        /// </summary>
        public static string ObsoleteDocumentDialog_Title {
            get {
                return ResourceManager.GetString("ObsoleteDocumentDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wenn Sie möchten, dass alle geöffneten Dokumente immer wieder eingeblendet werden sollen gelangen Sie über diesen Link wieder zur normalen Anzeige. ähnelt.
        /// </summary>
        public static string RecentDocuments_ButtonPinned_ToolTipDescription {
            get {
                return ResourceManager.GetString("RecentDocuments_ButtonPinned_ToolTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zur normalen Anzeige gelangen ähnelt.
        /// </summary>
        public static string RecentDocuments_ButtonPinned_ToolTipTitle {
            get {
                return ResourceManager.GetString("RecentDocuments_ButtonPinned_ToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Geöffnet im ähnelt.
        /// </summary>
        public static string RecentDocuments_LeftHeader {
            get {
                return ResourceManager.GetString("RecentDocuments_LeftHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zuletzt geöffnet ähnelt.
        /// </summary>
        public static string RecentDocuments_RightHeader {
            get {
                return ResourceManager.GetString("RecentDocuments_RightHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument wurde durch anderes Register veröffentlicht ähnelt.
        /// </summary>
        public static string ReleaseType_ReleasedFromOther_Text {
            get {
                return ResourceManager.GetString("ReleaseType_ReleasedFromOther_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mandanten ähnelt.
        /// </summary>
        public static string StructureTemplateType_Company_Text {
            get {
                return ResourceManager.GetString("StructureTemplateType_Company_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Büro ähnelt.
        /// </summary>
        public static string StructureTemplateType_Office_Text {
            get {
                return ResourceManager.GetString("StructureTemplateType_Office_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Struktur nicht erstellt ähnelt.
        /// </summary>
        public static string StructureYearNotExistsCaption {
            get {
                return ResourceManager.GetString("StructureYearNotExistsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es konnte keine Struktur angelegt werden, da das gewünschte Jahr nicht vorhanden war. ähnelt.
        /// </summary>
        public static string StructureYearNotExistsMessage {
            get {
                return ResourceManager.GetString("StructureYearNotExistsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diese Struktur möchten Sie am aktuellen Objekt anlegen? ähnelt.
        /// </summary>
        public static string TemplateStructureSelectionIntro_Text {
            get {
                return ResourceManager.GetString("TemplateStructureSelectionIntro_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Struktur anlegen ähnelt.
        /// </summary>
        public static string TemplateStructureSelectionTitle_Text {
            get {
                return ResourceManager.GetString("TemplateStructureSelectionTitle_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopie von ähnelt.
        /// </summary>
        public static string Text_CopyOf {
            get {
                return ResourceManager.GetString("Text_CopyOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokumente-DMS ähnelt.
        /// </summary>
        public static string Text_FolderStructure {
            get {
                return ResourceManager.GetString("Text_FolderStructure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verknüpfung zu ähnelt.
        /// </summary>
        public static string Text_LinkOf {
            get {
                return ResourceManager.GetString("Text_LinkOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Suchen ähnelt.
        /// </summary>
        public static string Text_Search {
            get {
                return ResourceManager.GetString("Text_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nicht vorgetragene Jahre ähnelt.
        /// </summary>
        public static string ToolTipText_NichtVorgetragen {
            get {
                return ResourceManager.GetString("ToolTipText_NichtVorgetragen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für den aktuellen Mandanten anlegen ähnelt.
        /// </summary>
        public static string UseCurrentCompanyStructure_Text {
            get {
                return ResourceManager.GetString("UseCurrentCompanyStructure_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Für das aktuelle Büro anlegen ähnelt.
        /// </summary>
        public static string UseCurrentOfficeStructure_Text {
            get {
                return ResourceManager.GetString("UseCurrentOfficeStructure_Text", resourceCulture);
            }
        }
    }
}
