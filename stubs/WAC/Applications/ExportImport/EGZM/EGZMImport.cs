// Stand-in for the WAC EGZM importer (WAC.Applications.ExportImport.EGZM: EGZMImport, ZMMantelbogen,
// ZMMeldeSatz, ZMUmsatzArt): reads a ZM XML file in the form-server layout the ZM export writes
// (xml-data / instance / datarow of "element id=…" values: knri1+knri2 own VAT id, jahr, quart,
// quartal, berichtigung, anzeige, widerruf; dataset tbl_ZM_tabelle with one datarow per line:
// knre1+knre2, betrag, umsatz_art 0/1/2 or, before 2010, dreieck true/false) into a ZMMantelbogen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace WAC.Applications.ExportImport.EGZM
{
    /// <summary>Kind of turnover of a line: 0 Lieferungen (L), 1 sonstige Leistungen (S), 2 Dreiecksgeschäft (D).</summary>
    public class ZMUmsatzArt
    {
        public ZMUmsatzArt(int id)
        {
            if (id < 0 || id > 2)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Umsatzart 0, 1 oder 2");
            }
            AsID_VZ_ab_2010 = id;
        }

        /// <summary>The code used from 2010 on: 0 L, 1 S, 2 D.</summary>
        public int AsID_VZ_ab_2010 { get; }

        public string AsKennzeichen => "LSD".Substring(AsID_VZ_ab_2010, 1);

        public override string ToString() => AsKennzeichen;
    }

    /// <summary>One line of the report.</summary>
    public class ZMMeldeSatz
    {
        public int Zeile { get; set; }

        /// <summary>VAT id of the customer with its country prefix.</summary>
        public string USTID { get; set; }

        /// <summary>Amount in whole euros.</summary>
        public decimal BetragInVolleEUR { get; set; }

        public ZMUmsatzArt UmsatzArt { get; set; }
    }

    /// <summary>The cover sheet of a report with its lines.</summary>
    public class ZMMantelbogen
    {
        public string USTID { get; set; }
        public int MeldezeitraumJahr { get; set; }
        /// <summary>Period text, e.g. "1. Quartal", "Januar", "Kalenderjahr".</summary>
        public string MeldeQuartal { get; set; }
        /// <summary>Period code: 0 year, 1-4 quarter, 11-14 two months, 10-120 month × 10.</summary>
        public int MeldeQuartalAsNumber { get; set; }
        public bool Berichtigung { get; set; }
        public bool Anzeige { get; set; }
        public bool Widerruf { get; set; }
        public List<ZMMeldeSatz> MeldeSaetze { get; } = new List<ZMMeldeSatz>();
    }

    public class EGZMImport
    {
        public const int ErrorNone = 0;
        public const int ErrorCancelled = 1;
        public const int ErrorFileNotFound = 2;
        public const int ErrorNoXml = 3;
        public const int ErrorNoZMFile = 4;
        public const int ErrorHeader = 5;
        public const int ErrorLine = 6;

        private static readonly Dictionary<int, string> PeriodNames = new Dictionary<int, string>
        {
            { 0, "Kalenderjahr" }, { 1, "1. Quartal" }, { 2, "2. Quartal" }, { 3, "3. Quartal" }, { 4, "4. Quartal" },
            { 10, "Januar" }, { 20, "Februar" }, { 30, "März" }, { 40, "April" }, { 50, "Mai" }, { 60, "Juni" },
            { 70, "Juli" }, { 80, "August" }, { 90, "September" }, { 100, "Oktober" }, { 110, "November" }, { 120, "Dezember" },
            { 11, "Januar/Februar" }, { 12, "April/Mai" }, { 13, "Juli/August" }, { 14, "Oktober/November" }
        };

        private string _ErrorDetail = string.Empty;

        /// <summary>The file to import; ReadXMLFile sets it from the open dialog.</summary>
        public string XMLFullFilePath { get; set; }

        public ZMMantelbogen CurrentMantelbogen { get; private set; }

        public string XMLVersionDescription { get; private set; } = string.Empty;

        public string CurrentMantelbogenUSTID => CurrentMantelbogen?.USTID;
        public int CurrentMantelbogenMeldezeitraumJahr => CurrentMantelbogen?.MeldezeitraumJahr ?? 0;
        public string CurrentMantelbogenMeldeQuartal => CurrentMantelbogen?.MeldeQuartal;
        public int CurrentMantelbogenMeldeQuartalAsNumber => CurrentMantelbogen?.MeldeQuartalAsNumber ?? 0;
        public bool CurrentMantelbogenBerichtigung => CurrentMantelbogen?.Berichtigung ?? false;
        public bool CurrentMantelbogenAnzeige => CurrentMantelbogen?.Anzeige ?? false;
        public bool CurrentMantelbogenWiderruf => CurrentMantelbogen?.Widerruf ?? false;

        /// <summary>Asks for the XML file, starting in initialDirectory; 0 when one was chosen, else ErrorCancelled.</summary>
        public int ReadXMLFile(string initialDirectory)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Zusammenfassende Meldung - XML-Datei importieren";
                dialog.Filter = "ZM-XML-Datei (*.xml)|*.xml|Alle Dateien (*.*)|*.*";
                if (!string.IsNullOrEmpty(initialDirectory) && Directory.Exists(initialDirectory))
                {
                    dialog.InitialDirectory = initialDirectory;
                }
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return ErrorCancelled;
                }
                XMLFullFilePath = dialog.FileName;
                return File.Exists(XMLFullFilePath) ? ErrorNone : ErrorFileNotFound;
            }
        }

        /// <summary>Reads XMLFullFilePath into CurrentMantelbogen; 0 or an error code for ErrorcodeToMessage.</summary>
        public int ImportXMLFile()
        {
            CurrentMantelbogen = null;
            _ErrorDetail = string.Empty;
            if (string.IsNullOrEmpty(XMLFullFilePath) || !File.Exists(XMLFullFilePath))
            {
                return ErrorFileNotFound;
            }
            XDocument document;
            try
            {
                document = XDocument.Load(XMLFullFilePath);
            }
            catch (XmlException ex)
            {
                _ErrorDetail = ex.Message;
                return ErrorNoXml;
            }

            XElement root = document.Root;
            string form = root?.Elements().FirstOrDefault(e => e.Name.LocalName == "form")?.Value ?? string.Empty;
            XElement instance = root?.Elements().FirstOrDefault(e => e.Name.LocalName == "instance");
            if (root.Name.LocalName != "xml-data" || instance == null || form.IndexOf("ZM_Formular", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return ErrorNoZMFile;
            }
            XMLVersionDescription = "Formularserver-XML " + form.Substring(form.LastIndexOf('/') + 1);

            Dictionary<string, string> head = Values(instance.Elements().FirstOrDefault(e => e.Name.LocalName == "datarow"));
            ZMMantelbogen bogen = new ZMMantelbogen();
            int jahr;
            int period;
            if (!int.TryParse(Get(head, "jahr"), NumberStyles.Integer, CultureInfo.InvariantCulture, out jahr)
                || !TryPeriodFromQuart(Get(head, "quart"), out period))
            {
                _ErrorDetail = "jahr='" + Get(head, "jahr") + "', quart='" + Get(head, "quart") + "'";
                return ErrorHeader;
            }
            bogen.USTID = (Get(head, "knri1") + Get(head, "knri2")).Replace(" ", string.Empty).ToUpperInvariant();
            bogen.MeldezeitraumJahr = jahr;
            bogen.MeldeQuartalAsNumber = period;
            bogen.MeldeQuartal = GetQuartalsnameById(period);
            bogen.Berichtigung = IsTrue(Get(head, "berichtigung"));
            bogen.Anzeige = IsTrue(Get(head, "anzeige"));
            bogen.Widerruf = IsTrue(Get(head, "widerruf"));

            XElement dataset = instance.Elements().FirstOrDefault(e => e.Name.LocalName == "dataset");
            int zeile = 0;
            foreach (XElement datarow in dataset?.Elements().Where(e => e.Name.LocalName == "datarow") ?? Enumerable.Empty<XElement>())
            {
                zeile++;
                Dictionary<string, string> line = Values(datarow);
                string ustId = (Get(line, "knre1") + Get(line, "knre2")).Replace(" ", string.Empty).ToUpperInvariant();
                decimal betrag;
                int art;
                if (line.ContainsKey("umsatz_art"))
                {
                    if (!int.TryParse(Get(line, "umsatz_art"), NumberStyles.Integer, CultureInfo.InvariantCulture, out art))
                    {
                        art = -1;
                    }
                }
                else
                {
                    art = IsTrue(Get(line, "dreieck")) ? 2 : 0;
                }
                if (ustId.Length < 3 || !TryAmount(Get(line, "betrag"), out betrag) || art < 0 || art > 2)
                {
                    _ErrorDetail = "Zeile " + zeile + ": " + ustId + ", Betrag '" + Get(line, "betrag") + "', Umsatzart '" + Get(line, "umsatz_art") + "'";
                    return ErrorLine;
                }
                bogen.MeldeSaetze.Add(new ZMMeldeSatz
                {
                    Zeile = zeile,
                    USTID = ustId,
                    BetragInVolleEUR = Math.Round(betrag, 0, MidpointRounding.AwayFromZero),
                    UmsatzArt = new ZMUmsatzArt(art)
                });
            }
            CurrentMantelbogen = bogen;
            return ErrorNone;
        }

        public string ErrorcodeToMessage(int errorcode)
        {
            switch (errorcode)
            {
                case ErrorNone:
                case ErrorCancelled:
                    return string.Empty;
                case ErrorFileNotFound:
                    return "Die Datei '" + XMLFullFilePath + "' wurde nicht gefunden.";
                case ErrorNoXml:
                    return "Die Datei '" + XMLFullFilePath + "' ist keine gültige XML-Datei." + Detail();
                case ErrorNoZMFile:
                    return "Die Datei '" + XMLFullFilePath + "' enthält keine Zusammenfassende Meldung.";
                case ErrorHeader:
                    return "Jahr oder Meldezeitraum der Datei sind ungültig." + Detail();
                case ErrorLine:
                    return "Die Datei enthält einen ungültigen Meldesatz." + Detail();
                default:
                    return "Unbekannter Fehler " + errorcode + " beim Import der Zusammenfassenden Meldung.";
            }
        }

        public string GetQuartalsnameById(int quartalId)
        {
            string name;
            return PeriodNames.TryGetValue(quartalId, out name) ? name : string.Empty;
        }

        /// <summary>Lists where the imported report differs from the given report properties; empty when it fits.</summary>
        public string CheckDifferencesInProperties(string ustidnr, int jahr, int zeitRaum, bool monatabgabe, bool widerruf)
        {
            if (CurrentMantelbogen == null)
            {
                return "Es wurde keine Meldung eingelesen.";
            }
            List<string> differences = new List<string>();
            string own = (ustidnr ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
            if (own != CurrentMantelbogen.USTID)
            {
                differences.Add("USt-IdNr.: Datei " + CurrentMantelbogen.USTID + ", Mandant " + own);
            }
            if (jahr != CurrentMantelbogen.MeldezeitraumJahr)
            {
                differences.Add("Jahr: Datei " + CurrentMantelbogen.MeldezeitraumJahr + ", Meldung " + jahr);
            }
            if (zeitRaum != CurrentMantelbogen.MeldeQuartalAsNumber)
            {
                differences.Add("Meldezeitraum: Datei " + CurrentMantelbogen.MeldeQuartal + ", Meldung " + GetQuartalsnameById(zeitRaum));
            }
            if (monatabgabe != CurrentMantelbogen.Anzeige)
            {
                differences.Add("Anzeige monatliche Abgabe: Datei " + JaNein(CurrentMantelbogen.Anzeige) + ", Meldung " + JaNein(monatabgabe));
            }
            if (widerruf != CurrentMantelbogen.Widerruf)
            {
                differences.Add("Widerruf monatliche Abgabe: Datei " + JaNein(CurrentMantelbogen.Widerruf) + ", Meldung " + JaNein(widerruf));
            }
            return differences.Count == 0
                ? string.Empty
                : "Die Datei passt nicht zu den Eigenschaften der Meldung:" + Environment.NewLine + "- "
                  + string.Join(Environment.NewLine + "- ", differences);
        }

        private string Detail() => string.IsNullOrEmpty(_ErrorDetail) ? string.Empty : Environment.NewLine + _ErrorDetail;

        private static string JaNein(bool value) => value ? "ja" : "nein";

        private static Dictionary<string, string> Values(XElement datarow)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (XElement element in datarow?.Elements().Where(e => e.Name.LocalName == "element") ?? Enumerable.Empty<XElement>())
            {
                string id = (string)element.Attribute("id");
                if (id != null)
                {
                    values[id] = element.Value.Trim();
                }
            }
            return values;
        }

        private static string Get(Dictionary<string, string> values, string id)
        {
            string value;
            return values.TryGetValue(id, out value) ? value : string.Empty;
        }

        private static bool IsTrue(string value) => string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || value == "1";

        /// <summary>"quart": 5 year, 1-4 quarter, 11-14 two months, 21-32 month (20 + month).</summary>
        private static bool TryPeriodFromQuart(string quart, out int period)
        {
            period = -1;
            int code;
            if (!int.TryParse(quart, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
            {
                return false;
            }
            if (code == 5)
            {
                period = 0;
            }
            else if ((code >= 1 && code <= 4) || (code >= 11 && code <= 14))
            {
                period = code;
            }
            else if (code >= 21 && code <= 32)
            {
                period = (code - 20) * 10;
            }
            return period >= 0;
        }

        /// <summary>The export writes amounts with the current culture ("1500", "1500,5" in German); both separators are read.</summary>
        private static bool TryAmount(string text, out decimal amount)
        {
            amount = 0m;
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            return decimal.TryParse(text.Replace(',', '.'), NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out amount);
        }
    }
}
