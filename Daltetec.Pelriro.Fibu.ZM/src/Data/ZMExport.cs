/*
 * Writes a periodic report of amounts per VAT identification number, either as an XML form file,
 * as a comma-separated portal file, or as stored records for a separate send list, and records
 * each run in the database through ZMDataBase. ExportData copies its arguments into fields, loads
 * the export objects, picks the output by _OnlineAusgabe and, once a file is written, saves the
 * period and detail rows through MeldungSpeichern. SaveDataElster takes a list that is already
 * loaded and does only the database part, ending with UpdateMeldeZeitraum. The helpers read shared
 * instance fields rather than parameters, so each entry point sets those fields first, and values
 * left by an earlier call on the same instance stay in place. Progress and results are shown with
 * the wait cursor and message boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

using Tampa.Elster.MicroKernel.Contract;
using Tampa.Framework.Library.Services;


namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    public class ZMExport
    {

        /// <summary>
        /// Supplies MeldeZeitraum, Zeitraum and MonAbg18a, which drive the period label, the quart
        /// code and the anzeige/widerruf flags.
        /// </summary>
        private ZMPropertyBroker _PropertyBroker;

        /// <summary>
        /// Loads the export objects and inserts the period and detail rows; its
        /// Berichtigung.Erstellen flag changes the wording of the no-data message.
        /// </summary>
        private ZMDataBase _DataSource;

        /// <summary>
        /// PersonId and Jahr select the export objects; Jahr is also the XML year and chooses the
        /// row layout before or from 2010.
        /// </summary>
        private Tampa.Kernel.ContextData _Context;
        /// <summary>
        /// Client data for the XML header; only ExportData sets it.
        /// </summary>
        private ZMMandantObjekt _MandantObjekt;
        private List<ZMExportObjekt> _ExportObjekte;

        /// <summary>
        /// Output channel code: 3 writes the portal file, 7 stores for the ELMA5 send list, and any
        /// other value writes the XML form file. It is also passed as a byte to InsertZeitraum and
        /// picks the message box title.
        /// </summary>
        private int _OnlineAusgabe;

        /// <summary>
        /// Target path for both file outputs; DateiOk deletes an existing file here once the user
        /// agrees.
        /// </summary>
        private string _AusgabeDatei;
        /// <summary>
        /// Written unchanged into the zlnr element of the XML header.
        /// </summary>
        private string _TeilnehmerNr;

        private Database _Database;

        private Tampa.Kernel.Services.DocumentCache _Cache;

        /// <summary>
        /// Text of the last written file, set by both file writers.
        /// </summary>
        private string _MeldeDaten;
        private RecapitulativeStatementPresetObject.ExportTypes _ExportType;
        private ZMWorkitem _zMWorkitem;

        public ZMExport(ZMWorkitem zMWorkitem)
        {
            _zMWorkitem = zMWorkitem;
        }

        /// <summary>
        /// Stores a list that is already loaded as a new report period without writing a file. It
        /// returns true only when the list is non-empty, MeldungSpeichern yields a non-zero id and
        /// UpdateMeldeZeitraum succeeds. The list must not be null because Count is read first.
        /// Only the channel code, data source, property broker, context and list are set here, so
        /// file-related fields keep whatever an earlier ExportData call left.
        /// </summary>
        internal bool SaveDataElster(ZMDataBase datasource, ZMPropertyBroker propertybroker, Tampa.Kernel.ContextData context, List<ZMExportObjekt> exportelsterdaten, int onlineausgabe,int elsterobjectid)
        {

            bool datenspeichern = false;

            if (exportelsterdaten.Count > 0)
            {

                _OnlineAusgabe = onlineausgabe;

                _DataSource = datasource;
                _PropertyBroker = propertybroker;
                _Context = context;

                _ExportObjekte = exportelsterdaten;

                // A positive id is handed to CheckElsterObject before the new period is inserted;
                // zero or a negative id skips that step.
                if (elsterobjectid > 0)
                {
                    _DataSource.CheckElsterObject(elsterobjectid);

                }

                int berichtigung = 0;
                // Passing true makes InsertDaten receive the elster flag; the correction number
                // returned through out is not used further here.
                int meldungid = MeldungSpeichern(out berichtigung, true);
                if (meldungid != 0)
                {
                    // Links the new period id with the incoming object id, and that call's result
                    // becomes the return value.
                    datenspeichern = _DataSource.UpdateMeldeZeitraum(meldungid, elsterobjectid);
                }
            }
            return datenspeichern;
        }
        /// <summary>
        /// Entry point for the output channels. It returns true only after a portal or form file
        /// was written, and in that case saves the period and shows a success message. It returns
        /// false when GetExportObjekte yields null or an empty list, when the user refuses to
        /// overwrite, and on the ELMA5 path (code 7), which saves and reports on its own.
        /// </summary>
        internal bool ExportData(ZMDataBase datasource, ZMPropertyBroker propertybroker, Tampa.Kernel.ContextData context, ZMMandantObjekt mandantobjekt, int onlineausgabe, string ausgabedatei, string teilenehmernr, Database database, Tampa.Kernel.Services.DocumentCache cache, byte auspraegung)
        {
            _Database = database;
            _Cache = cache;

            _PropertyBroker = propertybroker;

            _DataSource = datasource;
            _Context = context;

            _OnlineAusgabe = onlineausgabe;

            _AusgabeDatei = ausgabedatei;

            _MandantObjekt = mandantobjekt;

            _TeilnehmerNr = teilenehmernr;


            bool ausgabe = false;
            // The auspraegung argument is passed to the query unchanged, together with the client
            // and year from the context; a null result ends the method with false and no message.
            _ExportObjekte = _DataSource.GetExportObjekte(context.PersonId, context.Jahr, auspraegung);

            if (_ExportObjekte != null)
            {
                if (_ExportObjekte.Count > 0)
                {
                    // Code 7 is checked before DateiOk, so the ELMA5 path never prompts about
                    // _AusgabeDatei or touches it.
                    if (_OnlineAusgabe == 7)
                    {
                        AusgabeElma5();
                    }
                    else if (DateiOk())
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // Only code 3 selects the portal file; every other code that reaches this
                        // point writes the XML form.
                        if (_OnlineAusgabe == 3)
                        {
                            ExportOnlinePortal();
                            ausgabe = true;
                        }
                        else
                        {
                            ExportFormularServer();
                            ausgabe = true;
                        }

                        Cursor.Current = Cursors.Default;
                    }
                }
                else
                {
                    // With a correction flagged this builds "Es sind keine Meldedaten für die
                    // Berichtigung vorhanden." followed by a second line; without one, the middle
                    // phrase is left out.
                    string meldungtext = "Es sind keine Meldedaten";
                    if (_DataSource.Berichtigung.Erstellen)
                    {
                        meldungtext += " für die Berichtigung";
                    }
                    meldungtext += " vorhanden." + "\n" + "Es erfolgt keine Ausgabe.";
                    MessageBox.Show(meldungtext, MeldungTitel(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            if (ausgabe)
            {

                int berichtigung = 0;

                // Records the written output as a period with elster set to false; the success
                // text is looked up by resource key.
                MeldungSpeichern(out berichtigung, false);
                MessageBox.Show(Tampa.Tax.Resources.ResourceAccess.GetText("Elster_ExternalExport_OK"), MeldungTitel(), MessageBoxButtons.OK, MessageBoxIcon.Information);

            }

            return ausgabe;

        }

        /// <summary>
        /// Sends the ELMA5 branch on to MeldungElma5Speichern.
        /// </summary>
        private void AusgabeElma5()
        {
            MeldungElma5Speichern();
        }
        /// <summary>
        /// Stores the period with the total of all amounts, then the detail rows, through the ELMA5
        /// inserts. A non-zero result from the detail insert resets the id to 0. Only a non-zero id
        /// produces the message naming the period through Meldezeitraum, so a failure shows
        /// nothing.
        /// </summary>
        private void MeldungElma5Speichern()
        {

            Cursor.Current = Cursors.WaitCursor;

            //Zeitraum speichern
            int meldezeitraumid = _DataSource.InsertZeitraumELMA5(SummeMeldung().Value);

            // Meldedaten speichern
            if (meldezeitraumid > 0 && _DataSource.InsertDatenELMA5(meldezeitraumid, _ExportObjekte) != 0)
            {
                meldezeitraumid = 0;
            }

            Cursor.Current = Cursors.Default;

            if (meldezeitraumid != 0)
            {
                MessageBox.Show("Die ZM-Meldung für " + Meldezeitraum() + " wurde bereitgestellt" + Environment.NewLine +
                "und kann mithilfe der ZM Sendeliste versendet werden.", MeldungTitel(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Writes one period row and its detail rows and returns the period id, or 0 when the
        /// detail insert reports a non-zero result. The correction number from MeldungsArt goes to
        /// InsertZeitraum along with the channel code cast to byte, and it is also handed back
        /// through the out parameter.
        /// </summary>
        private int MeldungSpeichern(out int berichtigung, bool elster)
        {

            Cursor.Current = Cursors.WaitCursor;

            //Berichtigung berechnen
            berichtigung = MeldungsArt();

            //Zeitraum speichern
            int meldezeitraumid = _DataSource.InsertZeitraum((byte)_OnlineAusgabe, berichtigung, false);

            // Meldedaten speichern
            if (meldezeitraumid > 0 && _DataSource.InsertDaten(meldezeitraumid, _ExportObjekte, elster) != 0)
            {
                meldezeitraumid = 0;
            }
            Cursor.Current = Cursors.Default;

            return meldezeitraumid;
        }
        /// <summary>
        /// Returns 0 when GetLetztenZeitraum returns 0, so no correction number is looked up in
        /// that case; otherwise it returns the value from GetBerichtigung.
        /// </summary>
        private int MeldungsArt()
        {
            int berichtigung = 0;

            if (_DataSource.GetLetztenZeitraum() != 0)
            {
                berichtigung = _DataSource.GetBerichtigung();
            }

            return berichtigung;

        }

        /// <summary>
        /// Builds the XML form document and saves it to _AusgabeDatei. It has an xml-data root
        /// naming the form, and an instance holding one datarow of header fields followed by a
        /// dataset with one datarow per export object. Header values come from the client object,
        /// the context and the property broker. The H-prefixed fields come from a ZMKanzleiObjekt
        /// whose values are all empty or 0, so those elements are written empty.
        /// </summary>
        private void ExportFormularServer()
        {

            ZMKanzleiObjekt zmKanzleiObjekt = new ZMKanzleiObjekt();

            zmKanzleiObjekt.KanzleiNr = 0;
            zmKanzleiObjekt.Name = "";
            zmKanzleiObjekt.Art = "";
            zmKanzleiObjekt.Mail = "";
            zmKanzleiObjekt.Telefon = "";
            zmKanzleiObjekt.PLZ = "";
            zmKanzleiObjekt.Ort = "";
            zmKanzleiObjekt.StrasseHausnummer = "";

            // Every element is created in this namespace, while the id attributes stay
            // unqualified; lookups below must use the same namespace or Element returns null.
            System.Xml.Linq.XNamespace xmlns = "http://www.lucom.com/ffw/xml-data-1.0.xsd";

            System.Xml.Linq.XDocument zmXDatei =
                new System.Xml.Linq.XDocument(
            new System.Xml.Linq.XDeclaration("1.0", "UTF-8", ""),
            new System.Xml.Linq.XElement(xmlns + "xml-data",
                new System.Xml.Linq.XElement(xmlns + "form", "catalog://Unternehmen/ust/ZM_Formular_online"
                )));

            // knri1 and knri2 split the client's UStIdNr after two characters, so "DE123456789"
            // gives "DE" and "123456789"; the id needs at least two characters or Substring
            // throws. The berichtigung element is always "false" in this output.
            zmXDatei.Element(xmlns + "xml-data").Add(
                new System.Xml.Linq.XElement(xmlns + "instance",
                    new System.Xml.Linq.XElement(xmlns + "datarow",

                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "knri2"),
                            _MandantObjekt.UStIdNr.Substring(2, _MandantObjekt.UStIdNr.Length - 2)),

                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "jahr"),
                            _Context.Jahr.ToString()),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "berichtigung"), "false"),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "anzeige"),
                            AnzeigeWiderruf(true)),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "widerruf"),
                            AnzeigeWiderruf(false)),

                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Uname"),
                            _MandantObjekt.NameZM),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Ustrasse"),
                            StrasseHausnummer(_MandantObjekt.StrasseHausnummer, true)),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Uhausnr"),
                            StrasseHausnummer(_MandantObjekt.StrasseHausnummer, false)),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Uplz"),
                            _MandantObjekt.PLZ),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Uort"),
                            _MandantObjekt.Ort),


                         new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "knri1"),
                            _MandantObjekt.UStIdNr.Substring(0, 2)),

                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Uart"),
                            _MandantObjekt.Art),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Utelefon"),
                            _MandantObjekt.Telefon),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Uemail"),
                            _MandantObjekt.Mail),
                       new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Hname"),
                            zmKanzleiObjekt.Name),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Hart"),
                            zmKanzleiObjekt.Art),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Hstrasse"),
                            StrasseHausnummer(zmKanzleiObjekt.StrasseHausnummer, true)),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Hhausnr"),
                            StrasseHausnummer(zmKanzleiObjekt.StrasseHausnummer, false)),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Hplz"),
                            zmKanzleiObjekt.PLZ),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Hort"),
                            zmKanzleiObjekt.Ort),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Htelefon"),
                            zmKanzleiObjekt.Telefon),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "Hemail"),
                            zmKanzleiObjekt.Mail),


                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "quartal"),
                            Meldezeitraum()),
                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "quart"),
                            Quartal()),


                        new System.Xml.Linq.XElement(xmlns + "element",
                            new System.Xml.Linq.XAttribute("id", "zlnr"),
                            _TeilnehmerNr))));



            // The dataset becomes a sibling of the header datarow inside instance. The loop
            // reaches it through Element, which returns the first match, so there must be only one
            // dataset.
            zmXDatei.Element(xmlns + "xml-data").Element(xmlns + "instance").Add(
                new System.Xml.Linq.XElement(xmlns + "dataset",
                    new System.Xml.Linq.XAttribute("id", "tbl_ZM_tabelle")));


            // lfd numbers the rows from 1 in list order for zeile_m.
            int lfd = 0;
            foreach (ZMExportObjekt exportobjekt in _ExportObjekte)
            {
                lfd++;
                // Years before 2010 use the layout with a dreieck flag and no umsatz_art; later
                // years drop the flag and send UmsatzArt_Num as a number.
                if (_Context.Jahr < 2010)
                {
                    // The format "{0:#.##}" uses the current culture, rounds to two decimals and
                    // drops trailing zeros. For example, 1234.50 gives "1234.5", with a comma
                    // under a German culture, and 0 gives an empty string.
                    zmXDatei.Element(xmlns + "xml-data").Element(xmlns + "instance").Element(xmlns + "dataset").Add(
                        new System.Xml.Linq.XElement(xmlns + "datarow",

                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "knre1"),
                                exportobjekt.LaenderKennz),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "knre2"),
                                exportobjekt.USTIdNr),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "dreieck"),
                                DreiecksLieferung(exportobjekt.UmsatzArt_Num)),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "betrag"),
                                string.Format("{0:#.##}", exportobjekt.Betrag)),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "zeile_m"),
                                lfd.ToString())));
                }
                else
                {
                    zmXDatei.Element(xmlns + "xml-data").Element(xmlns + "instance").Element(xmlns + "dataset").Add(
                        new System.Xml.Linq.XElement(xmlns + "datarow",

                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "knre1"),
                                exportobjekt.LaenderKennz),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "knre2"),
                                exportobjekt.USTIdNr),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "betrag"),
                                string.Format("{0:#.##}", exportobjekt.Betrag)),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "zeile_m"),
                                lfd.ToString()),
                            new System.Xml.Linq.XElement(xmlns + "element",
                                new System.Xml.Linq.XAttribute("id", "umsatz_art"),
                                exportobjekt.UmsatzArt_Num.ToString())));
                }
            }

            zmXDatei.Save(_AusgabeDatei);
            // XDocument.ToString leaves out the XML declaration, so this text differs from the
            // saved file in that line.
            _MeldeDaten = zmXDatei.ToString();

            _ExportType = RecapitulativeStatementPresetObject.ExportTypes.Formserver;

        }

        /// <summary>
        /// Returns "true" or "false" for the anzeige element (Antrag true) and the widerruf element
        /// (Antrag false). Either can be "true" only when MeldeZeitraum is 2: MonAbg18a 1 sets
        /// anzeige and 2 sets widerruf, so at most one of the pair is "true". The non-short-circuit
        /// &amp; behaves like &amp;&amp; here because both operands are plain values.
        /// </summary>
        private string AnzeigeWiderruf(bool Antrag)
        {
            if (_PropertyBroker.MeldeZeitraum != 2 )
            {
                return System.Boolean.FalseString.ToLower();
            }
            else if (_PropertyBroker.MonAbg18a == 1 & Antrag)
            {
                return System.Boolean.TrueString.ToLower();
            }
            else if (_PropertyBroker.MonAbg18a == 2 & !Antrag)
            {
                return System.Boolean.TrueString.ToLower();
            }
            else
            {
                return System.Boolean.FalseString.ToLower();
            }
        }

        /// <summary>
        /// Splits a combined street and house number at the first digit found after position 0 and
        /// returns the trimmed street part (Strasse true) or the number part. For "Hauptstr. 12a",
        /// PosHausnummer gives 10, so the street is "Hauptstr." and the number is "12a". Without
        /// such a digit the whole text is the street and the number is empty; an empty input yields
        /// "" for both.
        /// </summary>
        private string StrasseHausnummer(string StrasseHausnummer,bool Strasse)
        {
            string text = string.Empty;

            if (Strasse)
            {
                text = StrasseHausnummer;
            }

            int hausnummerpos = 0;

            if (!string.IsNullOrEmpty(StrasseHausnummer))
            {
                hausnummerpos= PosHausnummer(StrasseHausnummer);
            }

            if (hausnummerpos > 0)
            {
                if (Strasse)
                {
                    text = StrasseHausnummer.Substring(0, hausnummerpos);
                }
                else
                {
                    text = StrasseHausnummer.Substring(hausnummerpos, StrasseHausnummer.Length - hausnummerpos);
                }
            }

            return text.Trim();
        }
        /// <summary>
        /// Calls IndexOf for each digit 0 to 9 and keeps the smallest index above 0, starting from
        /// the length, which stands for not found. Only the first occurrence of each digit counts,
        /// and a digit at index 0 is ignored. When no digit qualifies, the method returns 0, which
        /// StrasseHausnummer treats as no split.
        /// </summary>
        private int PosHausnummer(string StrasseHausnummer)
        {
            int posmin = StrasseHausnummer.Length;
            int posakt = 0;

            for (int i = 0; i <= 9; i++)
            {
                posakt = StrasseHausnummer.IndexOf((i).ToString());

                if (posakt > 0 && posakt < posmin)
                {
                    posmin = posakt;
                }
            }
            if (posmin == StrasseHausnummer.Length)
            {
                posmin = 0;
            }
            return posmin;
        }

        /// <summary>
        /// Encodes the period for the quart element from MeldeZeitraum and Zeitraum. MeldeZeitraum
        /// 0 gives "5". A value of 1 gives Zeitraum unchanged, so 3 gives "3". A value of 2 gives
        /// two digits: a Zeitraum that is a multiple of ten becomes 20 plus Zeitraum/10 (30 gives
        /// "23"), and other values are zero-padded (11 gives "11", 3 gives "03"). Any other
        /// MeldeZeitraum gives an empty string.
        /// </summary>
        private string Quartal()
        {
            int quartalid = _PropertyBroker.MeldeZeitraum;

            switch (quartalid)
            {
                case 0:
                    return "5";
                case 2:
                    if (_PropertyBroker.Zeitraum % 10 == 0)
                    {
                        return string.Format("{0:00}", (20 + _PropertyBroker.Zeitraum / 10));
                    }
                    return string.Format("{0:00}", _PropertyBroker.Zeitraum);
                case 1:
                    return _PropertyBroker.Zeitraum.ToString();
                default:
                    return "";
            }
        }

        /// <summary>
        /// Turns the Zeitraum code into the German label used in the XML quartal element and the
        /// ELMA5 message. Code 0 is the calendar year, 1 to 4 are quarters, multiples of ten from
        /// 10 to 120 are months, and 11 to 14 are two-month periods; unknown codes give an empty
        /// string.
        /// </summary>
        private string Meldezeitraum()
        {
            switch (_PropertyBroker.Zeitraum)
            {
                case 0:
                    return "Kalenderjahr";
                case 1:
                    return "1. Quartal";
                case 2:
                    return "2. Quartal";
                case 3:
                    return "3. Quartal";
                case 4:
                    return "4. Quartal";

                case 10:
                    return "Januar";
                case 20:
                    return "Februar";
                case 30:
                    return "März";
                case 40:
                    return "April";
                case 50:
                    return "Mai";
                case 60:
                    return "Juni";
                case 70:
                    return "Juli";
                case 80:
                    return "August";
                case 90:
                    return "September";
                case 100:
                    return "Oktober";
                case 110:
                    return "November";
                case 120:
                    return "Dezember";

                case 11:
                    return "Januar/Februar";
                case 12:
                    return "April/Mai";
                case 13:
                    return "Juli/August";
                case 14:
                    return "Oktober/November";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gives "true" only for an UmsatzArt_Num of 2; the result goes to the dreieck element of
        /// the pre-2010 layout.
        /// </summary>
        private string DreiecksLieferung(int UmsatzArt)
        {
            if (UmsatzArt == 2)
            {
                return System.Boolean.TrueString.ToLower();
            }
            else
            {
                return System.Boolean.FalseString.ToLower();
            }
        }

        /// <summary>
        /// Writes the portal file as plain lines: two version marker lines, a header row, then one
        /// comma-separated row per export object holding the combined id, the amount and
        /// UmsatzArt_Alpha.
        /// </summary>
        private void ExportOnlinePortal()
        {

            ArrayList portaldatei = new ArrayList();

            portaldatei.Add("#v3.0");
            portaldatei.Add("#ve3.2.0");
            portaldatei.Add("Umsatzsteuer-Identifikationsnummer (USt-IdNr.),Summe (Euro),Art der Leistung");

            foreach (ZMExportObjekt exportobjekt in _ExportObjekte)
            {
                // The amount uses InvariantCulture, so its decimal separator is a dot and cannot
                // clash with the comma separators. For example, "AT", "U12345678" and 1500.50 give
                // "ATU12345678,1500.5," followed by UmsatzArt_Alpha. A zero amount leaves the
                // middle field empty, and no field is quoted.
                portaldatei.Add(exportobjekt.LaenderKennz + exportobjekt.USTIdNr + "," + (string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:#.##}", exportobjekt.Betrag) + "," + exportobjekt.UmsatzArt_Alpha));
            }

            // The ArrayList is copied into a string array for WriteAllLines; only strings are ever
            // added, so the typed copy succeeds.
            string[] zeilen = new string[portaldatei.Count];
            portaldatei.CopyTo(zeilen);

            System.IO.File.WriteAllLines(_AusgabeDatei, zeilen);

            // Joins the same lines that were written to the file, using Environment.NewLine
            // between them.
            _MeldeDaten = string.Join(Environment.NewLine, zeilen);

            _ExportType = RecapitulativeStatementPresetObject.ExportTypes.Portal;

        }

        /// <summary>
        /// Returns true when _AusgabeDatei does not exist, or when it exists and the user answers
        /// Yes, which deletes the file at once. A No answer returns false, and ExportData then
        /// writes nothing. Yes is the default button, so pressing Enter confirms the deletion.
        /// </summary>
        private bool DateiOk()
        {
            bool datenausgabe = true;

            System.IO.FileInfo ausgaberdatei = new System.IO.FileInfo(_AusgabeDatei);

            if (System.IO.File.Exists(_AusgabeDatei))
            {
                datenausgabe = false;
                if (MessageBox.Show("Soll die vorhandene Datei '" + ausgaberdatei.Name + "' überschrieben werden?", MeldungTitel(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    System.IO.File.Delete(_AusgabeDatei);
                    datenausgabe = true;
                }
            }
            return datenausgabe;
        }

        /// <summary>
        /// Builds the caption for every message box from _OnlineAusgabe. Codes 3 and 4 have their
        /// own names, and every other code, 7 included, gets the ELMA5 wording; each caption starts
        /// with "Online Ausgabe ".
        /// </summary>
        private string MeldungTitel()
        {
            string titelbezeichnung = string.Empty;

            if (_OnlineAusgabe == 3)
            {
                titelbezeichnung = "Elster Online Portal";
            }
            else if (_OnlineAusgabe == 4)
            {
                titelbezeichnung = "Formularserver BFV";
            }
            else
            {
                titelbezeichnung = "BZStOnline-ELMA5 - Bereitstellung für den elektr. Versand";
            }

            titelbezeichnung = "Online Ausgabe " + titelbezeichnung;

            return titelbezeichnung;
        }

        private int AusgabeElstervesendeliste(string meldedaten, RecapitulativeStatementPresetObject.ExportTypes exportType, int berichtigung)
        {
            int meldungid = 0;
            Tampa.Elster.MicroKernel.Operator myElsterOperator = new Tampa.Elster.MicroKernel.Operator(_Database, _Cache, _zMWorkitem.Services);

            RecapitulativeStatementPresetObject recapitulativeStatementPreset = new RecapitulativeStatementPresetObject(exportType);

            RecapitulativeStatementDataObject recapitulativeStatementData = new RecapitulativeStatementDataObject()
            {
                Data = meldedaten
            };

            Tampa.Elster.MicroKernel.Repository.ElsterObject elsterObject = new Tampa.Elster.MicroKernel.Repository.ElsterObject(1, recapitulativeStatementPreset, recapitulativeStatementData)
            {
                IsMasterRecord = true,
                AssessmentPeriodId = _Context.ZeitId,
                ClientId = _Context.PersonId,
                OfficeId = _Context.ZustKanzlei,
                ApplicationId = 3520,
                TemplateKey = 3520,
                TaxNumber = _MandantObjekt.UStIdNr,
                TaxOfficeId = _DataSource.GetIDFinanzamt(),
                TaxCaseMandator = _MandantObjekt.NameZM,
                Amount = SummeMeldung(),
                SequenceId = ZMBasisFunktionen.MeldezeitraumElsterSendeliste(_PropertyBroker.Zeitraum),
                TaxCaseExtendedInfo = ErweiterteInfo(berichtigung),
            };

            elsterObject.Settings.SignatureType = SignatureTypes.AUTOMATIC_LAST;


            ElsterRecordList erliste = new ElsterRecordList();
            erliste.Add(Tampa.Tax.Base.ElsterList.ElsterObjectConverter.Convert(elsterObject, _zMWorkitem));
            myElsterOperator.Store(erliste, ElsterStoringOptions.StoreAndSendToBox | ElsterStoringOptions.AsFormerAmendment);
            
            foreach (Tampa.Elster.MicroKernel.Contract.ElsterRecord meldung in erliste)
            {
                meldungid = meldung.ElsterObjectId.Value;
            }
            return meldungid;
        }

        /// <summary>
        /// Adds up Betrag over _ExportObjekte; a null or empty list gives 0, so the nullable result
        /// as written is never null.
        /// </summary>
        private decimal? SummeMeldung()
        {
            decimal summebetrag=new decimal();
            if (_ExportObjekte != null)
            {
                foreach (ZMExportObjekt exobjekt in _ExportObjekte)
                {
                    summebetrag = summebetrag + exobjekt.Betrag;
                }
            }
            return summebetrag;
        }

        /// <summary>
        /// Returns "Berichtigung" when the data source's Berichtigung.Erstellen is set and
        /// "Erstmeldung" otherwise.
        /// </summary>
        private string ErweiterteInfo(int berichtigung)
        {
            string info = string.Empty;
            if (_DataSource.Berichtigung.Erstellen)
            {
                info = "Berichtigung";
            }
            else
            {
                info = "Erstmeldung";
            }
            return info;
        }

        private int MeldezeitraumElsterSendeliste()
        {

            switch (_PropertyBroker.Zeitraum)
            {
                case 10:
                    // Januar
                    return 1;
                case 20:
                    // Februar
                    return 2;
                case 30:
                    // März
                    return 3;
                case 40:
                    // April
                    return 4;
                case 50:
                    // Mai
                    return 5;
                case 60:
                    // Juni
                    return 6;
                case 70:
                    // Juli
                    return 7;
                case 80:
                    // August
                    return 8;
                case 90:
                    // September
                    return 9;
                case 100:
                    //Oktober
                    return 10;
                case 110:
                    // November
                    return 11;
                case 120:
                    // Dezember
                    return 12;
                case 0:
                    // Jahreszeitraum
                    return 0;
                case 1:
                    // 1. Quartal
                    return 41;
                case 2:
                    // 2. Quartal
                    return 42;
                case 3:
                    // 3. Quartal
                    return 43;
                case 4:
                    // 4. Quartal
                    return 44;
                case 11:
                    return 111;
                case 12:
                    return 112;
                case 13:
                    return 113;
                case 14:
                    return 114;
                default:
                    return 99;
            }
        }
    }

    /// <summary>
    /// Plain holder with public fields and no behaviour of its own.
    /// </summary>
    public class ZMBerichtigung
    {
        public bool Erstellen;
        public int Anzahl;
    }

    public class ZMSumme
    {
        public string Typ { get; set; }
        public decimal Betrag { get; set; }
    }
    public class UStVASumme
    {
        public string GroupName { get; set; }
        public string FieldName { get; set; }
        public decimal? Value { get; set; }
    }
}
