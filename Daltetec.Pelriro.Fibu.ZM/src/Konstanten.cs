/*
 * Holds the string and number constants of the summary report: view, table and column names,
 * property keys, command names, display texts, print names and period codes. Only two pieces of
 * logic live here. ZeitraumProp.MeldeZeitraumText turns a period number of the ZeitraumEnum scheme
 * into its display text. ZMBasisFunktionen.MeldezeitraumElsterSendeliste turns the same number
 * into the send-list code. Both work on 0 for the year, 1 to 4 for quarters, 11 to 14 for
 * two-month periods and month times ten for single months. Both fall back to a fixed marker for
 * any other input.
 */
namespace Daltetec.Pelriro.Fibu.ZM
{
    /// <summary>
    /// Namen der Datenbanksicht und der Tabellen.
    /// </summary>
    internal class DatabaseView
    {
        /// <summary>
        /// Names of the summary-report view, its columns and the person, period and data tables.
        /// Several contain spaces, dots or hyphens, so any SQL built from them has to delimit these
        /// identifiers.
        /// </summary>
        public const string ViewName = "RE_ZM_Meldung";
        public const string ViewField_PersonId = "PSId";
        public const string ViewField_WJId = "WJId";
        public const string ViewField_BusId = "BusId";
        public const string ViewField_Monat = "Monat";
        public const string ViewField_Jahr = "Jahr";
        public const string ViewField_UstIdNr = "Umsatzsteuer-IdNr.";
        public const string ViewField_Gemeldet = "Gemeldet";
        public const string ViewField_Zustand = "Zustand";
        public const string ViewField_GegenKto = "Gegen-Kto";
        public const string ViewField_STS = "StS";
        public const string ViewField_Konto = "Konto";
        public const string ViewField_SkontoKto = "Skonto-Kto";
        public const string ViewField_Datum = "Datum";
        public const string ViewField_Beleg = "Beleg";
        public const string ViewField_Beleg2 = "Beleg 2";
        public const string ViewField_Betrag = "Betrag";
        public const string ViewField_Typ = "Typ";
        public const string ViewField_Abschluss = "Abschluss";
        public const string ViewField_BK = "BK";
        public const string ViewField_MeldeBetrag = "Betrag gemeldet";
        public const string ViewField_Meldetyp = "Meldetyp";
        public const string ViewField_GrpWechselEinzel = "GrpWechselEinzel";
        public const string ViewField_Mandant = "Mandant";
        /// <summary>
        /// The person table name and its columns sit beside the view fields; the Ps_ constants name
        /// columns of that table.
        /// </summary>
        public const string TabPerson_V4 = "Person_V4";
        public const string TabPerson_V4_Ps_Id = "Ps_Id";
        public const string TabPerson_V4_Ps_Nr = "Ps_Nr";
        public const string TabPerson_V4_Ps_Kurzname = "Ps_KurzName";
        /// <summary>
        /// RE_ZM_Zeitraum and RE_ZM_Daten are two separate tables. The TabZeitraumField_ constants
        /// name columns of the first and the TabDatenField_ constants name columns of the second.
        /// </summary>
        public const string TabZeitraum = "RE_ZM_Zeitraum";
        public const string TabDaten = "RE_ZM_Daten";
        public const string TabZeitraumField_Id = "Id";
        public const string TabZeitraumField_PersonId = "PersonId";
        public const string TabZeitraumField_Jahr = "Kalenderjahr";
        public const string TabZeitraumField_Zeitraum = "Zeitraum";
        public const string TabZeitraumField_MeldeDatum = "Meldedatum";
        public const string TabZeitraumField_Meldeart = "Meldeart";
        public const string TabZeitraumField_AusgabeSonstLeist = "AusgabeSonstLeist";
        public const string TabZeitraumField_AntgragMonatlich = "AntragMonatlich";
        public const string TabDatenField_UStIdNr = "UStIdNr";
        public const string TabDatenField_Meldebetrag = "Meldebetrag";
        public const string TabDatenField_Meldetyp = "Meldetyp";
        public const string TabDatenField_IDZeit = "idRE_ZM_Zeitraum";
    }

