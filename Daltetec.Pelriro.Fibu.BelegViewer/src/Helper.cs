/*
 * Static helpers for the document viewer, grouped by task. Some classify a document reference:
 * URL, e-invoice, the UA: and Dw: prefixes, or a Guid. Others read configured paths and check that
 * the archive is configured, registered as a COM class and accepts the current user's login. Form
 * size and position are stored as XML per user, view mode and mandator through DatabaseQuery, and
 * message boxes get a caption that follows the view mode. Both e-invoice checks share one lazily
 * created EInvoiceHelper. The archive checks run in a fixed order: configuration, then COM
 * registration, then a test login.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using ArchivPlusStarke;

using SBA.ArchiveConnector;
using SBA.Record.Interface;

using Daltetec.Pelriro.Sys.Common.Resources;
using Daltetec.Pelriro.Utils;

using WAC.Applications.Global.Base;
using WAC.Applications.Global.Base.Xml;
using Daltetec.Pelriro.Utils.IO;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  internal static class Helper
  {
    /// <summary>
    /// Compared with the configured DMS class name in ArchivInSRP; the archive counts as configured
    /// only on an exact, case-sensitive match.
    /// </summary>
    private const string ArchivValue = "DALTETEC2STDMS.STDMSAPP";

    /// <summary>
    /// Created on first access through EInvoiceHelperClass and then reused for every later
    /// e-invoice check.
    /// </summary>
    private static EInvoiceHelper _eInvoiceHelper;

    #region DLL-Import

    [DllImport("srpsystools.dll", ExactSpelling = false, CharSet = CharSet.Ansi)]
    private static extern ulong StringCrossFootRD(int key, int lengthD, StringBuilder testD, StringBuilder textH);

    [DllImport("srpsystools.dll", ExactSpelling = false, CharSet = CharSet.Ansi)]
    private static extern ulong StringCrossFootRH(int key, int lengthD, StringBuilder testD, StringBuilder textH);

    /// <summary>
    /// Win32 INI reader used by IniReadValue; it fills retVal and falls back to def when the key is
    /// missing.
    /// </summary>
    [DllImport("kernel32")]
    private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

    #endregion DLL-Import

    internal static EInvoiceHelper EInvoiceHelperClass
    {
      get { return _eInvoiceHelper ??= new EInvoiceHelper();}
    }

    /// <summary>
    /// Both out values are set to empty before the existence check, so callers get non-null strings
    /// even when false is returned. For C:\a\b.pdf the results are b.pdf and .pdf.
    /// </summary>
    internal static bool CheckPfad(string filename, out string name, out string extension)
    {
      name = string.Empty;
      extension = string.Empty;
      if (!File.Exists(filename)) return false;

      var file = new FileInfo(filename);
      name = file.Name;
      extension = file.Extension;
      return true;
    }

    /// <summary>
    /// art 1 and art 2 read different resource strings and take 25 characters from offsets 2 and 4
    /// of the converted text. The converted text must therefore hold at least 27 or 29 characters,
    /// or Substring throws. Any other art, or an empty resource, shows a message and still returns
    /// an empty string.
    /// </summary>
    internal static string GetGdViewerLizenz(int art)
    {
      string result = string.Empty;
      switch (art)
      {
        case 1:
          {
            var input = ResourceManager.GetString(StringConst.GDViewer);
            if (!string.IsNullOrEmpty(input))
            {
              var test = new StringBuilder(input);
              var ergebnis = new StringBuilder(input);
              // The return value is discarded; the converted text is read back from ergebnis.
              _ = StringCrossFootRD(5, input.Length, test, ergebnis);
              result = ergebnis.ToString();
              result = result.Substring(2, 25);
            }
            break;
          }
        case 2:
          {
            var input = ResourceManager.GetString(StringConst.UNI);
            if (!string.IsNullOrEmpty(input))
            {
              var test = new StringBuilder(input);
              var ergebnis = new StringBuilder(input);
              _ = StringCrossFootRD(5, input.Length, test, ergebnis);
              result = ergebnis.ToString();
              result = result.Substring(4, 25);
            }
            break;
          }
      }

      if (string.IsNullOrEmpty(result))
      {
        _ = MsgBox("GDViewerLizenz konnte nicht ermittelt werden", MessageBoxIcon.None, ViewMode.ViewOnly);
      }

      return result;

    }

    /// <summary>
    /// Only ViewOnly and DocumentsFromFolder get a caption; any other mode shows the box with an
    /// empty title.
    /// </summary>
    internal static DialogResult MsgBox(string text, MessageBoxIcon icon, ViewMode viewMode)
    {
      string caption = string.Empty;
      switch (viewMode)
      {
        case ViewMode.ViewOnly:
          caption = "Belege anzeigen";
          break;
        case ViewMode.DocumentsFromFolder:
          caption = "Buchen vom Beleg";
          break;
      }

      var result = MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
      return result;
    }

    /// <summary>
    /// The INI location is built by plain concatenation, so BewegungsdatenPfad must end with a
    /// separator. D:\Bew\ gives SBSSTDMSINILOAD:D:\Bew\PARAM\DMSPARAM\. PelriroDatenPfad uses
    /// Path.Combine and does not need this.
    /// </summary>
    public static string GetArcStarkeIniPfad()
    {
      var srpConfig = new SrpConfiguration();
      var bewegungsdatenPath = srpConfig.BewegungsdatenPfad;

      return "SBSSTDMSINILOAD:" + bewegungsdatenPath + "PARAM\\DMSPARAM\\";
    }

    /// <summary>
    /// An unconfigured archive returns false without a message. Only a configured but unregistered
    /// COM class shows one, because GetTypeFromProgID returns null for an unknown ProgID.
    /// </summary>
    public static bool CheckArchivAngeschlossen()
    {
      if (!ArchivInSRP())
      {
        return false;
      }
      if (Type.GetTypeFromProgID("ArchivPlusStarke.APStarke") == null)
      {
        _ = MessageBox.Show("DALTETEC iDokument ist nicht vollständig installiert. Bitte prüfen.");
        return false;
      }
      return true;
    }

    internal static bool IsUrl(string beleg)
    {
      if (beleg.StartsWith("www.", StringComparison.InvariantCultureIgnoreCase)) return true;
      if (beleg.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase)) return true;
      if (beleg.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)) return true;
      return false;
    }

    internal static bool IsXRechnung(string beleg)
    {
      return EInvoiceHelperClass.IsXInvoice(beleg);
    }

    internal static bool IsZugferdRechnung(string beleg)
    {
      return EInvoiceHelperClass.IsZugferdPdf(beleg);
    }

    /// <summary>
    /// Returns false without touching COM if the mandator has no DMS or the archive is not
    /// connected. The COM object is initialised, logged in with the current user's credentials and
    /// logged out at once, so this only probes whether a login works. The finally block releases
    /// the COM object even if Login throws.
    /// </summary>
    public static bool CanLoginArchiv(int idMandant)
    {
      if (!DatabaseQuery.MandatorHasDMS(idMandant) || !CheckArchivAngeschlossen())
      {
        return false;
      }
      var login = false;
      var ape = new APStarkeClass();
      try
      {
        if (ape.Init(out string apErr))
        {
          var inipath = GetArcStarkeIniPfad();
          login = ape.Login(inipath, 0, UserDataStore.CurrentUserName, UserDataStore.CurrentUserPassword, false, ref apErr);
          ape.Logout();
        }
      }
      finally
      {
        COMHelper.Release(ape);
      }
      return login;
    }

    private static bool ArchivInSRP()
    {
      var srpConfig = new SrpConfiguration();
      return srpConfig.DmsClassname == ArchivValue;
    }

    private static string IniReadValue(string section, string key, string pfad)
    {
      var temp = new StringBuilder(255);
      _ = GetPrivateProfileString(section, key, "", temp,
                                  255, pfad);
      return temp.ToString();
    }

    /// <summary>
    /// Accepts a number or a German month name. Numbers outside 1 to 12 give 0, so 13 gives 0 and
    /// 07 gives 7. Names must match exactly, including case, so März gives 3 but märz or Maerz give
    /// 0.
    /// </summary>
    public static int getMonat(string name)
    {
      if (int.TryParse(name, out int nummer))
        return nummer >= 1 && nummer <= 12 ? nummer : 0;
      int monat = 0;
      switch (name)
      {
        case "Januar":
          monat = 1;
          break;
        case "Februar":
          monat = 2;
          break;
        case "März":
          monat = 3;
          break;
        case "April":
          monat = 4;
          break;
        case "Mai":
          monat = 5;
          break;
        case "Juni":
          monat = 6;
          break;
        case "Juli":
          monat = 7;
          break;
        case "August":
          monat = 8;
          break;
        case "September":
          monat = 9;
          break;
        case "Oktober":
          monat = 10;
          break;
        case "November":
          monat = 11;
          break;
        case "Dezember":
          monat = 12;
          break;
      }
      return monat;
    }

    public static string PelriroDatenPfad()
    {
      var sc = new SrpConfiguration();
      // Path.Combine adds a separator only when needed, so D:\Bew and D:\Bew\ both give
      // D:\Bew\Daten.
      return Path.Combine(sc.BewegungsdatenPfad, "Daten");
    }

    public static string GetFileExtension(string filename)
    {
      // Returns everything from the last dot on, including the dot: report.final.pdf gives .pdf,
      // and a name without a dot gives an empty string.
      var index = filename.LastIndexOf(".");
      return index < 0 ? string.Empty : filename.Substring(index);
    }

    public static bool FolderExists(string folderName)
    {
      var folder = new DirectoryInfo(folderName);
      return folder.Exists;
    }

    public static void SetToolStripItemImage(ToolStripItem item, ImageConst image)
    {
      // The 16-pixel icon is converted to a bitmap because ToolStripItem.Image takes an Image, not
      // an Icon.
      item.Image = ResourceManager.GetIcon(image, IconSize.Icon16).ToBitmap();
    }

    public static FormParameter GetFormParameter(int idUser, ViewMode viewMode, int idMandant)
    {
      // If nothing is saved for this user, view mode and mandator, the default size is used.
      // Otherwise the stored XML is deserialized, so values written by SetFormParameter come back
      // unchanged.
      var xpara = DatabaseQuery.LoadFormParameter(idUser, viewMode, idMandant);

      if (string.IsNullOrEmpty(xpara))
      {
        return GetDefaultFormParameter();
      }

      return GenericXmlSerializer.DeserializeFromString<FormParameter>(xpara);
    }

    public static void SetFormParameter(FormParameter parameter, int idUser, ViewMode viewMode, int idMandant)
    {
      DatabaseQuery.SaveFormParameter(GenericXmlSerializer.SerializeToString(parameter), idUser, viewMode, idMandant);
    }

    public static FormParameter GetDefaultFormParameter()
    {
      // Uses half the working area of the first listed screen, by integer division, placed at
      // 15,15. For example, a 1920×1040 working area gives 960×520.
      var scr = Screen.AllScreens;
      var par = new FormParameter
                  {
                    Height = int.Parse((scr[0].WorkingArea.Height / 2).ToString()),
                    Width = int.Parse((scr[0].WorkingArea.Width / 2).ToString()),
                    Top = 15,
                    Left = 15
                  };
      return par;
    }

    public static bool CheckIsSBA(string beleg)
    {
      // Culture-sensitive and case-sensitive prefix test, so ua: returns false; a null beleg
      // throws.
      return beleg.StartsWith("UA:");
    }

    public static bool CheckIsSBAInstalledAndVersionOk()
    {
      // Stops at the first failing condition, checked in this order: no connector, module not
      // installed, module not licensed, then version.
      Connector con = MakeConnector.Connector(false);

      if (con == null) return false;
      if (!con.IsInstalled(Connector.SBAModul.Scannen)) return false;
      if (!con.IsLicenced(Connector.SBAModul.Scannen)) return false;
      return con.IsVersionOk(Connector.SBAModul.Scannen);
    }

    public static bool CheckIsDw(string beleg)
    {
      return beleg.StartsWith("Dw:");
    }

    public static bool CheckIsDw()
    {
      return true;
    }

    internal static bool CheckIsSmartConnect(string beleg)
    {
      // A failed parse leaves res at Guid.Empty, so any text that is not a Guid returns false.
      Guid.TryParse(beleg, out Guid res);
      return res != Guid.Empty;
    }
  }
}
