/*
 * Declares a COM-visible contract for reading and importing an XML file and for exposing values of
 * the current Mantelbogen, such as the USt-IdNr, reporting year and quarter, and the Berichtigung,
 * Anzeige and Widerruf flags.
 */
using System.Runtime.InteropServices;
using WAC.Applications.ExportImport.EGZM;

namespace Daltetec.Pelriro.Fibu.ZM;

/// <summary>
/// ComVisible(true) on the interface exposes it to COM clients.
/// </summary>
[ComVisible(true)]
public interface IZMImport
{
    [ComVisible(true)]
    int ReadXMLFile(string initialDirectory);

    [ComVisible(true)]
    string XMLFullFilePath { get; }

    [ComVisible(true)]
    int ImportXMLFile();

    [ComVisible(true)]
    string ErrorcodeToMessage(int errorcode);

    [ComVisible(true)]
    string CurrentMantelbogenUSTID { get; }

    [ComVisible(true)]
    int CurrentMantelbogenMeldezeitraumJahr { get; }

    [ComVisible(true)]
    string CurrentMantelbogenMeldeQuartal { get; }

    [ComVisible(true)]
    int CurrentMantelbogenMeldeQuartalAsNumber { get; }

    [ComVisible(true)]
    bool CurrentMantelbogenBerichtigung { get; }

    [ComVisible(true)]
    string XMLVersionDescription { get; }

    [ComVisible(true)]
    bool CurrentMantelbogenAnzeige { get; }

    [ComVisible(true)]
    bool CurrentMantelbogenWiderruf { get; }

    /// <summary>
    /// This is the only member without its own ComVisible attribute, and it returns ZMMantelbogen
    /// rather than a string, int or bool.
    /// </summary>
    ZMMantelbogen CurrentMantelbogen { get; }

    [ComVisible(true)]
    string GetQuartalsnameById(int quartalId);

    [ComVisible(true)]
    string CheckDifferencesInProperties(string ustidnr, int jahr, int zeitRaum, bool monatabgabe, bool widerruf);
}