    /// <summary>
    /// Felder der Liste der Meldungen.
    /// </summary>
    internal class DataBaseViewListMeldungen
    {
        /// <summary>
        /// Column names of the view that lists stored reports. Like the main view, several contain
        /// spaces, slashes or the § sign and must be delimited in SQL.
        /// </summary>
        public const string View = "RE_ZM_Zeitraum_Liste";
        public const string FieldId = "Id";
        public const string FieldMeldeZeitraum = "Meldezeitraum";
        public const string FieldMeldeDatum = "Meldedatum/-uhrzeit";
        public const string FieldAbgabe = "Abgabe";
        public const string FieldMeldung = "Meldung";
        public const string FieldSonstLeist = "Ausgabe Sonstige Leistungen";
        public const string FieldMonatAbg = "monatliche Abgabe § 18a Abs. UStG";
        public const string FieldZeitraum = "Zeitraum";
        public const string FieldMeldeart = "Meldeart";
        public const string FieldJahr = "Jahr";
        public const string FieldPersonId = "PersonId";
        /// <summary>
        /// Same text as DatabaseView.ViewField_MeldeBetrag, so both views expose this column under
        /// one name.
        /// </summary>
        public const string FieldMeldeBetrag = "Betrag gemeldet";
        public const string FieldStatus = "Status";
    }

    /// <summary>
    /// Namen der Eigenschaften im PropertyContainer.
    /// </summary>
    internal class Eigenschaften
    {
        /// <summary>
        /// Keys for entries in the property container. ZMPropertyBroker uses most of them in
        /// GetDefaultProperties and again in the matching accessor, so a key change has to hold on
        /// both sides.
        /// </summary>
        public const string PropertyItem_MeldeZeitraum = "Property_MeldeZeitraum";
        public const string PropertyItem_Zeitraum = "Property_Zeitraum";
        public const string PropertyItem_SonstLeist = "Property_SonstLeist";
        public const string PropertyItem_MonAbg18a = "Property_MonAbg18a";
        public const string PropertyItem_Anzeige = "Property_Anzeige";
        public const string PropertyItem_Beleg2 = "Property_Beleg2";
        public const string PropertyItem_Abschluss = "Property_Abschluss";
        public const string PropertyItem_CompanyCode = "Property_CompanyCode";
        public const string PropertyItem_BK_SQL = "Property_BK_SQL";
        public const string PropertyItem_BK_Buchen = "Property_BK_Buchen";
        public const string PropertyItem_Jahr = "Property_Jahr";
        /// <summary>
        /// ZMPropertyBroker keeps a bool under this key. Before adding the bool default, it removes
        /// any Int32 entry found under the same key.
        /// </summary>
        public const string PropertyItem_Berichtigung = "Property_Berichtigung";
        public const string PropertyItem_KumKreisSQL = "Property_KumKreisSQL";
        public const string PropertyItem_KumKreisXML = "Property_KumKreisXML";
    }

    /// <summary>
    /// Befehlsnamen.
    /// </summary>
    internal class BuildCommands
    {
        /// <summary>
        /// Command names, written either with a leading double slash or as plain words. Several
        /// mirror other choices: the Zeitraum and Jahr variants match ListMeldungenEnum, and
        /// Einzelansicht, NurUStIdNr and NurUStIdNrZM match the display modes of AnzeigeEnum.
        /// </summary>
        public const string BuildCommand_Elster = "Elster";
        public const string ELSTEREXPORT = "//TAX.Elster.Export";
        public const string ELSTERSEND = "//TAX.Elster.Send";
        public const string ONLINEPORTAL = "//Elster.Online.Portal";
        public const string FORMULARSERVER = "//FormularServer.BFV";
        public const string PLAUSIBILITAET = "//TAX.Elster.Plausi";
        public const string ELSTERLOGANZEIGEN = "//TAX.Elster.LogAnzeigen";
        public const string BuildCommand_ELMA5 = "Elma5";
        public const string BuildCommand_AnzeigeWechseln = "AnzeigeWechseln";
        public const string BuildCommand_EINZELANSICHT = "Einzelansicht";
        public const string BuildCommand_NURUSTIDNR = "NurUStIdNr";
        public const string BuildCommand_NURUSTIDNRZM = "NurUStIdNrZM";
        /// <summary>
        /// BuildCommand_Buchen and the four Bu commands below it line up, in order, with the five
        /// texts of the Buchung class.
        /// </summary>
        public const string BuildCommand_Buchen = "Buchen";
        public const string BuildCommand_BuNeuV = "BuNeuV";
        public const string BuildCommand_BuNeuE = "BuNeuE";
        public const string BuildCommand_BuKorr = "BuKorr";
        public const string BuildCommand_BuLoe = "BuLoe";
        public const string BuildCommand_ZMMeldungen = "ZMMeldungen";
        public const string BuildCommand_ZMMeldungenZeitraum = "ZMMeldungenZeitraum";
        public const string BuildCommand_ZMMeldungenJahr = "ZMMeldungenJahr";
        public const string BuildCommand_ZMLetzteMeldungLoe = "ZMLetzteMeldungLoe";
        public const string BuildCommand_ZMAbgleichUStVA = "ZMAbgleichUStVA";
        public const string BuildCommand_ZMImport = "ZMImport";
        public const string BuildCommand_EricSystemCheck = "EricSystemCheck";
    }

