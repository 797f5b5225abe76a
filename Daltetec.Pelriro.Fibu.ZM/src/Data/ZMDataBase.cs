/*
 * Builds and runs the SQL behind the Zusammenfassende Meldung of one person and year. It lists
 * booking rows, totals them by the types L, S and D, and turns them into export objects, then
 * stores reports as RE_ZM_Zeitraum rows with RE_ZM_Daten rows, or as tEGZM rows for the older
 * layout. Most queries take person and year from the ContextData and the Zeitraum, month range,
 * display and filter options from the ZMPropertyBroker, and many write these values into the SQL
 * text as literals. Years before 2012 read the tEGZM tables, Zustand 4 reads manually entered
 * data, and all other listings go through the stored procedure REs_ZusammenfassendeMeldung_Get.
 * Calling SQLGetList first matters: it re-arms the totals query, rebuilds the KumKreis list and
 * clears the cached Berichtigung that the export and GetBerichtigung read. A report counts as
 * existing when RE_ZM_Zeitraum joins to one of three Elster tables, and an optional Brexit.ini
 * date restricts rows with GB IDs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Xml;

using Basis.DataLayer;
using Basis.Tools;

using Tampa.Kernel;
using Tampa.Framework.Library.Services;

namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    /// <summary>
    /// Holds no connection of its own: each method builds its command through the DataContext it
    /// was given. Most readers are opened with CommandBehavior.CloseConnection, so the connection
    /// closes when the using block disposes the reader.
    /// </summary>
    public class ZMDataBase
    {
        // Member
        private readonly DataContext _DataContext;
        private List<ZMSumme> _SummeZM;
        private ZMPropertyBroker _PropertyBroker;
        /// <summary>
        /// Comma-separated person ids from InitKumKreisSQL. When this is empty, the queries filter
        /// on the context person alone; otherwise they filter on the whole list. SQLGetList,
        /// GetSummenZM and GetSummenManuelleZM rebuild it, and SQLWhere and SQLStoredProcedure read
        /// it.
        /// </summary>
        private string _KumKreisSQL;
        /// <summary>
        /// Cache behind the Berichtigung property. Null means the next access queries again, and
        /// SQLGetList sets it back to null for each new listing.
        /// </summary>
        private ZMBerichtigung _Berichtigung;
        /// <summary>
        /// Lets GetSummenZM query only once after each SQLGetList. It starts true, so a first call
        /// works without a listing; once cleared, further calls return an empty list.
        /// </summary>
        private bool _GetSummenZM = true;
        private Tampa.Framework.Library.Services.Database Database;
        /// <summary>
        /// Supplies Jahr, PersonId and MitId, which most queries embed. The year also decides
        /// between the pre-2012 tEGZM tables and the RE_ZM tables.
        /// </summary>
        private ContextData _Context;

        /// <summary>
        /// Read only by SQLVersendet, where it decides whether a CSPlus setup passes setup type 2
        /// or 1.
        /// </summary>
        private bool _TsenitMitCsplus;

        //  Konstruktor
        public ZMDataBase(DataContext datacontext, ZMPropertyBroker propertybroker, ContextData context, bool tsenitmitcsplus)
        {
            _DataContext = datacontext;

            // Auspraegung can write the broker's Anzeige, so the broker's state can change as a
            // side effect of building a listing.
            _PropertyBroker = propertybroker;
            _Context = context;

            _TsenitMitCsplus = tsenitmitcsplus;
        }

        /// <summary>
        /// Asks RE_ZM_UStIDCheck whether the row's UStID and type are acceptable for this person,
        /// year and Zeitraum. The procedure's return value is handed back through OK so the caller
        /// can read the exact code; only 0 counts as success.
        /// </summary>
        internal bool CheckUStIDAndTypeOK(ZMDataObject data, ref int OK)
        {
            DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@ZMID", data.ID),
                                                   _DataContext.CreateParameter("@Jahr", _Context.Jahr),
                                                   _DataContext.CreateParameter("@PersonID", _Context.PersonId),
                                                   _DataContext.CreateParameter("@Zeitraum", _PropertyBroker.Zeitraum),
                                                   _DataContext.CreateParameter("@UStID", data.UmsatzsteuerID),
                                                   _DataContext.CreateParameter("@Type", data.Type.Key),
                                                   _DataContext.CreateParameter("@Ok", System.Data.DbType.Int32, System.Data.ParameterDirection.ReturnValue)};

            _DataContext.ExecuteNonQuery("RE_ZM_UStIDCheck", System.Data.CommandType.StoredProcedure, myPars);

            // The ReturnValue parameter is the last element of the array, so index Length - 1
            // reads it. Adding a parameter after it would break this lookup, and the same pattern
            // is used by every procedure call in this class.
            OK = (int)myPars[myPars.Length - 1].Value;
            if (OK == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs RE_ZM_Delete_Empty_Zeitraum without any parameters, so its scope is decided inside
        /// the procedure and not by the current person, year or Zeitraum.
        /// </summary>
        internal void Delete_Empty_Manual_ZM()
        {
            _DataContext.ExecuteNonQuery("RE_ZM_Delete_Empty_Zeitraum", System.Data.CommandType.StoredProcedure);
        }

        /// <summary>
        /// Deletes one RE_ZM data row by its id through RE_ZM_Delete_Data.
        /// </summary>
        internal void DeleteData(int id)
        {
            DbParameter[] myPars = new DbParameter[]{_DataContext.CreateParameter("@IDZM", id)};

            _DataContext.ExecuteNonQuery("RE_ZM_Delete_Data", System.Data.CommandType.StoredProcedure, myPars);
        }

        /// <summary>
        /// Removes the data rows of one reporting period, identified by its RE_ZM_Zeitraum id,
        /// through RE_ZM_Delete_All_Data_For_ZM.
        /// </summary>
        internal void DeleteDataForZM(int idREZeitraum)
        {
            DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@IDZR", idREZeitraum) };
            _DataContext.ExecuteNonQuery("RE_ZM_Delete_All_Data_For_ZM", System.Data.CommandType.StoredProcedure, myPars);
        }

        /// <summary>
        /// Inserts or updates one manually entered row via RE_ZM_Upsert_Data and returns the
        /// procedure's return value from the last parameter. idData names the row to update; the
        /// procedure decides whether it inserts instead.
        /// </summary>
        internal Int32 UpsertManualDataForZM(int idData, int idREZeitraum, string ustid, int betrag, int type, Boolean manualOnly)
        {
            DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@IDZM", idData),
                                                       _DataContext.CreateParameter("@IDZR", idREZeitraum),
                                                       _DataContext.CreateParameter("@UStIdNr", ustid),
                                                       _DataContext.CreateParameter("@Betrag", betrag),
                                                       _DataContext.CreateParameter("@Type", type),
                                                       _DataContext.CreateParameter("@Id", DbType.Int32, ParameterDirection.ReturnValue) };

            _DataContext.ExecuteNonQuery("RE_ZM_Upsert_Data", System.Data.CommandType.StoredProcedure, myPars);

            return (Int32)myPars[myPars.Length - 1].Value; 
        }

        /// <summary>
        /// Returns the SQL text for the main list and, through commandtimeout, the scaled timeout
        /// that SetDbCommand gives it, so a caller running the text itself can use the same limit.
        /// It sets _GetSummenZM first, so the next GetSummenZM call queries again.
        /// </summary>
        internal string SQLGetList(out int commandtimeout)
        {           
            string st = string.Empty;

            _GetSummenZM = true;

            // Years before 2012 use the tEGZM tables through a plain SELECT; later years choose
            // between manual data and the stored procedure.
            if (_Context.Jahr < 2012)
            {
                st = SQLVor2102();
            }
            else
            {
                // Zustand 4 lists manually entered rows from RE_ZM_Daten instead of booking data.
                if (_PropertyBroker.Zustand == 4)
                {
                    st = SQLManuelleZM();
                }
                else
                {
                    // Runs REp_ZM_CHECK_ElsterObject before the list is built. Any changes it
                    // makes are therefore in place before GetLetztenZeitraum runs inside
                    // Auspraegung and SQLStoredProcedure.
                    CheckVerknuepfungElsterVersendeliste();
                   
                    // Must be rebuilt before SQLStoredProcedure runs, because that method copies
                    // _KumKreisSQL into @Mandanten.
                    _KumKreisSQL = InitKumKreisSQL();
                    
                    // Dropping the cached Berichtigung makes the next access of the property rerun
                    // BerichtigungSetzen with the current broker settings.
                    if (_Berichtigung != null)
                    {
                        _Berichtigung = null;
                    }
                    // Auspraegung() is evaluated before SQLStoredProcedure builds its text, and it
                    // may change the broker's Anzeige from 3 to 2 on the way.
                    st = SQLStoredProcedure(false, Auspraegung());
                }
            }
            // SetDbCommand builds a command here only to read its timeout; nothing is executed.
            commandtimeout = SetDbCommand(st).CommandTimeout;
            return st;
        }

        /// <summary>
        /// Runs REp_ZM_CHECK_ElsterObject for the context person and year; nothing is read back,
        /// only the procedure's own effects count.
        /// </summary>
        private void CheckVerknuepfungElsterVersendeliste()
        {
            DbParameter[] myPars = {_DataContext.CreateParameter("@PersonId", _Context.PersonId),
                                                               _DataContext.CreateParameter("@Jahr", _Context.Jahr)};

            _DataContext.ExecuteNonQuery("REp_ZM_CHECK_ElsterObject", System.Data.CommandType.StoredProcedure, myPars);
        }

        private byte Auspraegung()
        {
            byte auspraegung = 1;
            if (_PropertyBroker.Anzeige != 1)
            {
                auspraegung = 2;
                // Letzter Zeitraum = 0: Berichtigungsoption nicht wählbar, da 0 Meldungen gefunden wurden
                if (GetLetztenZeitraum() != 0)
                {
                    if (_PropertyBroker.Anzeige == 2)
                    {
                        auspraegung = 3;
                    }
                    else
                    {
                        auspraegung = 4;
                    }
                }
                else
                {
                    // Anzeige, Nur Berichtigung wird auf Anzeige, Alle gesetzt, da 0 Meldungen gefunden wurden
                    if (_PropertyBroker.Anzeige == 3)
                    {
                        // The broker keeps Anzeige 2 after this call, so later reads of Anzeige
                        // see the downgraded value.
                        _PropertyBroker.Anzeige = 2;
                    }
                }
            }

            return auspraegung;
        }

        /// <summary>
        /// Turns report rows into ZMExportObjekt items. For Zustand other than 4 it runs the stored
        /// procedure with the given auspraegung; for Zustand 4 it reads the manual rows of psid,
        /// jahr and the broker's Zeitraum. psid and jahr are used only in the manual query, because
        /// the procedure path takes person and year from the context. The wait cursor is shown
        /// while reading.
        /// </summary>
        internal List<ZMExportObjekt> GetExportObjekte(int psid,int jahr,byte auspraegung)
        {
            bool ausgabedaten = true;
            List<ZMExportObjekt> liste = new List<ZMExportObjekt>();

            int anzeige = _PropertyBroker.Anzeige;

            if (anzeige == 1)
            {
                _PropertyBroker.Anzeige = 2;
            }

            _PropertyBroker.Anzeige = anzeige;

            Cursor.Current = Cursors.WaitCursor;

            string SQL;

            if (_PropertyBroker.Zustand != 4)
            {
                SQL = SQLStoredProcedure(false, auspraegung);
                using (NullableDataReader dr = _DataContext.ExecuteReader(SetDbCommand(SQL), CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                    {
                        ausgabedaten = false;
                        // Reading Berichtigung may run BerichtigungSetzen on first access. When a
                        // correction is being made, only rows whose Betrag differs from Betrag
                        // gemeldet are exported; otherwise every row passes this test.
                        if (Berichtigung.Erstellen)
                        {
                            if (dr.GetDecimal("Betrag") != dr.GetDecimal("Betrag gemeldet"))
                            {
                                ausgabedaten = true;
                            }
                        }
                        else
                        {
                            ausgabedaten = true;
                        }

                        // Rows whose UStID column holds the marker text " Fehlt!", leading space
                        // included, are never exported, whatever the correction check decided.
                        if (dr.GetString("Umsatzsteuer-IdNr.") == " Fehlt!")
                        {
                            ausgabedaten = false;
                        }

                        if (ausgabedaten)
                        {
                            ZMExportObjekt objekt = new ZMExportObjekt();
                            // Splits the ID after two characters: "AT12345" becomes LaenderKennz
                            // "AT" and USTIdNr "12345". An ID of two characters or fewer gets an
                            // empty country code and USTIdNr "fehlt".
                            if (dr.GetString("Umsatzsteuer-IdNr.").Length > 2)
                            {
                                objekt.LaenderKennz = dr.GetString("Umsatzsteuer-IdNr.").Substring(0, 2);
                                objekt.USTIdNr = dr.GetString("Umsatzsteuer-IdNr.").Substring(2, dr.GetString("Umsatzsteuer-IdNr.").Length - 2);
                            }
                            else
                            {
                                objekt.LaenderKennz = string.Empty;
                                objekt.USTIdNr = "fehlt";
                            }
                            objekt.Betrag = dr.GetDecimal("Betrag");
                            objekt.UmsatzArt_Alpha = dr.GetString("Typ");

                            // Maps the letter type to the numeric type and to the MeldeTyp that
                            // InsertDaten stores. L gives 0 and 1, S gives 1 and 6, and D gives 2
                            // and 3. Any other letter leaves both unset here.
                            switch (objekt.UmsatzArt_Alpha)
                            {
                                case "L":
                                    objekt.UmsatzArt_Num = 0;
                                    objekt.MeldeTyp = 1;
                                    break;
                                case "S":
                                    objekt.UmsatzArt_Num = 1;
                                    objekt.MeldeTyp = 6;
                                    break;
                                case "D":
                                    objekt.UmsatzArt_Num = 2;
                                    objekt.MeldeTyp = 3;
                                    break;
                            }

                            liste.Add(objekt);
                        }
                    }
                }
            }
            else
            {
                // The manual branch reads the stored type number rather than a letter. psid, jahr
                // and the broker's Zeitraum are written straight into the text, and only periods
                // flagged Manuell = 1 are read.
                SQL = "SELECT a.UStIdNr as [Umsatzsteuer-IdNr.], a.Meldebetrag as [Betrag], a.Meldetyp as [Typ] FROM RE_ZM_Daten a " +
                      "JOIN RE_ZM_Zeitraum b on a.IdRE_ZM_Zeitraum = b.Id WHERE b.Kalenderjahr = " + jahr.ToString() +
                      " AND b.Manuell = 1 AND b.PersonId = " + psid.ToString() + " AND b.Zeitraum = " + _PropertyBroker.Zeitraum.ToString();
                using (NullableDataReader dr = _DataContext.ExecuteReader(SetDbCommand(SQL), CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                    {
                        // IDs that are empty or only whitespace are skipped. Unlike the other
                        // branch, this one has no Fehlt! check and no correction check.
                        if (!String.IsNullOrEmpty(dr.GetString("Umsatzsteuer-IdNr.").Trim()))
                        {
                            ZMExportObjekt objekt = new ZMExportObjekt();
                            if (dr.GetString("Umsatzsteuer-IdNr.").Length > 2)
                            {
                                objekt.LaenderKennz = dr.GetString("Umsatzsteuer-IdNr.").Substring(0, 2);
                                objekt.USTIdNr = dr.GetString("Umsatzsteuer-IdNr.").Substring(2, dr.GetString("Umsatzsteuer-IdNr.").Length - 2);
                            }
                            else
                            {
                                objekt.LaenderKennz = string.Empty;
                                objekt.USTIdNr = "fehlt";
                            }
                            objekt.Betrag = dr.GetDecimal("Betrag");
                            // Typ is read as a 16-bit value and narrowed to byte. The switch then
                            // fills in the letter and MeldeTyp with the same pairs as the
                            // stored-procedure branch.
                            objekt.UmsatzArt_Num = (byte)dr.GetInt16("Typ");

                            switch (objekt.UmsatzArt_Num)
                            {
                                case 0:
                                    objekt.UmsatzArt_Alpha = "L";
                                    objekt.MeldeTyp = 1;
                                    break;
                                case 1:
                                    objekt.UmsatzArt_Alpha = "S";
                                    objekt.MeldeTyp = 6;
                                    break;
                                case 2:
                                    objekt.UmsatzArt_Alpha = "D";
                                    objekt.MeldeTyp = 3;
                                    break;
                            }
                            liste.Add(objekt);
                        }
                    }
                }
            }

            Cursor.Current = Cursors.Default;

            return liste;
        }

        private ZMBerichtigung BerichtigungSetzen()
        {
            ZMBerichtigung berichtigungindatenbank = new ZMBerichtigung();

            berichtigungindatenbank.Erstellen = false;
            berichtigungindatenbank.Anzahl = 0;

            // Letzter Zeitraum = 0: Berichtigungsoption nicht wählbar, da 0 Meldungen gefunden wurden
            if (GetLetztenZeitraum() != 0)
            {
                string SQL = SQLStoredProcedure(false, 4);
                // Appending works because the text from SQLStoredProcedure ends in a parameter
                // list. The loop below expects an Anzahl column in this mode.
                SQL = SQL + ", @Count = 1";

                Cursor.Current = Cursors.WaitCursor;
                using (NullableDataReader dr = _DataContext.ExecuteReader(SetDbCommand(SQL), CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                    {
                        if (dr.GetInt32("Anzahl") != 0)
                        {
                            berichtigungindatenbank.Anzahl = dr.GetInt32("Anzahl");
                            berichtigungindatenbank.Erstellen = true;
                        }
                    }
                }
                Cursor.Current = Cursors.Default;
            }

            return berichtigungindatenbank;
        }

        /// <summary>
        /// Computes the correction state once and caches it in _Berichtigung. It stays fixed until
        /// SQLGetList clears the cache, so broker changes made in between are not reflected.
        /// </summary>
        public ZMBerichtigung Berichtigung
        {
            get
            {
                if (_Berichtigung == null)
                {
                    _Berichtigung = BerichtigungSetzen();
                }
                return _Berichtigung;
            }
        }
        
        /// <summary>
        /// Builds the person list for the filters. It is empty when the broker has no KumKreisSQL;
        /// otherwise it is that list with the context person appended when PersonId is positive.
        /// Example: KumKreisSQL "12,15" with PersonId 7 gives "12,15,7", while PersonId 0 leaves
        /// "12,15".
        /// </summary>
        private string InitKumKreisSQL()
        {
            if (!string.IsNullOrEmpty(_PropertyBroker.KumKreisSQL))
            {
                if (_Context.PersonId > 0)
                {
                    return (_PropertyBroker.KumKreisSQL + "," + _Context.PersonId.ToString());
                }
                else
                {
                    return _PropertyBroker.KumKreisSQL;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns totals per type, querying only while _GetSummenZM is set and clearing it at
        /// once; a second call before the next SQLGetList returns an empty list. Years before 2012
        /// group tEGZMMeldung by Dreiecksgeschaeft. Later years sum RE_ZM_Meldung by Typ under the
        /// WHERE clause from SQLWhere.
        /// </summary>
        internal List<ZMSumme> GetSummenZM()
        {
            _KumKreisSQL = InitKumKreisSQL();

            List<ZMSumme> sumzm = new List<ZMSumme>();
            string SQL = string.Empty;

            if (_GetSummenZM)
            {
                _GetSummenZM = false;
                if (_Context.Jahr < 2012)
                {
                    // Dreiecksgeschaeft 0 becomes L, 1 becomes S and any other value D. The
                    // broker's Zeitraum is matched against the Quartal column.
                    SQL = string.Format("SELECT CASE WHEN tEGZMMeldung.Dreiecksgeschaeft = 0 THEN 'L' \r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\tELSE CASE WHEN tEGZMMeldung.Dreiecksgeschaeft = 1 THEN 'S' ELSE 'D' END END AS [TYP],\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\tSUM(tEGZMMeldung.Meldebetrag) AS [Betrag]\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\tFROM tEGZMMeldung INNER JOIN tEGZMZeitraum ON tEGZMMeldung.idEGZMZeitraum = tEGZMZeitraum.idEGZMZeitraum INNER JOIN Person_v4 ON tEGZMZeitraum.Ps_ID = Person_v4.Ps_Id\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\tWHERE tEGZMZeitraum.Kalenderjahr = {0} AND tEGZMZeitraum.Ps_ID = {1} AND tEGZMZeitraum.Quartal = {2}\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\tGROUP BY tEGZMZeitraum.Kalenderjahr, tEGZMMeldung.Dreiecksgeschaeft", _Context.Jahr.ToString(), _Context.PersonId.ToString(), _PropertyBroker.Zeitraum);
                }
                else
                {

                    // Grouping by Jahr as well as Typ still yields one row per Typ, because
                    // SQLWhere limits the query to a single year.
                    SQL = "SELECT SUM(" + FieldNotation("Betrag") +
                          ") AS " + FieldNotation("Betrag") + ", " +
                          FieldNotation("Typ") + " AS " + FieldNotation("Typ") +
                          " FROM RE_ZM_Meldung";

                    if (!string.IsNullOrEmpty(_KumKreisSQL))
                    {
                        // With a KumKreis list the FROM part cross-joins Person_V4, and SQLWhere
                        // adds the matching join condition. Both steps test the same _KumKreisSQL,
                        // so they stay in step.
                        SQL = SQL + ", Person_V4";
                    }

                    SQL = SQL + SQLWhere();

                    SQL = SQL +
                          " GROUP BY " + FieldNotation("Jahr") +
                          ", " + FieldNotation("Typ");

                }
                
                using (NullableDataReader dr = _DataContext.ExecuteReader(SetDbCommand(SQL), CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                    {
                        ZMSumme sum = new ZMSumme();
                        sum.Betrag = dr.GetDecimal("Betrag");
                        sum.Typ = dr.GetString("Typ");
                        sumzm.Add(sum);
                    }
                }
            }
            _SummeZM = sumzm;

            return sumzm;
        }

        /// <summary>
        /// Totals the manually entered rows of the context person, year and Zeitraum by their
        /// stored type number and converts it to a letter: 0 gives L, 1 gives S, 2 gives D and
        /// anything else "unbekannt". Unlike GetSummenZM, it queries on every call.
        /// </summary>
        internal List<ZMSumme> GetSummenManuelleZM()
        {
            _KumKreisSQL = InitKumKreisSQL();

            List<ZMSumme> sumzm = new List<ZMSumme>();
            string SQL = "SELECT SUM(a.Meldebetrag) as Betrag, a.Meldetyp as Typ\r\n" +
                          "FROM RE_ZM_Daten a JOIN RE_ZM_Zeitraum b on a.IdRE_ZM_Zeitraum = b.Id\r\n" +
                          "WHERE b.PersonID = " + _Context.PersonId.ToString() + "\r\n" +
                          "AND b.Kalenderjahr = " + _Context.Jahr.ToString() + "\r\n" +
                          "AND b.Zeitraum = " + _PropertyBroker.Zeitraum.ToString() + "\r\n" +
                          "AND b.Manuell = " + 1.ToString() + "\r\n" +
                          "GROUP BY a.Meldetyp";   
            
            using (NullableDataReader dr = _DataContext.ExecuteReader(SetDbCommand(SQL), CommandBehavior.CloseConnection))
            {
                while (dr.Read())
                {
                    ZMSumme sum = new ZMSumme();
                    sum.Betrag = dr.GetDecimal("Betrag");

                    string typ="";

                    switch (dr.GetInt16("Typ"))
                    {
                        case 0: typ="L";
                            break;
                        case 1: typ="S";
                            break;
                        case 2: typ="D";
                            break;
                        default: typ="unbekannt";
                            break;
                    }

                    sum.Typ = typ;
                    sumzm.Add(sum);
                }
            }
            _SummeZM = sumzm;

            return sumzm;
        }

        // SQLs

        private DbCommand SetDbCommand(String SQLStatement)
        {
            // Every text query run through this helper gets twenty times the command's default
            // timeout. For example, a default of 30 seconds becomes 600.
            DbCommand LDbCommand = _DataContext.CreateCommand(SQLStatement, System.Data.CommandType.Text);
            LDbCommand.CommandTimeout = LDbCommand.CommandTimeout * 20;
            return LDbCommand;
        }

        /// <summary>
        /// Loads the client's master data from tTempMandantenBrowser. The country code comes from
        /// Land, matched on the home country or, failing that, the postal country. Only the first
        /// row is read, and the method returns null when the person has no row.
        /// </summary>
        internal ZMMandantObjekt GetMandantObjekt()
        {
            String SQL = "SELECT " +
                      "tTempMandantenBrowser.dlNr AS [Md.-Nr.], " +
                      "tTempMandantenBrowser.dsKurzname AS " +
                      "[Kurzname], " +
                      "ISNULL(dcISO2, '') AS [Landkzl], " +
                      "ISNULL(tTempMandantenBrowser.dsRechtsform, '') AS [Rechtsform], " +
                      "ISNULL(tTempMandantenBrowser.dsUnternehmensart, '') AS [Unternehmensart], " +
                      "ISNULL(tTempMandantenBrowser.dsSteuernummer, '') AS [Steuernummer], " +
                      "ISNULL(tTempMandantenBrowser.dsTelefon, '') AS [Telefon], " +
                      "ISNULL(tTempMandantenBrowser.dsFax, '') AS [Fax], " +
                      "ISNULL(tTempMandantenBrowser.dsEMail, '') AS [E-Mail], " +
                      "ISNULL(tTempMandantenBrowser.dlZustKanzleiNr, 0) AS [Nr. zust. Kanzlei], " +
                      "ISNULL(tTempMandantenBrowser.dsHAStrasse, '') AS [Straße (HA)], " +
                      "ISNULL(tTempMandantenBrowser.dsHAPlz, '') AS [PLZ (HA)], " +
                      "ISNULL(tTempMandantenBrowser.dsHAOrt, '') AS [Ort (HA)], " +
                      "ISNULL(tTempMandantenBrowser.dsPAStrasse, '') AS [Straße (PA)], " +
                      "ISNULL(tTempMandantenBrowser.dsPAPlz, '') AS [PLZ (PA)], " +
                      "ISNULL(tTempMandantenBrowser.dsPAOrt, '') AS [Ort (PA)], " +
                      "ISNULL(tTempMandantenBrowser.dsUStID, '') AS " +
                      "[USt-ID], " +
                      "tTempMandantenBrowser.dbKanzlei AS [IstKanzlei] " +
                      "FROM tTempMandantenBrowser left outer join Land on ISNULL(dsHALand, dsPALand) = La_Kurz  ";

            SQL = SQL + " WHERE idPerson = " + _Context.PersonId.ToString();

            // Unlike the list queries, this reader keeps the default timeout, because it does not
            // go through SetDbCommand.
            using (NullableDataReader dr = _DataContext.ExecuteReader(SQL, CommandType.Text, CommandBehavior.CloseConnection))
            {
                if (dr.Read())
                {
                    ZMMandantObjekt mandant = new ZMMandantObjekt();
                    mandant.MandantNr = dr.GetInt32("md.-Nr.");
                    // ISNULL in the query turns a missing office number into 0, so .Value never
                    // meets a null here.
                    mandant.ZustKanzlei = dr.GetNullableInt32("Nr. zust. Kanzlei").Value;
                    mandant.UStIdNr = dr.GetString("USt-ID").Trim();
                    mandant.Telefon = dr.GetString("Telefon");
                    mandant.Mail = dr.GetString("E-Mail");
                    mandant.Name = dr.GetString("Kurzname");
                    // The Rechtsform is appended only when the short name does not already contain
                    // it, compared without regard to case. Example: "Muster" with "GmbH" becomes
                    // "Muster GmbH", while "Muster GmbH" stays as it is.
                    if (dr.GetString("Rechtsform") != string.Empty)
                    {
                        if (!mandant.Name.ToLower().Contains(dr.GetString("Rechtsform").ToLower()))
                        {
                            mandant.Name = mandant.Name + " " + dr.GetString("Rechtsform");
                        }
                    }
                    mandant.StrasseHausnummer = dr.GetString("Straße (HA)");
                    mandant.PLZ = dr.GetString("PLZ (HA)");
                    mandant.Ort = dr.GetString("Ort (HA)");
                    // The postal address replaces the home address only when street, postal code
                    // and city are all empty. One filled field keeps the home address, even if it
                    // is incomplete.
                    if (mandant.Ort == string.Empty && mandant.StrasseHausnummer == string.Empty && mandant.PLZ == string.Empty)
                    {
                        mandant.StrasseHausnummer = dr.GetString("Straße (PA)");
                        mandant.PLZ = dr.GetString("PLZ (PA)");
                        mandant.Ort = dr.GetString("Ort (PA)");
                    }
                    mandant.Art = dr.GetString("Unternehmensart");
                    // GetPersonalieBez runs a separate scalar query for the client's Personalie in
                    // the context year.
                    mandant.PersonalieBez = GetPersonalieBez();
                    // IstKanzlei is read as a 16-bit flag; any nonzero value counts as true.
                    mandant.IstKanzlei = dr.GetInt16("IstKanzlei") != 0;
                    mandant.LandKzl = dr.GetString("LandKzl");
                    dr.Close();
                    return mandant;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the PL_Bezeichnung linked through Mandant_Zeit for the context person and year.
        /// </summary>
        private string GetPersonalieBez()
        {
            string SQL = "SELECT PL_Bezeichnung FROM Personalie, Mandant_Zeit WHERE Personalie.Pl_Id = Mandant_Zeit.Pl_Id AND Mandant_Zeit.diYear = ";
            SQL = SQL + _Context.Jahr.ToString() + " AND Personalie.Ps_Id = " + _Context.PersonId.ToString();
            return _DataContext.ExecuteScalar<string>(SQL);
        }

        /// <summary>
        /// Loads an office's master data by its ID from V_WAC_System_Stammdaten_Kanzleien. CASE
        /// expressions turn NULL text into empty strings, so the empty-address test below can
        /// compare with string.Empty. Returns null when no row matches.
        /// </summary>
        internal ZMKanzleiObjekt GetKanzleiObjekt(int KanzleiID)
        {
            string SQL = "SELECT  [Kanzlei Nr.], Kurzname, CASE WHEN Unternehmensart IS NULL THEN '' ELSE Unternehmensart END AS Unternehmensart,\r\n" +
                                      "CASE WHEN Telefon IS NULL THEN '' ELSE Telefon END AS Telefon,\r\n" +
                                      "CASE WHEN Fax IS NULL THEN '' ELSE Fax End AS Fax,\r\n" +
                                      "CASE WHEN [E-Mail] IS NULL THEN '' ELSE [E-Mail] END AS [E-Mail],\r\n" +
                                      "CASE WHEN [Straße (HA)] IS NULL THEN '' ELSE [Straße (HA)] END AS [Straße (HA)],\r\n" +
                                      "CASE WHEN [PLZ (HA)] IS NULL THEN '' ELSE [PLZ (HA)] END AS [PLZ (HA)],\r\n" +
                                      "CASE WHEN [Ort (HA)] IS NULL THEN '' ELSE [Ort (HA)] END AS [Ort (HA)], CASE WHEN [Straße (PA)] IS NULL THEN '' ELSE [Straße (PA)] END AS [Straße (PA)],\r\n" +
                                      "CASE WHEN [PLZ (PA)] IS NULL THEN '' ELSE  [PLZ (PA)] END AS [PLZ (PA)],\r\n" +
                                      "CASE WHEN [Ort (PA)] IS NULL THEN '' ELSE [Ort (PA)] END AS [Ort (PA)] FROM V_WAC_System_Stammdaten_Kanzleien " +
                                      " WHERE ID = " + KanzleiID.ToString();

            using (NullableDataReader dr = _DataContext.ExecuteReader(SQL, CommandType.Text, CommandBehavior.CloseConnection))
            {
                if (dr.Read())
                {
                    ZMKanzleiObjekt kanzlei = new ZMKanzleiObjekt();
                    kanzlei.KanzleiNr = dr.GetInt32("Kanzlei Nr.");
                    kanzlei.Telefon = dr.GetString("Telefon");
                    kanzlei.Mail = dr.GetString("E-Mail");
                    kanzlei.Name = dr.GetString("Kurzname");
                    kanzlei.StrasseHausnummer = dr.GetString("Straße (HA)");
                    kanzlei.PLZ = dr.GetString("PLZ (HA)");
                    kanzlei.Ort = dr.GetString("Ort (HA)");
                    // Same fallback rule as for the client: the postal address is used only when
                    // all three home address fields are empty.
                    if (kanzlei.Ort == string.Empty && kanzlei.StrasseHausnummer == string.Empty && kanzlei.PLZ == string.Empty)
                    {
                        kanzlei.StrasseHausnummer = dr.GetString("Straße (PA)");
                        kanzlei.PLZ = dr.GetString("PLZ (PA)");
                        kanzlei.Ort = dr.GetString("Ort (PA)");
                    }
                    kanzlei.Art = dr.GetString("Unternehmensart");
                    dr.Close();
                    return kanzlei;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the year is 2012 or later and the person's Person_Wirtschaftsjahr
        /// row of dlWJTyp 1 that starts or ends in the context year has diBuchungskreise = 1. The
        /// scalar is read as Int16.
        /// </summary>
        internal bool MitBuchungskreisen()
        {
            if (_Context.Jahr < 2012)
            {
                return false;
            }

            string SQL = "SELECT diBuchungskreise FROM Person_Wirtschaftsjahr INNER JOIN Zeitraum ON Person_Wirtschaftsjahr.Zt_Id = Zeitraum.Zt_Id ";

            SQL = SQL + " WHERE PS_Id = " + _Context.PersonId.ToString() +
                "   AND dlWJTyp = 1    AND (YEAR(Zeitraum.Zt_Von) = " + _Context.Jahr.ToString() +
                "    OR  YEAR(Zeitraum.Zt_Bis) = " + _Context.Jahr.ToString() + ")";

            if (_DataContext.ExecuteScalar<Int16>(SQL) == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the Person_Wirtschaftsjahr row of dlWJTyp 1 that covers the given month of the
        /// context year: either its end lies in the year at or after that month, or its start lies
        /// in the year at or before it. Example: a period from month 7 to month 6 of the next year
        /// matches monat 9 of its start year through the Zt_Von test.
        /// </summary>
        internal int GetWJId(int monat)
        {
            string SQL = "SELECT WJ_Id FROM Person_Wirtschaftsjahr INNER JOIN Zeitraum ON Person_Wirtschaftsjahr.Zt_Id = Zeitraum.Zt_Id ";

            SQL = SQL + " WHERE PS_Id = " + _Context.PersonId.ToString() +
                "   AND dlWJTyp = 1    AND ((YEAR(Zeitraum.Zt_Bis) = " + _Context.Jahr.ToString() + " AND Month(Zeitraum.Zt_Bis) >= " + monat.ToString() + ") " +
                " OR         (YEAR(Zeitraum.Zt_Von) = " + _Context.Jahr.ToString() + " AND Month(Zeitraum.Zt_Von) <= " + monat.ToString() + "))";
            return (_DataContext.ExecuteScalar<int>(SQL));
        }

        /// <summary>
        /// Returns Zt_von of the Zeitraum linked to the given WJ_Id, such as an id from GetWJId or
        /// GetAbschlussMonat.
        /// </summary>
        internal DateTime GetWJVon(int WJId)
        {
            string SQL = "SELECT Zeitraum.Zt_von FROM Person_Wirtschaftsjahr INNER JOIN Zeitraum ON Person_Wirtschaftsjahr.Zt_Id = Zeitraum.Zt_Id ";

            SQL = SQL + " WHERE WJ_Id = " + WJId.ToString();
            return (_DataContext.ExecuteScalar<DateTime>(SQL));
        }

        /// <summary>
        /// Lists the end month and WJ_Id of each dlWJTyp 1 period of the person that ends in the
        /// context year; for a calendar-year period the month is 12. The list is empty when no
        /// period ends in that year.
        /// </summary>
        internal List<AbschlussMonat> GetAbschlussMonat()
        {
            List<AbschlussMonat> liste = new List<AbschlussMonat>();

            string SQL = "SELECT Month(Zeitraum.Zt_Bis)  AS Monat, Person_Wirtschaftsjahr.WJ_Id AS WJId FROM Person_Wirtschaftsjahr INNER JOIN Zeitraum ON Person_Wirtschaftsjahr.Zt_Id = Zeitraum.Zt_Id ";

            SQL = SQL + " WHERE PS_Id = " + _Context.PersonId.ToString() +
                "   AND dlWJTyp = 1    AND YEAR(Zeitraum.Zt_Bis) = " + _Context.Jahr.ToString();

            using (NullableDataReader dr = _DataContext.ExecuteReader(SQL, CommandType.Text, CommandBehavior.CloseConnection))
            {
                while (dr.Read())
                {
                    AbschlussMonat abschluss = new AbschlussMonat();
                    abschluss.Abschlussmonat = dr.GetInt32("Monat");
                    abschluss.WirtschaftsjahrId = dr.GetInt32("WJId");
                    liste.Add(abschluss);
                }
                return liste;
            }
        }

        /// <summary>
        /// Creates a reporting-period row via RE_ZM_Zeitraum_Insert from the context, the broker's
        /// Zeitraum, SonstLeist and MonAbg18a. It returns the procedure's return value, which
        /// CheckElsterSendeListeOhneMeldung treats as the new id, with 0 meaning nothing to link.
        /// </summary>
        internal int InsertZeitraum(byte AusgabeMedium, int MeldungsArt, bool manuell = false)
        {
            int ElsterAuftrag = 0;
            // Media 1 and 2 set the ElsterAuftrag flag, and any other medium stores 0. The flag
            // later decides which Elster table SQLBerichtigung and CheckMeldeZeitraum join
            // against.
            if (AusgabeMedium == 2 || AusgabeMedium == 1)
                ElsterAuftrag = 1;

            DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@MandantId", _Context.PersonId),
                                                       _DataContext.CreateParameter("@KalenderJahr", _Context.Jahr),
                                                       _DataContext.CreateParameter("@Zeitraum", _PropertyBroker.Zeitraum),
                                                       _DataContext.CreateParameter("@MeldeMedium", AusgabeMedium),
                                                       _DataContext.CreateParameter("@Meldeart", MeldungsArt),
                                                       _DataContext.CreateParameter("@AusgabeSonstLeist", _PropertyBroker.SonstLeist),
                                                       _DataContext.CreateParameter("@AntragMonatlich", _PropertyBroker.MonAbg18a),
                                                       _DataContext.CreateParameter("@MitarbeiterId", _Context.MitId),
                                                       _DataContext.CreateParameter("@ElsterAuftrag", ElsterAuftrag),
                                                       _DataContext.CreateParameter("@Manuell", manuell),
                                                       _DataContext.CreateParameter("@Id", DbType.Int32, ParameterDirection.ReturnValue) };
            _DataContext.ExecuteNonQuery("RE_ZM_Zeitraum_Insert", System.Data.CommandType.StoredProcedure, myPars);

            return (Int32)myPars[myPars.Length - 1].Value; 
        }

        /// <summary>
        /// Deletes one reporting period through REp_ZM_Zeitraum_Delete and returns the procedure's
        /// return value.
        /// </summary>
        internal int DeleteMeldeZeitraum(int idzeitraum)
        {
            DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@IdRE_ZM_Zeitraum", idzeitraum),
                                                       _DataContext.CreateParameter("@Id", DbType.Int32, ParameterDirection.ReturnValue) };
            
            _DataContext.ExecuteNonQuery("REp_ZM_Zeitraum_Delete", System.Data.CommandType.StoredProcedure, myPars);

            return (Int32)myPars[myPars.Length - 1].Value;
        }

        /// <summary>
        /// Writes the export objects as RE_ZM_Daten rows of one period, joining LaenderKennz and
        /// USTIdNr back into one ID and storing MeldeTyp (1, 6 or 3). Nothing happens for an id of
        /// zero or below, or for a list that is null or empty.
        /// </summary>
        internal int InsertDaten(int idre_zm_zeitraum, List<ZMExportObjekt> meldedaten, bool elster)
        {
            if (idre_zm_zeitraum > 0 && meldedaten != null && meldedaten.Count > 0)
            {
                int anzahl = 0;
                foreach (ZMExportObjekt objekt in meldedaten)
                {
                    DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@IdRE_ZM_Zeitraum", idre_zm_zeitraum),
                                                               _DataContext.CreateParameter("@UStIdNr", objekt.LaenderKennz + objekt.USTIdNr),
                                                               _DataContext.CreateParameter("@MeldeBetrag", objekt.Betrag),
                                                               _DataContext.CreateParameter("@MeldeTyp", objekt.MeldeTyp),
                                                               _DataContext.CreateParameter("@Id", DbType.Int32, ParameterDirection.ReturnValue) };
                                                                                     
                    _DataContext.ExecuteNonQuery("RE_ZM_Daten_Insert", System.Data.CommandType.StoredProcedure, myPars);
              
                    // A return value of -1 stops the loop at once and is passed on, and rows
                    // already written stay in place. Success and the no-op case both return 0.
                    if ((Int32)myPars[myPars.Length - 1].Value == -1)
                    {
                        return (Int32)myPars[myPars.Length - 1].Value;
                    }
                    anzahl++;

                    // For Elster output at most 1000 rows are written. With 1200 objects the last
                    // 200 are ignored, and the method still returns 0.
                    if (elster)
                    {
                        if (anzahl == 1000)
                        {
                            break;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the id of a reporting period for the context person, year and Zeitraum that is
        /// linked to an Elster entry. Callers treat 0 as meaning there is no earlier report, which
        /// rules out a correction.
        /// </summary>
        internal int GetLetztenZeitraum()
        {
            return _DataContext.ExecuteScalar<int>(SQLBerichtigung(false));
        }
        /// <summary>
        /// Returns the Meldeart for the next report: the stored Meldeart of the linked period, plus
        /// one when a correction is to be made. Example: stored Meldeart 2 with
        /// Berichtigung.Erstellen true gives 3. With no linked period the result is 0, regardless
        /// of Erstellen.
        /// </summary>
        internal int GetBerichtigung()
        {
            int meldeart = 0;
            bool hasData = false;
            using (NullableDataReader dr = _DataContext.ExecuteReader(SQLBerichtigung(true), CommandBehavior.CloseConnection))
            {
                while (dr.Read())
                {
                    if (dr.GetInt32("Id") > 0)
                    {
                        meldeart = dr.GetInt16("Meldeart");
                        hasData = true;
                    }
                }
            }
            if (hasData && Berichtigung.Erstellen == true)
            {
                meldeart++;
            }
            return meldeart;
        }

        /// <summary>
        /// Same lookup as GetBerichtigung but without the increment, so it returns the Meldeart
        /// already stored, or 0 when no linked period exists.
        /// </summary>
        internal int GetBerichtigungSave()
        {
            int meldeart = 0;
            using (NullableDataReader dr = _DataContext.ExecuteReader(SQLBerichtigung(true), CommandBehavior.CloseConnection))
            {
                while (dr.Read())
                {
                    if (dr.GetInt32("Id") > 0)
                    {
                        meldeart = dr.GetInt16("Meldeart");
                    }
                }
            }
            return meldeart;
        }

        /// <summary>
        /// Builds the TOP 1 lookup shared by GetLetztenZeitraum and both GetBerichtigung methods;
        /// the meldeart flag adds the Meldeart column. Each LEFT JOIN is limited by the period's
        /// ElsterAuftrag flag (1 for ElsterAuftrag, 0 for TAX_ElsterObject and tElster) and by a
        /// status or case filter. WHERE keeps a period only if one join matched. CheckMeldeZeitraum
        /// repeats this join block, so the two must be kept in step.
        /// </summary>
        private string SQLBerichtigung(bool meldeart)
        {
            string Select = string.Format("SELECT TOP 1 zm.ID {0} FROM    RE_ZM_Zeitraum zm\r\n" +
                                          "LEFT OUTER JOIN TAX_ElsterObject ON TAX_ElsterObject.ElsterObjectId = zm.ElsterObjectId \r\n" +
                                          "AND TAX_ElsterObject.ApplicationId = 3520 \r\n" +
                                          "AND TAX_ElsterObject.[Status] IN (1, 6)\r\n" +
                                          "AND ISNULL(zm.ElsterAuftrag, 0) = 0\r\n" +
                                          "LEFT OUTER JOIN ElsterAuftrag ON ElsterAuftrag.Id = zm.ElsterObjectId \r\n" +
                                          "AND ElsterAuftrag.Fallart = 99\r\n" +
                                          "AND ElsterAuftrag.[Status] IN (2, 7, 8)\r\n" +
                                          "AND ISNULL(zm.ElsterAuftrag, 0) = 1 \r\n" +
                                          "LEFT OUTER JOIN tElster ON tElster.idElster = zm.ElsterObjectId \r\n" +
                                          "AND tElster.diFallArt = 16 \r\n" +
                                          "AND tElster.diVersendet IN (0, 1) \r\n" +
                                          "AND ISNULL(zm.ElsterAuftrag, 0) = 0\r\n" +
                                          "WHERE   zm.PersonId = {1}\r\n" +
                                          "AND zm.Kalenderjahr = {2}\r\n" +
                                          "AND zm.Zeitraum = {3}\r\n" +
                                          "AND ( ISNULL(ElsterAuftrag.Id, 0) > 0\r\n" +
                                          "  OR ISNULL(TAX_ElsterObject.ElsterObjectId, 0) > 0\r\n" +
                                          "  OR ISNULL(tElster.idElster, 0) > 0\r\n" +
                                          ")", meldeart ? ", zm.Meldeart " : "",
                                                _Context.PersonId.ToString(),
                                                _Context.Jahr.ToString(),
                                                _PropertyBroker.Zeitraum.ToString());
            return Select;
        }

        /// <summary>
        /// Builds a call to the scalar function REf_ZMLastVersendet for the context person, year
        /// and Zeitraum, plus a setup type. The type is "2" for a CSPlus setup when
        /// _TsenitMitCsplus is false and "4" for NurAPs. It is "1" for Kanzlei, for CSPlus with the
        /// flag set, and for any other setup.
        /// </summary>
        private string SQLVersendet()
        {
            string SetupType = "1";
            if ((Daltetec.Pelriro.Utils.PelriroApplicationSettings.GetSetupType() == Daltetec.Pelriro.Utils.SetupType.CSPlus) && (!_TsenitMitCsplus))
            {
                SetupType = "2";
            }
            else
            {
                if (Daltetec.Pelriro.Utils.PelriroApplicationSettings.GetSetupType() == Daltetec.Pelriro.Utils.SetupType.Kanzlei)
                {
                    SetupType = "1";
                }
                if (Daltetec.Pelriro.Utils.PelriroApplicationSettings.GetSetupType() == Daltetec.Pelriro.Utils.SetupType.NurAPs)
                {
                    SetupType = "4";
                }

                if (Daltetec.Pelriro.Utils.PelriroApplicationSettings.GetSetupType() == Daltetec.Pelriro.Utils.SetupType.CSPlus)
                {
                    SetupType = "1";
                }
            }

            string SQL = string.Format("SELECT dbo.REf_ZMLastVersendet({0}, {1}, {2}, {3})",
                             _Context.PersonId.ToString(), _Context.Jahr.ToString(), _PropertyBroker.Zeitraum.ToString(), SetupType.ToString());

            return SQL; 
        }

        /// <summary>
        /// The overload without an argument passes -1, so SQLGetListMeldungen leaves out the
        /// Zeitraum filter and lists every period of the year.
        /// </summary>
        internal DataSet ListMeldungen()
        {
            return List_Meldungen(-1);
        }

        internal DataSet ListMeldungen(int zeitraum)
        {
            return List_Meldungen(zeitraum);
        }

        /// <summary>
        /// Fills a new DataSet from the text built by SQLGetListMeldungen.
        /// </summary>
        private DataSet List_Meldungen(int zeitraum)
        {           
            DataSet dataset = new DataSet();            
            string SQL = SQLGetListMeldungen(zeitraum);
            _DataContext.FillDataset(dataset, SQL);
            return dataset;
        }

        /// <summary>
        /// Selects the reports of the context person and year from RE_ZM_Zeitraum_Liste, ordered by
        /// Zeitraum, time of report and Meldeart. A negative Zeitraum lists all periods, and 0 or
        /// above limits the result to that one.
        /// </summary>
        private string SQLGetListMeldungen(int Zeitraum)
        {
            string SQL = "SELECT " +
                  FieldNotation("Id") + ", " +
                  FieldNotation("Meldezeitraum") + ", " +
                  FieldNotation("Meldedatum/-uhrzeit") + ", " +
                  FieldNotation("Abgabe") + ", " +
                  FieldNotation("Meldung") + ", " +
                  FieldNotation("Betrag gemeldet") + ", " +
                  FieldNotation("Ausgabe Sonstige Leistungen") + ", " +
                  FieldNotation("monatliche Abgabe § 18a Abs. UStG") + ", " +
                  FieldNotation("Status") +
                  "  FROM RE_ZM_Zeitraum_Liste";

            SQL = SQL + " WHERE " + FieldNotation("Jahr") + " = " + _Context.Jahr.ToString() +
                  " AND " + FieldNotation("PersonId") + " = " + _Context.PersonId.ToString();

            if (Zeitraum >= 0)
            {
                SQL = SQL + " AND " + FieldNotation("Zeitraum") + " = " + Zeitraum.ToString();
            }
            SQL = SQL + " ORDER BY " + FieldNotation("Zeitraum") + ", " +
                FieldNotation("Meldedatum/-uhrzeit") + ", " + FieldNotation("Meldeart");

            return SQL;
        }

        /// <summary>
        /// Lists the data rows of one reporting period, turning the stored MeldeTyp into text: 1 is
        /// Lieferungen, 3 is Dreiecksgeschäft, 6 is Sonstige Leistungen and anything else
        /// "unbekannt". Rows are sorted by ID and then by type.
        /// </summary>
        internal DataSet ListMeldungenDetail(int IdZeitraum)
        {
            DataSet dataset = new DataSet();
            string SQL = "Select RE_ZM_Daten.Id             AS " + FieldNotation("Id") +
                        ", RE_ZM_Daten.UStIdNr        AS " + FieldNotation("Umsatzsteuer-IdNr.") +
                        ", RE_ZM_Daten.Meldebetrag    AS " + FieldNotation("Betrag") +
                        ", CASE RE_ZM_Daten.Meldetyp    WHEN 1\t\t\t" +
                        "THEN 'Lieferungen'   WHEN 3\t\t\t" +
                        "THEN 'Dreiecksgeschäft'   WHEN 6\t\t\t" +
                        "THEN 'Sonstige Leistungen'   ELSE                 'unbekannt' END                       AS " + FieldNotation("Typ") +
                        " FROM RE_ZM_DATEN " +
                       " WHERE RE_ZM_Daten.IdRE_ZM_Zeitraum = " + IdZeitraum.ToString() +
                       " ORDER BY " +
                       " RE_ZM_Daten.UStIdNr, " +
                       " RE_ZM_Daten.Meldetyp";

            _DataContext.FillDataset(dataset, SQL);

            return dataset;
        }

        /// <summary>
        /// Checks for any linked report of the context person and year, whatever the Zeitraum.
        /// </summary>
        internal bool CheckMeldeZeitraum()
        {
            return CheckMeldeZeitraum(-1, -1);
        }

        /// <summary>
        /// Checks for a linked report in exactly the given Zeitraum.
        /// </summary>
        internal bool CheckMeldeZeitraum(int Zeitraum)
        {
            return CheckMeldeZeitraum(-1, Zeitraum);
        }

        /// <summary>
        /// Counts the context person's reporting periods in the context year that are linked to an
        /// Elster entry, using the same joins as SQLBerichtigung, and returns true when the count
        /// is above zero. The text ends in " AND " so each branch below can append one more
        /// condition. An unknown MeldeZeitraum returns false without a query.
        /// </summary>
        internal bool CheckMeldeZeitraum(int MeldeZeitraum, int Zeitraum)
        {
            string SQL = string.Empty; 
            SQL = string.Format("SELECT  COUNT_BIG(zm.Id)\r\n" +
                                  "FROM    RE_ZM_Zeitraum zm\r\n" +
                                  "LEFT OUTER JOIN TAX_ElsterObject ON TAX_ElsterObject.ElsterObjectId = zm.ElsterObjectId\r\n" +
                                  "AND TAX_ElsterObject.ApplicationId = 3520\r\n" +
                                  "AND TAX_ElsterObject.[Status] IN (1, 6)\r\n" +
                                  "AND ISNULL(zm.ElsterAuftrag, 0) = 0\r\n" +
                                  "LEFT OUTER JOIN ElsterAuftrag ON ElsterAuftrag.Id = zm.ElsterObjectId\r\n" +
                                  " AND ElsterAuftrag.Fallart = 99\r\n" +
                                  " AND ElsterAuftrag.[Status] IN (2, 7, 8)\r\n" +
                                  " AND ISNULL(zm.ElsterAuftrag, 0) = 1\r\n" +
                                  "LEFT OUTER JOIN tElster ON tElster.idElster = zm.ElsterObjectId\r\n" +
                                  "   AND tElster.diFallArt = 16\r\n" +
                                  "   AND tElster.diVersendet IN (0, 1)\r\n" +
                                  "   AND ISNULL(zm.ElsterAuftrag, 0) = 0\r\n" +
                                  "   WHERE\r\n" +
                                  "  (zm.PersonId = {0}) AND (zm.Kalenderjahr = {1}) AND\r\n" +
                                  "  (ISNULL(ElsterAuftrag.Id, 0) > 0 OR ISNULL(TAX_ElsterObject.ElsterObjectId, 0) > 0 OR ISNULL(tElster.idElster, 0) > 0) AND ", _Context.PersonId.ToString(), _Context.Jahr.ToString());

            if (MeldeZeitraum == -1)
            {
                if (Zeitraum == -1)
                {
                    // With no period filter, the trailing " AND " (five characters) is cut off so
                    // the statement ends in a complete condition.
                    SQL = SQL.Substring(0, SQL.Length - 5);
                }
                else
                {
                    SQL = SQL + "(zm.Zeitraum = " + Zeitraum.ToString() + ")";
                }
            }
            else if (MeldeZeitraum == 0)
            {
                // MeldeZeitraum 0 matches any period other than 0.
                SQL = SQL + "(zm.Zeitraum <> 0)";
            }
            else if (MeldeZeitraum == 1)
            {
                // MeldeZeitraum 1 matches period 0 or the values from MonatZeitraum. For Zeitraum
                // 2 these are "40, 50, 60"; for any value outside 1 to 4 they are the full list
                // from 10 to 120.
                SQL = SQL + "(zm.Zeitraum = 0 " + " OR zm.Zeitraum in (" + MonatZeitraum(Zeitraum) + "))";
            }
            else if (MeldeZeitraum == 2)
            {
                // MeldeZeitraum 2 without a Zeitraum matches all twelve values from MonatZeitraum.
                // With a Zeitraum it matches period 0 or the value from QuartalZeitraum; for
                // example, Zeitraum 50 gives "zm.Zeitraum = 0 OR zm.Zeitraum in (2)".
                if (Zeitraum == -1)
                {
                    SQL = SQL + " (zm.Zeitraum in (" + MonatZeitraum(Zeitraum) + "))";
                }
                else
                {
                    SQL = SQL + "(zm.Zeitraum = 0 " + " OR zm.Zeitraum in (" + QuartalZeitraum(Zeitraum) + "))";
                }
            }
            else
            {
                return false;
            }

            // COUNT_BIG returns bigint, hence ExecuteScalar<long>.
            if (_DataContext.ExecuteScalar<long>(SQL) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the IDFinanzamt from a tax-number row of the person whose Zeitraumbis falls in
        /// the context year.
        /// </summary>
        internal int GetIDFinanzamt()
        {
            return _DataContext.ExecuteScalar<int>("SELECT TOP 1 IDFinanzamt FROM  V_WAC_STEUERN_STAMMDATEN_STEUERNUMMER WHERE IDPerson = " + _Context.PersonId.ToString() +
                                                             " AND YEAR(Zeitraumbis) = " + _Context.Jahr.ToString());
        }

        /// <summary>
        /// Same row selection as GetIDFinanzamt, but it returns the Finanzamtsname.
        /// </summary>
        internal string GetNameFinanzamt()
        {
            return _DataContext.ExecuteScalar<string>("SELECT TOP 1 Finanzamtsname FROM V_WAC_STEUERN_STAMMDATEN_STEUERNUMMER WHERE IDPerson = " + _Context.PersonId.ToString() +
                                                             " AND YEAR(Zeitraumbis) = " + _Context.Jahr.ToString());
        }

        /// <summary>
        /// Maps a Zeitraum value to a group number: 10, 20 and 30 give "1", 40 to 60 give "2", 70
        /// to 90 give "3", and 100 to 120 give "4". Anything else gives "1, 2, 3, 4", so the IN
        /// list in CheckMeldeZeitraum then covers all four groups.
        /// </summary>
        private string QuartalZeitraum(int Zeitraum)
        {
            switch (Zeitraum)
            {
                case 10:
                case 20:
                case 30:
                    return "1";
                case 40:
                case 50:
                case 60:
                    return "2";
                case 70:
                case 80:
                case 90:
                    return "3";
                case 100:
                case 110:
                case 120:
                    return "4";
                default:
                    return "1, 2, 3, 4";
            }
        }

        /// <summary>
        /// Reverse of QuartalZeitraum: group 1 to 4 gives its three values as an IN list, for
        /// example 3 gives "70, 80, 90". Any other input gives all twelve values.
        /// </summary>
        private string MonatZeitraum(int Zeitraum)
        {
            switch (Zeitraum)
            {
                case 1:
                    return "10, 20, 30";
                case 2:
                    return "40, 50, 60";
                case 3:
                    return "70, 80, 90";
                case 4:
                    return "100, 110, 120";
                default:
                    return "10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120";
            }
        }

        /// <summary>
        /// True when S rows are to be left out. That is always the case when SummeIDGL is set.
        /// Otherwise it is true only for MeldeZeitraum 2 with SonstLeist 1 and a Zeitraum other
        /// than 30, 60, 90 and 120. Example: Zeitraum 40 excludes S rows, and Zeitraum 60 does not.
        /// </summary>
        private bool KeineAusgabeSonstLeistungen(bool SummeIDGL)
        {
            if(SummeIDGL)
            {
                return true;
            }

            if (_PropertyBroker.MeldeZeitraum == 2)
            {
                if (_PropertyBroker.SonstLeist == 1 && 
                    _PropertyBroker.Zeitraum != 30 && 
                    _PropertyBroker.Zeitraum != 60 && 
                    _PropertyBroker.Zeitraum != 90 && 
                    _PropertyBroker.Zeitraum != 120)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counterpart of KeineAusgabeSonstLeistungen. With MeldeZeitraum 2 and SonstLeist 1, a
        /// Zeitraum of 30, 60, 90 or 120 asks for the S rows of the whole group of three months,
        /// and SummeIDGL turns this off. For the same settings, at most one of the two methods
        /// returns true.
        /// </summary>
        private bool AusgSonstLeistungenQuartal(bool SummeIDGL)
        {
            if (SummeIDGL)
            {
                return false;
            }

            if (_PropertyBroker.MeldeZeitraum == 2)
            {
                if (_PropertyBroker.SonstLeist == 1)
                {
                    if (   _PropertyBroker.Zeitraum == 30
                        || _PropertyBroker.Zeitraum == 60 
                        || _PropertyBroker.Zeitraum == 90 
                        || _PropertyBroker.Zeitraum == 120)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the WHERE clause that GetSummenZM uses on RE_ZM_Meldung. It filters on the person
        /// or KumKreis list, the year, an optional type, the month range, Abschluss, booking
        /// circles and the GB cutoff, all written as literal text.
        /// </summary>
        private string SQLWhere()
        {
            string SQL = " WHERE ";
            if (!string.IsNullOrEmpty(_KumKreisSQL))
            {
                // This join condition pairs with the ", Person_V4" that GetSummenZM adds to the
                // FROM list when _KumKreisSQL is set.
                SQL = SQL + "Person_V4.Ps_Id = RE_ZM_Meldung.PSId AND ";
            }

            if (string.IsNullOrEmpty(_KumKreisSQL))
            {
                SQL = SQL + FieldNotation("PSId") + " = " + _Context.PersonId.ToString();
            }
            else
            {
                SQL = SQL + FieldNotation("PSId") + " IN (" + _KumKreisSQL + ")";
            }

            SQL = SQL + " AND " + FieldNotation("Jahr") + " = " + _Context.Jahr.ToString();

            if (KeineAusgabeSonstLeistungen(false))
            {
                SQL = SQL + " AND " + FieldNotation("Typ") + " <> 'S'";
            }


            // The month filter applies only when both bounds lie in 1 to 13; otherwise no month
            // condition is added.
            if (_PropertyBroker.MonatVon >= 1 && _PropertyBroker.MonatVon <= 13 && _PropertyBroker.MonatBis >= 1 && _PropertyBroker.MonatBis <= 13)
            {
                SQL += " AND ";
                // For quarter-end S output, the month test is wrapped in parentheses and joined by
                // OR to the S rows of the quarter. Example: MonatVon and MonatBis both 6 give
                // "([Monat] = 6 OR ([Monat] IN (4, 5, 6) AND [Typ] = 'S'))".
                if (AusgSonstLeistungenQuartal(false))
                {
                    SQL += "(";
                }

                // A range becomes BETWEEN, so 4 and 6 give "[Monat] BETWEEN 4 AND 6"; equal bounds
                // become a single equality.
                if (_PropertyBroker.MonatVon < _PropertyBroker.MonatBis)
                {
                    SQL = SQL + FieldNotation("Monat") + " BETWEEN " + _PropertyBroker.MonatVon.ToString() + " AND " + _PropertyBroker.MonatBis.ToString();
                }
                else
                {
                    if (_PropertyBroker.MonatVon == _PropertyBroker.MonatBis)
                    {
                        SQL = SQL + FieldNotation("Monat") + " = " + _PropertyBroker.MonatVon.ToString();
                    }
                }
                if (AusgSonstLeistungenQuartal(false))
                {
                    SQL = SQL + " OR (" + FieldNotation("Monat") + " IN (" + MonatQuartal(_PropertyBroker.MonatVon) + ") AND " + FieldNotation("Typ") + " = 'S'))";
                }
            }

            // When the broker's Abschluss is off, only rows with Abschluss 0 are counted; when it
            // is on, no Abschluss filter is added.
            if (!_PropertyBroker.Abschluss)
            {
                SQL = SQL + " AND " + FieldNotation("Abschluss") + " = 0";
            }

            // BuchungsKreiseSQL is inserted as a ready-made IN list.
            if (!string.IsNullOrEmpty(_PropertyBroker.BuchungsKreiseSQL))
            {
                SQL = SQL + " AND " + FieldNotation("BK") + " IN (" + _PropertyBroker.BuchungsKreiseSQL + ")";
            }

            DateTime brexit = DateTime.Now;
            // When Brexit reports a cutoff, rows with a GB ID are kept only if their Datum is
            // before it, and all other IDs are unaffected. Style 104 makes the database read the
            // date string in dd.mm.yyyy form.
            if (Brexit(out brexit))
            {
                string convdate = "CONVERT(DATETIME, '" + brexit.ToShortDateString() + "', 104)";
                SQL = SQL + " AND (((" + FieldNotation("Datum") + " < "+ convdate +")  AND   (SUBSTRING(" + FieldNotation("Umsatzsteuer-IdNr.") + ", 1, 2) = 'GB'))  OR   "+
                    "(SUBSTRING(" + FieldNotation("Umsatzsteuer-IdNr.") + ", 1, 2) <> 'GB'))";
            }
            return SQL;
        }

        /// <summary>
        /// Returns the three months ending with the given month when it is 3, 6, 9 or 12, for
        /// example 9 gives "7, 8, 9". Any other month gives an empty string.
        /// </summary>
        private string MonatQuartal(int MonatVon)
        {
            switch (MonatVon)
            {
                case 3:
                    return "1, 2, 3";
                case 6:
                    return "4, 5, 6";
                case 9:
                    return "7, 8, 9";
                case 12:
                    return "10, 11, 12";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Wraps a column name in square brackets, so names with spaces, dots or slashes, such as
        /// "Umsatzsteuer-IdNr.", work in T-SQL.
        /// </summary>
        private string FieldNotation(string FieldName)
        {
            return "[" + FieldName + "]";
        }

        private string SQLStoredProcedure(bool summeidgl, byte auspraegung)
        {
            string SQL = string.Empty;
            int Zeitraum = 0;
            String Monat = string.Empty;
            byte MonatSonstL = 0;
            String Typ = string.Empty;
            string KumKreis = string.Empty;
            byte Abschluss = 0;
            string BuchungsKreis = string.Empty;
            byte Zustand = 0;
            int Auspraegung;

            // Zustand 4 is passed to the procedure as 3, and every other Zustand goes through
            // unchanged.
            Zustand = 3;
            if (_PropertyBroker.Zustand != 4)
            {
                Zustand = (byte)_PropertyBroker.Zustand;
            }


            // @Mandanten gets the KumKreis list, or the person's own id when there is no list.
            if (!string.IsNullOrEmpty(_KumKreisSQL))
            {
                KumKreis = _KumKreisSQL;
            }
            else
            {
                KumKreis = _Context.PersonId.ToString();
            }

            Zeitraum = 0;

            Auspraegung = auspraegung;

            // @Zeitraum stays 0 unless GetLetztenZeitraum finds a linked earlier report, which
            // costs one extra query per call.
            if (!(GetLetztenZeitraum() <= 0))
            {
                Zeitraum = _PropertyBroker.Zeitraum;
            }

            // In the case KeineAusgabeSonstLeistungen selects, Typ "S" and MonatSonstL 0 are
            // passed. @Monat starts as MonatVon, which the month block below may replace.
            if (KeineAusgabeSonstLeistungen(summeidgl))
            {
                Typ = "S";
                MonatSonstL = 0;
                Monat = _PropertyBroker.MonatVon.ToString();
            }

            // Month text: MeldeZeitraum 1 with a range gives the three months ending at MonatBis,
            // so 1 to 3 gives "1, 2, 3". MeldeZeitraum 2 with a range gives two months from
            // MonatVon, so 4 gives "4, 5". Equal bounds give that single month.
            if (_PropertyBroker.MonatVon >= 1 && _PropertyBroker.MonatVon <= 13 && _PropertyBroker.MonatBis >= 1 && _PropertyBroker.MonatBis <= 13)
            {
                if (_PropertyBroker.MonatVon < _PropertyBroker.MonatBis && _PropertyBroker.MeldeZeitraum == 1)
                {
                    Monat = MonatQuartal(_PropertyBroker.MonatBis);
                }
                else if (_PropertyBroker.MonatVon < _PropertyBroker.MonatBis && _PropertyBroker.MeldeZeitraum == 2)
                {
                    Monat = MonatMonate(_PropertyBroker.MonatVon);
                }
                else if (_PropertyBroker.MonatVon == _PropertyBroker.MonatBis)
                {
                    Monat = _PropertyBroker.MonatVon.ToString();
                }

                // Quarter-end S output overrides the values above: Typ becomes "S", MonatSonstL
                // becomes MonatVon and @Monat its three months. For example, MonatVon 6 gives
                // MonatSonstL 6 and "4, 5, 6".
                if (AusgSonstLeistungenQuartal(summeidgl))
                {
                    Typ = "S";
                    MonatSonstL = (byte)_PropertyBroker.MonatVon;
                    Monat = MonatQuartal(_PropertyBroker.MonatVon);
                }
            }

            Abschluss = 0;
            if (_PropertyBroker.Abschluss)
            {
                Abschluss = 1;
            }
            if (!string.IsNullOrEmpty(_PropertyBroker.BuchungsKreiseSQL))
            {
                BuchungsKreis = _PropertyBroker.BuchungsKreiseSQL;
            }

            SQL = "EXEC dbo.REs_ZusammenfassendeMeldung_Get ";
            SQL = SQL + "  @Auspraegung = " + Auspraegung.ToString() +
                            ", @Mandanten = '" + KumKreis +  "'" +
                            ", @PersonId = " + _Context.PersonId.ToString() +
                            ", @Jahr = " + _Context.Jahr.ToString() +
                            ", @Monat = '" + Monat  + "'" +
                            ", @Zeitraum = " + Zeitraum.ToString() +
                            ", @MonatSonstL = " + MonatSonstL.ToString() +
                            ", @Typ = '" + Typ  + "'" +
                            ", @BK = '" + BuchungsKreis  + "'" +
                            ", @Abschluss = " + Abschluss.ToString() +
                            ", @Zustand = " + Zustand;

            DateTime brexit = DateTime.Now;
            // @Brexit is added only when Brexit reports a cutoff, formatted with DateTime.ToString
            // in the current culture.
            if (Brexit(out brexit))
            {
                SQL = SQL + ", @Brexit  = '" + brexit.ToString() + "'";
            }
            return SQL;
        }

        /// <summary>
        /// Returns a month and the one after it for 1, 4, 7 and 10, for example 7 gives "7, 8".
        /// Other months give an empty string.
        /// </summary>
        private string MonatMonate(int MonatVon)
        {
            switch (MonatVon)
            {
                case 1:
                    return "1, 2";
                case 4:
                    return "4, 5";
                case 7:
                    return "7, 8";
                case 10:
                    return "10, 11";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Links a reporting period to an Elster object by writing ElsterObjectId, the column that
        /// SQLBerichtigung and CheckMeldeZeitraum join on.
        /// </summary>
        internal bool UpdateMeldeZeitraum(int id, int elsterobjectid)
        {
            bool erg = true;
            string SQL = "UPDATE RE_ZM_Zeitraum SET ElsterObjectId = " + elsterobjectid.ToString() + " WHERE Id = " + id.ToString();
            _DataContext.ExecuteNonQuery(SQL);
            return erg;
        }
               
        /// <summary>
        /// Builds the list query for years before 2012 from tEGZMMeldung and tEGZMZeitraum, filling
        /// missing columns with constants (0, an empty string, or "*" for GrpWechselEinzel).
        /// Meldebetrag fills both Betrag and Betrag gemeldet. Dreiecksgeschaeft 2 gives S, -1 gives
        /// D and any other value L.
        /// </summary>
        private string SQLVor2102()
        {
            return string.Format("SELECT tEGZMZeitraum.Ps_ID AS [PSId],0 AS [WJId], tEGZMZeitraum.idEGZMZeitraum	AS [ID], 0 AS [BusId], 0 AS [Monat], tEGZMZeitraum.Kalenderjahr AS [Jahr], " +
                                          "'' AS [Mandant], tEGZMMeldung.UstID AS [Umsatzsteuer-IdNr.],\r\n"+
                                          "'' AS [Zustand], 0 AS [Gegen-Kto], 0	AS [StS], 0	AS [Konto], 0 AS [Skonto-Kto], 0 AS [Datum], ''	AS [Beleg], '' AS [Beleg 2], \r\n" +
                                          "tEGZMMeldung.Meldebetrag	aS [Betrag], tEGZMMeldung.Meldebetrag AS [Betrag gemeldet],	'' AS [Gemeldet], " +
                                          "CASE WHEN tEGZMMeldung.Dreiecksgeschaeft = 2 THEN 'S' ELSE CASE WHEN tEGZMMeldung.Dreiecksgeschaeft = -1 THEN 'D' ELSE 'L' END END  AS [Typ], 0 AS [Abschluss], '*' AS [GrpWechselEinzel] \r\n" +
                                          "FROM tEGZMMeldung INNER JOIN tEGZMZeitraum ON tEGZMMeldung.idEGZMZeitraum = tEGZMZeitraum.idEGZMZeitraum INNER JOIN Person_v4 ON tEGZMZeitraum.Ps_ID = Person_v4.Ps_Id\r\n" +
                                          "WHERE tEGZMZeitraum.Kalenderjahr  = {0} AND tEGZMZeitraum.Ps_ID = {1} " +
                                          "AND tEGZMZeitraum.Quartal = {2}", _Context.Jahr, _Context.PersonId, _PropertyBroker.Zeitraum);
        }

        /// <summary>
        /// Builds the list query for manual data (Zustand 4) with the same constant columns plus
        /// Id_Data, the RE_ZM_Daten id. Meldetyp 1 gives S, 2 gives D and anything else L. Only
        /// periods flagged Manuell = 1 for the context person, year and Zeitraum are read.
        /// </summary>
        private string SQLManuelleZM()
        {
            return string.Format("SELECT RE_ZM_Daten.Id as [Id_Data],  RE_ZM_Zeitraum.PersonId AS [PSId],0 AS [WJId], RE_ZM_Zeitraum.Id	AS [ID], 0 AS [BusId], 0 AS [Monat], RE_ZM_Zeitraum.Kalenderjahr AS [Jahr], " +
                                          "'' AS [Mandant], RE_ZM_Daten.UStIdNr AS [Umsatzsteuer-IdNr.],\r\n" +
                                          "'' AS [Zustand], 0 AS [Gegen-Kto], 0	AS [StS], 0	AS [Konto], 0 AS [Skonto-Kto], 0 AS [Datum], ''	AS [Beleg], '' AS [Beleg 2], \r\n" +
                                          "RE_ZM_Daten.Meldebetrag	aS [Betrag], RE_ZM_Daten.Meldebetrag AS [Betrag gemeldet],	'' AS [Gemeldet], " +
                                          "CASE WHEN RE_ZM_Daten.Meldetyp = 1 THEN 'S' ELSE CASE WHEN RE_ZM_Daten.Meldetyp = 2 THEN 'D' ELSE 'L' END END  AS [Typ], 0 AS [Abschluss], '*' AS [GrpWechselEinzel]\r\n" +
                                          "FROM RE_ZM_Daten INNER JOIN RE_ZM_Zeitraum ON RE_ZM_Daten.IdRE_ZM_Zeitraum = RE_ZM_Zeitraum.Id INNER JOIN Person_v4 ON RE_ZM_Zeitraum.PersonId = Person_v4.Ps_Id\r\n" +
                                          "WHERE RE_ZM_Zeitraum.Kalenderjahr  = {0} AND RE_ZM_Zeitraum.PersonId = {1} " +
                                          "AND RE_ZM_Zeitraum.Zeitraum = {2} " +
                                          "AND RE_ZM_Zeitraum.Manuell = 1", _Context.Jahr, _Context.PersonId, _PropertyBroker.Zeitraum);
        }

        /// <summary>
        /// Creates a tEGZMZeitraum row for the context person, year and Zeitraum with the given
        /// total. It returns the procedure's return value, which InsertDatenELMA5 takes as its id.
        /// </summary>
        internal int InsertZeitraumELMA5(decimal MeldeSumme)
        {
            DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@MandantId", _Context.PersonId),
                                                       _DataContext.CreateParameter("@KalenderJahr", _Context.Jahr),
                                                       _DataContext.CreateParameter("@Zeitraum", _PropertyBroker.Zeitraum),
                                                       _DataContext.CreateParameter("@Meldesumme", MeldeSumme),
                                                       _DataContext.CreateParameter("@IdEGZMZeitraum", DbType.Int32, ParameterDirection.ReturnValue) };
            _DataContext.ExecuteNonQuery("REp_tEGZMZeitraum_Insert", System.Data.CommandType.StoredProcedure, myPars);

            return (Int32)myPars[myPars.Length - 1].Value;
        }

        /// <summary>
        /// Replaces all tEGZMMeldung rows of one tEGZMZeitraum: it deletes them first, then inserts
        /// each object with its numeric UmsatzArt_Num as the type. An id of zero or below, or an
        /// empty list, leaves the table untouched, including the delete.
        /// </summary>
        internal int InsertDatenELMA5(int id, List<ZMExportObjekt> meldedaten)
        {
            if (id > 0 && meldedaten != null && meldedaten.Count > 0)
            {
                DbParameter[] myPars1 = new DbParameter[] { _DataContext.CreateParameter("@IdEGZMZeitraum", id) };
                _DataContext.ExecuteNonQuery("REp_tEGZMMeldung_Delete", System.Data.CommandType.StoredProcedure, myPars1);

                foreach (ZMExportObjekt objekt in meldedaten)
                {
                    // AntragMonatlich takes the broker's MonAbg18a only for MeldeZeitraum 2, and 0
                    // otherwise.
                    DbParameter[] myPars2 = new DbParameter[] { _DataContext.CreateParameter("@IdtEGZMZeitraum", id),
                                                                _DataContext.CreateParameter("@UStIdNr", objekt.LaenderKennz + objekt.USTIdNr),
                                                                _DataContext.CreateParameter("@MeldeBetrag", objekt.Betrag),
                                                                _DataContext.CreateParameter("@MeldeTyp", objekt.UmsatzArt_Num),
                                                                _DataContext.CreateParameter("@AntragMonatlich", _PropertyBroker.MeldeZeitraum == 2 ? _PropertyBroker.MonAbg18a : 0),
                                                                _DataContext.CreateParameter("@Id", DbType.Int32, ParameterDirection.ReturnValue) };
                    _DataContext.ExecuteNonQuery("REp_tEGZMMeldung_Insert", System.Data.CommandType.StoredProcedure, myPars2);
                
                    // A -1 return stops the loop and is passed on; the earlier delete and inserts
                    // are not undone here.
                    if ((Int32)myPars2[myPars2.Length - 1].Value == -1)
                    {
                        return (Int32)myPars2[myPars2.Length - 1].Value;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds a missing reporting period from the Elster send list. When no RE_ZM_Zeitraum
        /// row exists for the context person, year and Zeitraum, it looks for a matching
        /// non-historic TAX_ElsterObject entry. If that entry's serialized data qualifies, it
        /// creates the period, links it and imports the rows from the XML.
        /// </summary>
        internal void CheckElsterSendeListeOhneMeldung()
        {
            int ElsterObjectId = 0;
            int Id = 0;
            string Meldungsart = string.Empty;
            string SerializedDataset = string.Empty;

            string SQL = string.Format("SELECT TOP 1 Id, ISNULL(ElsterObjectId, 0) AS ElsterObjectId FROM RE_ZM_Zeitraum WHERE PersonId = {0} AND Kalenderjahr = {1} AND Zeitraum = {2}",
                             _Context.PersonId.ToString(), _Context.Jahr.ToString(), _PropertyBroker.Zeitraum.ToString());

            using (NullableDataReader dr = _DataContext.ExecuteReader(SQL, CommandBehavior.CloseConnection))
            {
                while (dr.Read())
                {
                    // Only a positive Id counts, and ISNULL in the query turns a missing
                    // ElsterObjectId into 0.
                    if (dr.GetInt32("Id") > 0)
                    {
                        ElsterObjectId = dr.GetInt32("ElsterObjectId");
                        Id = dr.GetInt32("Id");
                    }
                }
            }

            // kein DS vorhanden
            if (Id == 0)
            {
                // prüfen, ob EIST-DS zu ZMEldung in der TAX_ELsterObject vorhanden ist.

                SQL = string.Format("SELECT TOP 1\r\n" +
                            "\t\tels.ElsterObjectId\t\tAS ElsterObjectId\r\n" +
                            "\t   ,els.Amount\t\t\t\tAS Betrag\r\n" +
                            "\t   ,els.[Status]\t\t\tAS [Status]\r\n" +
                            "\t   ,els.SerializedDataset\tAS SerializedDataset\r\n" +
                            "\t   ,els.TaxCaseExtendedInfo AS Meldungsart\r\n" +
                            "\t   FROM  \r\n" +
                            "\t   TAX_ElsterObject els \r\n" +
                            "\t   INNER JOIN Zeitraum zt on els.AssessmentPeriodId = zt.Zt_Id\r\n" +
                            "\t   WHERE\r\n" +
                            "\t   els.ApplicationId = 3520 AND\r\n" +
                            "\t   els.IsHistoric = 0 AND\r\n" +
                            "\t   YEAR(zt.Zt_Von) = {0} AND\r\n" +
                            "\t   els.SequenceId = {1} AND\r\n" +
                            "\t   els.ClientId = {2}", _Context.Jahr.ToString(), Sequence(), _Context.PersonId.ToString());

                // SequenceId is matched against Sequence(), which derives it from the broker's
                // Zeitraum. With TOP 1 the loop runs at most once.
                using (NullableDataReader dr = _DataContext.ExecuteReader(SQL, CommandBehavior.CloseConnection))
                {
                    while (dr.Read())
                    {
                        ElsterObjectId = dr.GetInt32("ElsterObjectId");
                        dr.GetDecimal("Betrag");
                        dr.GetInt32("Status");
                        Meldungsart = dr.GetString("Meldungsart");
                        SerializedDataset = dr.GetString("SerializedDataset");
                    }
                }
                
                if(ElsterObjectId != 0)
                {
                    // Entries whose data contains "RecapitulativeStatementDataHeaderObject" or
                    // "CreationDate:" are left alone; only other data reaches LoadXml in
                    // InsertMeldeDaten.
                    if (SerializedDataset.IndexOf("RecapitulativeStatementDataHeaderObject") == -1)
                    {
                        if(SerializedDataset.IndexOf("CreationDate:") == -1)
                        {
                            int meldeart = 0;
                            // Meldeart is the number before the first dot of the text, so "2.abc"
                            // gives 2. "Erstmeldung" in any case, or text with no dot at index 1
                            // or later, keeps 0. int.Parse throws if that prefix is not a number.
                            if (Meldungsart.ToLower() != "erstmeldung" && Meldungsart.IndexOf(".") > 0)
                            {
                                meldeart = int.Parse(Meldungsart.Substring(0, Meldungsart.IndexOf(".")));
                            }
                            // Medium 2 sets the ElsterAuftrag flag in InsertZeitraum. A nonzero id
                            // is linked to the Elster object before the data rows are written.
                            int erg = InsertZeitraum(2, meldeart, false);
                            if (erg != 0)
                            {
                                UpdateMeldeZeitraum(erg, ElsterObjectId);
                                InsertMeldeDaten(SerializedDataset, erg);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads each "zeile" element under "zm-zeilen": its "umsatzart" attribute gives the type,
        /// and its "knre" and "betrag" children give the ID and amount as text. A row is saved only
        /// when all three values are non-empty.
        /// </summary>
        private void InsertMeldeDaten(string serializeddataset, int id)
        {
            string UStIdNr = string.Empty;
            string Betrag = string.Empty;
            string Typ = string.Empty;

            XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, LoadXml resolves no external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(serializeddataset);
                foreach (object rootitem in doc.GetElementsByTagName("zm-zeilen"))
                {
                    foreach (XmlNode node in (XmlNode)rootitem)
                    {
                        if (node.Name == "zeile")
                        {
                            // A "zeile" without the "umsatzart" attribute makes this line throw,
                            // because the attribute indexer then returns null.
                            Typ = (node.Attributes["umsatzart"].Value.ToString());

                            foreach (XmlNode subnode in node)
                            {
                                // UStIdNr
                                if (subnode.Name == "knre")
                                {
                                    UStIdNr = (subnode.FirstChild.Value.ToString());
                                }
                                // Betrag
                                if (subnode.Name == "betrag")
                                {
                                    Betrag = (subnode.FirstChild.Value.ToString());
                                }
                            }
                            if (!string.IsNullOrEmpty(Typ) && !string.IsNullOrEmpty(UStIdNr) && !string.IsNullOrEmpty(Betrag))
                            {
                                SpeichernDatenAusXML(Typ, UStIdNr, Betrag, id);
                                // UStIdNr and Betrag are cleared only after a save, while Typ is
                                // cleared after every row.
                                UStIdNr = string.Empty;
                                Betrag = string.Empty;
                            }
                            Typ = string.Empty;
                        }
                    }
                }
            }

        /// <summary>
        /// Inserts one XML row through RE_ZM_Daten_Insert. The amount is passed as the XML text, so
        /// its format must be one the procedure's parameter accepts.
        /// </summary>
        private void SpeichernDatenAusXML(string umsatzart, string ustdidnr, string betrag, 
            int id)
        {
            DbParameter[] myPars = new DbParameter[] { _DataContext.CreateParameter("@IdRE_ZM_Zeitraum", id),
                                                       _DataContext.CreateParameter("@UStIdNr", ustdidnr),
                                                       _DataContext.CreateParameter("@MeldeBetrag", betrag),
                                                       _DataContext.CreateParameter("@MeldeTyp", Meldetyp(umsatzart)),
                                                       _DataContext.CreateParameter("@Id", DbType.Int32, ParameterDirection.ReturnValue) };

            _DataContext.ExecuteNonQuery("RE_ZM_Daten_Insert", System.Data.CommandType.StoredProcedure, myPars);
        }

        /// <summary>
        /// Turns the letter type into the stored MeldeTyp as text: L gives "1", S gives "6", D
        /// gives "3" and anything else "0", matching the numbers GetExportObjekte assigns.
        /// </summary>
        private string Meldetyp(string meldetyp)
        {
            string umsatzart_num = "0";
            switch (meldetyp)
            {
                case "L": umsatzart_num = "1"; break;
                case "S": umsatzart_num = "6"; break;
                case "D": umsatzart_num = "3"; break;
            }
            return umsatzart_num;
        }

        /// <summary>
        /// Passes the broker's Zeitraum through ZMBasisFunktionen.MeldezeitraumElsterSendeliste and
        /// returns the result as text for the SequenceId filter.
        /// </summary>
        private string Sequence()
        {
            return (ZMBasisFunktionen.MeldezeitraumElsterSendeliste(_PropertyBroker.Zeitraum)).ToString();
        }

        internal void Check10itSendeListeOhneMeldung()
        {
            int ElsterObjectId = 0;
            int Id = 0;

            string SQL = string.Format("SELECT TOP 1 Id, ElsterObjectId FROM RE_ZM_Zeitraum WHERE PersonId = {0} AND Kalenderjahr = {1} AND Zeitraum = {2}",
                            _Context.PersonId.ToString(), _Context.Jahr.ToString(), _PropertyBroker.Zeitraum.ToString());
            using (NullableDataReader dr = _DataContext.ExecuteReader(SQL, CommandBehavior.CloseConnection))
            {
                while (dr.Read())
                    {
                        if (dr.GetInt32("Id") > 0)
                    {
                            ElsterObjectId = dr.GetInt32("ElsterObjectId");
                            Id = dr.GetInt32("Id");
                        }
                    }
                }
        }

        /// <summary>
        /// Deletes the reporting period linked to the given Elster object, if there is one. A
        /// result of 0 means there is no link, and nothing is deleted.
        /// </summary>
        internal void CheckElsterObject(int elsterobjectid)
        {
            string SQL = string.Format("SELECT TOP 1 Id FROM RE_ZM_Zeitraum WHERE ElsterObjectId = {0}", elsterobjectid.ToString());

            int WJId = _DataContext.ExecuteScalar<int>(SQL);
            if (WJId > 0)
            {
                DeleteMeldeZeitraum(WJId);
            }
        }

        /// <summary>
        /// Runs the function call built by SQLVersendet and returns its result as bool.
        /// </summary>
        internal bool LetzteMeldungVersendet()
        {
            string SQL = SQLVersendet();
            return _DataContext.ExecuteScalar<bool>(SQL);
        }

        /// <summary>
        /// Public form that only reports whether a cutoff applies, discarding the date.
        /// </summary>
        internal bool Brexit()
        {
            DateTime brexit;
            return Brexit(out brexit);
        }

        /// <summary>
        /// Reads a cutoff from Brexit.ini (section Brexit, key Datum) in the folder returned by
        /// DataPath(), but only when the broker's MeldeZeitraum is positive. The date moves to the
        /// first of its month, or of the next month when its day is after 15. Returns true when the
        /// last day of MonatBis in the context year is on or after that date. Example: day 20 of
        /// month 2 gives a cutoff of the 1st of month 3, so MonatBis 3 is true and MonatBis 2
        /// false.
        /// </summary>
        private bool Brexit(out DateTime brexit)
        {
            // Callers use the date only when true is returned. On false it may hold DateTime.Now,
            // DateTime.MinValue after a failed parse, or the shifted cutoff.
            brexit = DateTime.Now;
            if (_PropertyBroker.MeldeZeitraum > 0)
            {
                string fn = new TampaSettings().DataPath() + "Brexit.ini";
                if (File.Exists(fn))
                {
                    IniFileWrapper inifile = new IniFileWrapper(fn);
                    if (DateTime.TryParse(inifile.GetIniValue("Brexit", "Datum"), out brexit))
                    {
                        int year = _Context.Jahr;
                        // MonatBis 13 is capped to 12 so the end date stays within the year; in a
                        // leap year, month 2 ends on day 29 through DaysInMonth.
                        int month = Math.Min(_PropertyBroker.MonatBis, 12);
                        DateTime endphase = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                        if (brexit.Day > 15)
                        {
                            brexit = brexit.AddMonths(1); 
                        }
                        brexit = new DateTime(brexit.Year, brexit.Month, 1);
                        if (endphase >= brexit)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
