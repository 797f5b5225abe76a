/*
 * Groups the integer-backed enumerations of the summary report, so each member's number is the
 * value that gets stored and compared. ZeitraumEnum puts every period kind on one number line: 0
 * for the year, 1 to 4 for quarters, 11 to 14 for two-month periods and ten times the month for
 * single months. ZeitraumProp.MeldeZeitraumText, MeldezeitraumElsterSendeliste and
 * ZMPropertyBroker all read that same scheme.
 */
namespace Daltetec.Pelriro.Fibu.ZM
{
    /// <summary>
    /// Aufzählungen der Zusammenfassenden Meldung.
    /// </summary>
    internal class Enums
    {
        public enum AnzeigeEnum
        {
            Einzelansicht = 1,
            NurUStIdNr = 2,
            NurUStIdNrZuMelden = 3,
            ManuelleErfass = 4
        }

        public enum AusgSonstLeistEnum
        {
            LetzterMonatQuartal = 1,
            monatlich = 2
        }

        public enum AuspraegungEnum
        {
            EinzelansichtKomplett = 1,
            MeldungsansichtErstmeldung = 2,
            MeldungsansichtBerichtigung = 3,
            MeldungsansichtNurZuMelden = 4
        }

        public enum InhaltHeaderEnum
        {
            Meldezeitraum = 0,
            UStIdNr = 1,
            SummeILief = 2,
            SummeILeist = 3,
            SummeIDreieck = 4,
            SonstLeist = 5,
            MonAbg18a = 6,
            Berichtigung = 7
        }

        public enum ListMeldungenEnum
        {
            AktuellerZeitraum = 1,
            GanzesJahr = 2
        }

        /// <summary>
        /// ZMPropertyBroker compares MeldeZeitraum against 0, 1 and 2 when it derives months and
        /// periods.
        /// </summary>
        public enum MeldezeitraumEnum
        {
            GanzesJahr = 0,
            Quartal = 1,
            Monat = 2
        }

        public enum MonatAgb18aEnum
        {
            Antrag = 1,
            Widerruf = 2,
            KeinAntrag = 3
        }

        public enum OnlineAusgabeEnum
        {
            Manuell = 0,
            ElsterVersendeListe = 1,
            ElsterDirekt = 2,
            OnlinePortal = 3,
            FormularServer = 4,
            Plausipruefeung = 5,
            EricSystemCheck = 6,
            ELMA5 = 7
        }

        /// <summary>
        /// Single months sit at month times ten, e.g. Mai = 50, so dividing by ten gives the month.
        /// The two-month codes 11 to 14 cannot collide with this, because none of them is a
        /// multiple of ten.
        /// </summary>
        public enum ZeitraumEnum
        {
            GanzesJahr = 0,
            Quartal_I = 1,
            Quartal_II = 2,
            Quartal_III = 3,
            Quartal_IV = 4,
            Januar = 10,
            Februar = 20,
            Maerz = 30,
            April = 40,
            Mai = 50,
            Juni = 60,
            Juli = 70,
            August = 80,
            September = 90,
            Oktober = 100,
            November = 110,
            Dezember = 120,
            JanFeb = 11,
            AprMai = 12,
            JulAug = 13,
            OktNov = 14
        }

        /// <summary>
        /// Months keep their number 1 to 12 and quarters are 40 plus the quarter. These are the
        /// values MeldezeitraumElsterSendeliste returns for months and quarters.
        /// </summary>
        internal enum ZeitraumUStVA
        {
            FirstMonth = 1,
            SecondMonth = 2,
            ThirdMonth = 3,
            FourthMonth = 4,
            FifthMonth = 5,
            SixthMonth = 6,
            SeventhMonth = 7,
            EighthMonth = 8,
            NinethMonth = 9,
            TenthMonth = 10,
            EleventhMonth = 11,
            TwelvethMonth = 12,
            FirstQuarter = 41,
            SecondQuarter = 42,
            ThirdQuarter = 43,
            FourthQuarter = 44
        }

        public enum ZustandEnum
        {
            Vorlaeufig = 1,
            Endgueltig = 2,
            VorlaeufigEndgueltig = 3,
            ErfassungImport = 4
        }
    }
}