    /// <summary>
    /// Display texts for the three MeldezeitraumEnum values, in the order of its members.
    /// </summary>
    internal class MeldezeitraumProp
    {
        public const string MeldeZeitraum_GanzesJahr = "Ganzes Jahr";
        public const string MeldeZeitraum_Quartal = "Quartal";
        public const string MeldeZeitraum_Monat = "Monat";
    }

    /// <summary>
    /// Display texts for every ZeitraumEnum period. The constant names abbreviate the months while
    /// the texts spell them out.
    /// </summary>
    internal class ZeitraumProp
    {
        public const string MeldeZeitraum_GanzesJahr = "Ganzes Jahr";
        /// <summary>
        /// The Roman quarter labels are padded with spaces to the same width of five characters
        /// before Quartal, so they line up when shown in a column.
        /// </summary>
        public const string MeldeZeitraum_Quartal_I = "I.   Quartal";
        public const string MeldeZeitraum_Quartal_II = "II.  Quartal";
        public const string MeldeZeitraum_Quartal_III = "III. Quartal";
        public const string MeldeZeitraum_Quartal_IV = "IV.  Quartal";
        public const string MeldeZeitraum_Jan = "Januar";
        public const string MeldeZeitraum_Feb = "Februar";
        public const string MeldeZeitraum_Mrz = "März";
        public const string MeldeZeitraum_Apr = "April";
        public const string MeldeZeitraum_Mai = "Mai";
        public const string MeldeZeitraum_Jun = "Juni";
        public const string MeldeZeitraum_Jul = "Juli";
        public const string MeldeZeitraum_Aug = "August";
        public const string MeldeZeitraum_Sep = "September";
        public const string MeldeZeitraum_Okt = "Oktober";
        public const string MeldeZeitraum_Nov = "November";
        public const string MeldeZeitraum_Dez = "Dezember";
        public const string MeldeZeitraum_JanFeb = "Januar/Februar";
        public const string MeldeZeitraum_AprMai = "April/Mai";
        public const string MeldeZeitraum_JulAug = "Juli/August";
        public const string MeldeZeitraum_OktNov = "Oktober/November";

        /// <summary>
        /// Liefert den Anzeigetext zu einem Zeitraum.
        /// </summary>
        /// <param name="Zeitraum"></param>
        internal static string MeldeZeitraumText(int Zeitraum)
        {
            // Case labels follow the ZeitraumEnum numbers, e.g. 50 returns Mai and 12 returns
            // April/Mai. The cases are grouped by kind rather than by number, and since every
            // label is distinct, their order has no effect.
            switch (Zeitraum)
            {
                case 0: return MeldeZeitraum_GanzesJahr;
                // Quartale
                case 1: return MeldeZeitraum_Quartal_I;
                case 2: return MeldeZeitraum_Quartal_II;
                case 3: return MeldeZeitraum_Quartal_III;
                case 4: return MeldeZeitraum_Quartal_IV;
                // Zweimonatszeiträume
                case 11: return MeldeZeitraum_JanFeb;
                case 12: return MeldeZeitraum_AprMai;
                case 13: return MeldeZeitraum_JulAug;
                case 14: return MeldeZeitraum_OktNov;
                // Monate
                case 10: return MeldeZeitraum_Jan;
                case 20: return MeldeZeitraum_Feb;
                case 30: return MeldeZeitraum_Mrz;
                case 40: return MeldeZeitraum_Apr;
                case 50: return MeldeZeitraum_Mai;
                case 60: return MeldeZeitraum_Jun;
                case 70: return MeldeZeitraum_Jul;
                case 80: return MeldeZeitraum_Aug;
                case 90: return MeldeZeitraum_Sep;
                case 100: return MeldeZeitraum_Okt;
                case 110: return MeldeZeitraum_Nov;
                case 120: return MeldeZeitraum_Dez;
                // Any other number, such as 5 or 15, yields the text ungültig instead of throwing,
                // so every int gets a string.
                default: return "ungültig";
            }
        }
    }

