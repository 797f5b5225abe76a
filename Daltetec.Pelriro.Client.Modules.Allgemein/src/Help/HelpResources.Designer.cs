using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Help
{
    /// <summary>
    /// Stark typisierte Ressourcenklasse für die Hilfe-Texte.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    public class HelpResources
    {
        #region ------------------ member ------------------

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        #endregion

        #region ------------------ constructors und destructors ------------------

        internal HelpResources()
        {
        }

        #endregion

        #region ------------------ eigene Properties ------------------

        /// <summary>
        /// ResourceManager-Instanz dieser Klasse.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Daltetec.Pelriro.Client.Modules.Allgemein.Help.HelpResources",
                                                      typeof(HelpResources).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Kultur für die Ressourcen-Suche.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        #endregion

        #region ------------------ Ressourcen ------------------

        public static string DorrinexCampusText_RichText
        {
            get { return GetResourceString("DorrinexCampusText_RichText"); }
        }

        public static string DorrinexCampusTitle_RichText
        {
            get { return GetResourceString("DorrinexCampusTitle_RichText"); }
        }

        public static string DorrinexKIAssistentText_RichText
        {
            get { return GetResourceString("DorrinexKIAssistentText_RichText"); }
        }

        public static string DorrinexKIAssistentTitle_RichText
        {
            get { return GetResourceString("DorrinexKIAssistentTitle_RichText"); }
        }

        public static string CalendarText2_RichText
        {
            get { return GetResourceString("CalendarText2_RichText"); }
        }

        public static string CalendarTitle_RichText
        {
            get { return GetResourceString("CalendarTitle_RichText"); }
        }

        public static string CopyrightText_RichText
        {
            get { return GetResourceString("CopyrightText_RichText"); }
        }

        public static string CopyrightTitle_RichText
        {
            get { return GetResourceString("CopyrightTitle_RichText"); }
        }

        public static string DatenbankText_Text
        {
            get { return GetResourceString("DatenbankText_Text"); }
        }

        public static string DonwloadCheck_NOk
        {
            get { return GetResourceString("DonwloadCheck_NOk"); }
        }

        public static string DownloadCheck_Cancel
        {
            get { return GetResourceString("DownloadCheck_Cancel"); }
        }

        public static string DownloadCheck_Error
        {
            get { return GetResourceString("DownloadCheck_Error"); }
        }

        public static string DownloadCheck_Missing
        {
            get { return GetResourceString("DownloadCheck_Missing"); }
        }

        public static string DownloadCheck_Missing1
        {
            get { return GetResourceString("DownloadCheck_Missing1"); }
        }

        public static string DownloadCheck_MissingMore
        {
            get { return GetResourceString("DownloadCheck_MissingMore"); }
        }

        public static string DownloadCheck_MissingVersion
        {
            get { return GetResourceString("DownloadCheck_MissingVersion"); }
        }

        public static string DownloadCheck_No_Available
        {
            get { return GetResourceString("DownloadCheck_No_Available"); }
        }

        public static string DownloadCheck_Ok
        {
            get { return GetResourceString("DownloadCheck_Ok"); }
        }

        public static string DownloadCheck_Old
        {
            get { return GetResourceString("DownloadCheck_Old"); }
        }

        public static string DownloadCheck_SRPelriro_Client
        {
            get { return GetResourceString("DownloadCheck_SRPelriro_Client"); }
        }

        public static string DownloadCheck_SRPelriro_Server
        {
            get { return GetResourceString("DownloadCheck_SRPelriro_Server"); }
        }

        public static string DownloadCheck_Title
        {
            get { return GetResourceString("DownloadCheck_Title"); }
        }

        public static string ErrorSaveText_RichText
        {
            get { return GetResourceString("ErrorSaveText_RichText"); }
        }

        public static string ErrorSaveTitle_RichText
        {
            get { return GetResourceString("ErrorSaveTitle_RichText"); }
        }

        public static string ErrorSendText_RichText
        {
            get { return GetResourceString("ErrorSendText_RichText"); }
        }

        public static string ErrorSendTitle_RichText
        {
            get { return GetResourceString("ErrorSendTitle_RichText"); }
        }

        public static string HelpFileEndung
        {
            get { return GetResourceString("HelpFileEndung"); }
        }

        public static string HelpText2_RichText
        {
            get { return GetResourceString("HelpText2_RichText"); }
        }

        public static string HelpTitle_RichText
        {
            get { return GetResourceString("HelpTitle_RichText"); }
        }

        public static string HelpWikiText2_RichText
        {
            get { return GetResourceString("HelpWikiText2_RichText"); }
        }

        public static string HelpWikiTitle_RichText
        {
            get { return GetResourceString("HelpWikiTitle_RichText"); }
        }

        public static string InternalPath
        {
            get { return GetResourceString("InternalPath"); }
        }

        public static string LeftHeader
        {
            get { return GetResourceString("LeftHeader"); }
        }

        public static string LeftSubHeader
        {
            get { return GetResourceString("LeftSubHeader"); }
        }

        public static string LinkSupport
        {
            get { return GetResourceString("LinkSupport"); }
        }

        public static string LinkSupportKalender
        {
            get { return GetResourceString("LinkSupportKalender"); }
        }

        public static string LinkUpdate
        {
            get { return GetResourceString("LinkUpdate"); }
        }

        public static string Lizenz_Text
        {
            get { return GetResourceString("Lizenz_Text"); }
        }

        public static string LizenzAddOnDocuments_Text
        {
            get { return GetResourceString("LizenzAddOnDocuments_Text"); }
        }

        public static string LizenzAddOnProducts_Text
        {
            get { return GetResourceString("LizenzAddOnProducts_Text"); }
        }

        public static string LizenzCustomGroup_Text
        {
            get { return GetResourceString("LizenzCustomGroup_Text"); }
        }

        public static string LizenzModule_Text
        {
            get { return GetResourceString("LizenzModule_Text"); }
        }

        public static string Lizenzverwaltung_Text
        {
            get { return GetResourceString("Lizenzverwaltung_Text"); }
        }

        public static string pflegeschreibenBezeichnung
        {
            get { return GetResourceString("pflegeschreibenBezeichnung"); }
        }

        public static string pflegeschreibenEndung
        {
            get { return GetResourceString("pflegeschreibenEndung"); }
        }

        public static string pflegeschreibenFilter
        {
            get { return GetResourceString("pflegeschreibenFilter"); }
        }

        public static string PflegeschreibenText_RichText
        {
            get { return GetResourceString("PflegeschreibenText_RichText"); }
        }

        public static string pflegeschreibenTitel
        {
            get { return GetResourceString("pflegeschreibenTitel"); }
        }

        public static string PflegeschreibenTitle_RichText
        {
            get { return GetResourceString("PflegeschreibenTitle_RichText"); }
        }

        public static string RegistryKey
        {
            get { return GetResourceString("RegistryKey"); }
        }

        public static string RightHeader
        {
            get { return GetResourceString("RightHeader"); }
        }

        public static string RightSubHeader
        {
            get { return GetResourceString("RightSubHeader"); }
        }

        public static string SupportText2_RichText
        {
            get { return GetResourceString("SupportText2_RichText"); }
        }

        public static string SupportTitle_RichText
        {
            get { return GetResourceString("SupportTitle_RichText"); }
        }

        public static string Systeminfo_Text
        {
            get { return GetResourceString("Systeminfo_Text"); }
        }

        public static string UhdBaseUrl
        {
            get { return GetResourceString("UhdBaseUrl"); }
        }

        public static string UpdateText_RichText
        {
            get { return GetResourceString("UpdateText_RichText"); }
        }

        public static string UpdateTitle_RichText
        {
            get { return GetResourceString("UpdateTitle_RichText"); }
        }

        public static string UserHelpDeskText_RichText
        {
            get { return GetResourceString("UserHelpDeskText_RichText"); }
        }

        public static string UserHelpDeskTitle_RichText
        {
            get { return GetResourceString("UserHelpDeskTitle_RichText"); }
        }

        public static string VersionText_Text
        {
            get { return GetResourceString("VersionText_Text"); }
        }

        public static string ZertifikatText_RichText
        {
            get { return GetResourceString("ZertifikatText_RichText"); }
        }

        public static string ZertifikatTitle_RichText
        {
            get { return GetResourceString("ZertifikatTitle_RichText"); }
        }

        #endregion

        #region ------------------ private Funktionen ------------------

        /// <summary>
        /// Liefert den Ressourcen-Text zum Schlüssel in der eingestellten Kultur.
        /// </summary>
        /// <param name="sKey"></param>
        /// <returns></returns>
        private static string GetResourceString(string sKey)
        {
            return ResourceManager.GetString(sKey, resourceCulture);
        }

        #endregion
    }
}