    /// <summary>
    /// Texts for the four booking states, one for each ZustandEnum member.
    /// </summary>
    internal class ZustandProp
    {
        public const string Zustand_VorlEnd = "vorläufige und endgültige Buchungen";
        public const string Zustand_Vorl = "vorläufige Buchungen";
        public const string Zustand_End = "endgültige Buchungen";
        public const string Zustand_ErfImp = "Erfassung / Import";
    }

    /// <summary>
    /// Labels for the display modes of AnzeigeEnum, plus the label for the action that switches
    /// between views.
    /// </summary>
    internal class AnzeigeProp
    {
        public const string AnsichtWechseln = "Ansicht wechseln";
        public const string Einzelansicht = "Einzelansicht (komplett)";
        public const string Meldungsansicht = "Meldungsansicht";
        public const string MeldungsansichtZuMelden = "Meldungsansicht (zu melden)";
        public const string ManuelleErfass = "Manuelle Erfassung";
    }

    /// <summary>
    /// Texts for the two AusgSonstLeistEnum choices. Monatlich is listed first here although its
    /// enum value is 2.
    /// </summary>
    internal class AusgSonstLeistProp
    {
        public const string AusgSonstLeist_Monatlich = "monatlich";
        public const string AusgSonstLeist_letztMon = "im letzten Monat des Quartals";
    }

    /// <summary>
    /// Texts for the three MonatAgb18aEnum choices; kein Antrag belongs to value 3, the default
    /// that ZMPropertyBroker sets.
    /// </summary>
    internal class MonAbg18aProp
    {
        public const string MonAbg18a_KeinAntrag = "kein Antrag";
        public const string MonAbg18a_Antrag = "Antrag auf monatliche Abgabe der ZM";
        public const string MonAbg18a_Widerruf = "Widerruf meiner Anzeige";
    }

    /// <summary>
    /// Header heights as plain ints; HeaderHeightMonat is 40 larger than HeaderHeightNormal.
    /// </summary>
    internal class HeaderDefinition
    {
        public const int HeaderHeightMonat = 160;
        public const int HeaderHeightNormal = 120;
    }

    /// <summary>
    /// Display texts for the output channels of OnlineAusgabeEnum, plus ElsterLogAnzeigen, a log
    /// action with no enum member of its own.
    /// </summary>
    internal class OnlineAusgabeZM
    {
        public const string OnlineAusgabe_ElsterVersendeliste = "Elster Auftragsliste";
        public const string OnlineAusgabe_ELsterDirekt = "Elster Direktversand";
        public const string OnlineAusgabe_ELsterOnlinePortal = "Elster Online Portal";
        public const string OnlineAusgabe_FormularServer = "Formularserver BFV";
        public const string OnlineAusgabe_Plausibilitaet = "Plausibilitätsprüfung";
        public const string OnlineAusgabe_ELMA5 = "BZStOnline-ELMA5 - Bereitstellung für den elektr. Versand";
        public const string ElsterLogAnzeigen = "Log anzeigen";
    }

    /// <summary>
    /// Quarter labels with Arabic digits, as an alternative to the Roman labels of ZeitraumProp.
    /// </summary>
    internal class QuartalArabischeZiffern
    {
        public const string Quartal_1 = "1. Quartal";
        public const string Quartal_2 = "2. Quartal";
        public const string Quartal_3 = "3. Quartal";
        public const string Quartal_4 = "4. Quartal";
    }

    /// <summary>
    /// Titles of the three property pages.
    /// </summary>
    internal class PropertyPageName
    {
        public const string PropertyPage_Dokument = "Dokument";
        public const string PropertyPage_BK = "Buchungskreise";
        public const string PropertyPage_Kum = "Kumulierung";
    }

    internal class Buchung
    {
        public const string Buchung_Buchen = "Buchung";
        public const string Buchung_NeuV = "Erfassen (vorläufig)";
        public const string Buchung_NeuE = "Erfassen (endgültig)";
        public const string Buchung_Korr = "Korrigieren";
        public const string Buchung_Loe = "Löschen";
    }

    /// <summary>
    /// Print section names and the names of the variables filled into the print output. The second
    /// section name is the first with Einzel appended.
    /// </summary>
    internal class Druck
    {
        public const string PrintSektion_ZM = "Zusammenfassende Meldung";
        public const string PrintSektion_ZM_Einzel = "Zusammenfassende Meldung Einzel";
        public const string PrintVar_Zeitraum = "Zeitraum";
        public const string PrintVar_MaName = "MitarbeiterName";
        public const string PrintVar_MandName = "MandantName";
        public const string PrintVar_KanzName = "KanzleiName";
        public const string PrintVar_MandNr = "MandantNr";
        public const string PrintVar_MandAddr = "MandantAdresse";
        public const string PrintVar_Berichtigung = "Berichtigung";
        public const string PrintVar_Meldungstyp = "Meldungstyp";
        public const string PrintVar_MitBeleg2 = "MitBeleg2";
        public const string PrintVar_Kumulierung = "Kumulierung";
    }

    internal class Konstanten
    {
        /// <summary>
        /// Starts with a space so it can be appended directly to preceding text.
        /// </summary>
        public const string KonstUStIdNrFehlt = " Fehlt!";
    }

    internal class Onlinehilfe
    {
        /// <summary>
        /// Help file key and topic identifiers, kept as strings; the three property-page topics
        /// share one value.
        /// </summary>
        public const string ZM_HelpFile = "Help_File_Finanzbuchhaltung";
        public const string ZM_Dokument = "460";
        public const string ZM_PropDokument = "579";
        public const string ZM_PropBK = "579";
        public const string ZM_PropKum = "579";
    }

    /// <summary>
    /// Zeitraumkennzeichen für Elster.
    /// </summary>
    internal class ElsterZeitraum
    {
        /// <summary>
        /// Period codes in the Elster numbering, which differs from ZeitraumEnum. The whole year is
        /// 5 rather than 0 and single months are 20 plus the month, so Januar is 21 and Dezember is
        /// 32. Quarters 1 to 4 and the two-month codes 11 to 14 have the same numbers in both
        /// schemes.
        /// </summary>
        public const string ElsterQuart1 = "1";
        public const string ElsterQuart2 = "2";
        public const string ElsterQuart3 = "3";
        public const string ElsterQuart4 = "4";
        public const string ElsterJahr = "5";
        public const string ElsterMonJanFeb = "11";
        public const string ElsterMonAprMai = "12";
        public const string ElsterMonJulAug = "13";
        public const string ElsterMonOktNov = "14";
        public const string ElsterMonJan = "21";
        public const string ElsterMonFeb = "22";
        public const string ElsterMonMrz = "23";
        public const string ElsterMonApr = "24";
        public const string ElsterMonMai = "25";
        public const string ElsterMonJun = "26";
        public const string ElsterMonJul = "27";
        public const string ElsterMonAug = "28";
        public const string ElsterMonSep = "29";
        public const string ElsterMonOkt = "30";
        public const string ElsterMonNov = "31";
        public const string ElsterMonDez = "32";
    }

    /// <summary>
    /// Conversion helpers for the period numbers shared by the summary-report code.
    /// </summary>
    internal class ZMBasisFunktionen
    {
        /// <summary>
        /// Wandelt einen Zeitraum in den Meldezeitraum der Elster-Sendeliste um.
        /// </summary>
        /// <param name="zeitraum"></param>
        public static int MeldezeitraumElsterSendeliste(int zeitraum)
        {
            // ganzes Jahr
            if (zeitraum == 0)
            {
                // The whole year keeps the code 0.
                return 0;
            }

            // Quartale 1 - 4 => 41 - 44
            if (zeitraum >= 1 && zeitraum <= 4)
            {
                // E.g. quarter 3 becomes 43. The quarter results and the month results below equal
                // the quarter and month values of ZeitraumUStVA.
                return 40 + zeitraum;
            }

            // Zweimonatszeiträume 11 - 14 => 111 - 114
            if (zeitraum >= 11 && zeitraum <= 14)
            {
                // E.g. 12 (April/Mai) becomes 112; ZeitraumUStVA has no member for 111 to 114.
                return 100 + zeitraum;
            }

            // Monate 10, 20, ... 120 => 1 - 12
            if (zeitraum >= 10 && zeitraum <= 120 && zeitraum % 10 == 0)
            {
                // E.g. 50 becomes 5. The modulo test rejects values such as 15 or 25, which lie
                // inside 10 to 120 but are no month code.
                return zeitraum / 10;
            }

            // Everything else, including negatives and values like 5 or 130, maps to 99.
            return 99;
        }
    }
}
