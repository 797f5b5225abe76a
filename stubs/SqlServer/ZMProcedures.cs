// Stand-in for the stored procedures and the function of the ZM part (005, Zusammenfassende Meldung)
// in the product's database: manual capture (RE_ZM_Daten of a manual RE_ZM_Zeitraum), reports made,
// the ELMA5 staging tables and REs_ZusammenfassendeMeldung_Get, the EU sales evaluation over the
// journal (view RE_ZM_Meldung), all computed from the tables of database/schema.sql.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace Pelriro.SqlServerStandIn
{
    public static partial class StoredProcedures
    {
        /// <summary>The reports of a period that count as made: those whose ELSTER case or send-list order exists
        /// (the rule of the ZM part's own queries, ZMDataBase.SQLBerichtigung).</summary>
        private const string ZMGezaehlteMeldungen =
            "SELECT zm.Id FROM RE_ZM_Zeitraum zm " +
            "LEFT OUTER JOIN TAX_ElsterObject ON TAX_ElsterObject.ElsterObjectId = zm.ElsterObjectId AND TAX_ElsterObject.ApplicationId = 3520 " +
            "AND TAX_ElsterObject.[Status] IN (1, 6) AND ISNULL(zm.ElsterAuftrag, 0) = 0 " +
            "LEFT OUTER JOIN ElsterAuftrag ON ElsterAuftrag.Id = zm.ElsterObjectId AND ElsterAuftrag.Fallart = 99 " +
            "AND ElsterAuftrag.[Status] IN (2, 7, 8) AND ISNULL(zm.ElsterAuftrag, 0) = 1 " +
            "LEFT OUTER JOIN tElster ON tElster.idElster = zm.ElsterObjectId AND tElster.diFallArt = 16 " +
            "AND tElster.diVersendet IN (0, 1) AND ISNULL(zm.ElsterAuftrag, 0) = 0 " +
            "WHERE zm.PersonId = @PersonId AND zm.Kalenderjahr = @Jahr AND zm.Zeitraum = @Zeitraum " +
            "AND (ISNULL(ElsterAuftrag.Id, 0) > 0 OR ISNULL(TAX_ElsterObject.ElsterObjectId, 0) > 0 OR ISNULL(tElster.idElster, 0) > 0) " +
            "ORDER BY zm.Id";

        /// <summary>Number of lines of the manual ZM of the period with this VAT id and type, other than line @ZMID (0 = none).</summary>
        public static int RE_ZM_UStIDCheck(ProcedureCall call)
        {
            return ZMZahl(call,
                "SELECT COUNT(*) FROM RE_ZM_Daten d JOIN RE_ZM_Zeitraum z ON z.Id = d.IdRE_ZM_Zeitraum " +
                "WHERE z.PersonId = @PersonID AND z.Kalenderjahr = @Jahr AND z.Zeitraum = @Zeitraum AND z.Manuell = 1 " +
                "AND d.UStIdNr = @UStID AND d.Meldetyp = @Type AND d.Id <> @ZMID",
                "@PersonID", call.Get<int>("PersonID"), "@Jahr", call.Get<int>("Jahr"), "@Zeitraum", call.Get<int>("Zeitraum"),
                "@UStID", call.Get<string>("UStID"), "@Type", call.Get<int>("Type"), "@ZMID", call.Get<int>("ZMID"));
        }

        /// <summary>Removes manual periods that have no line left.</summary>
        public static void RE_ZM_Delete_Empty_Zeitraum(ProcedureCall call)
        {
            call.Execute("DELETE FROM RE_ZM_Zeitraum WHERE Manuell = 1 AND NOT EXISTS (SELECT 1 FROM RE_ZM_Daten d WHERE d.IdRE_ZM_Zeitraum = RE_ZM_Zeitraum.Id)");
        }

        public static void RE_ZM_Delete_Data(ProcedureCall call)
        {
            call.Execute("DELETE FROM RE_ZM_Daten WHERE Id = @Id", "@Id", call.Get<int>("IDZM"));
        }

        public static void RE_ZM_Delete_All_Data_For_ZM(ProcedureCall call)
        {
            call.Execute("DELETE FROM RE_ZM_Daten WHERE IdRE_ZM_Zeitraum = @Id", "@Id", call.Get<int>("IDZR"));
        }

        /// <summary>Updates line @IDZM of the manual ZM or, if there is none, adds it to period @IDZR; returns its id.</summary>
        public static int RE_ZM_Upsert_Data(ProcedureCall call)
        {
            int id = call.Get<int>("IDZM");
            object[] werte = { "@UStIdNr", call.Get<string>("UStIdNr"), "@Betrag", call.Get<decimal>("Betrag"), "@Type", call.Get<int>("Type") };
            if (ZMZahl(call, "SELECT COUNT(*) FROM RE_ZM_Daten WHERE Id = @Id", "@Id", id) > 0)
            {
                call.Execute("UPDATE RE_ZM_Daten SET UStIdNr = @UStIdNr, Meldebetrag = @Betrag, Meldetyp = @Type WHERE Id = @Id",
                    werte.Concat(new object[] { "@Id", id }).ToArray());
                return id;
            }
            return ZMDatenEinfuegen(call, call.Get<int>("IDZR"), werte[1], werte[3], werte[5]);
        }

        /// <summary>Removes the reports of the client's year whose ELSTER case was deleted from the send list before it went out.</summary>
        public static void REp_ZM_CHECK_ElsterObject(ProcedureCall call)
        {
            DataTable verwaist = call.Query(
                "SELECT zm.Id FROM RE_ZM_Zeitraum zm WHERE zm.PersonId = @PersonId AND zm.Kalenderjahr = @Jahr AND ISNULL(zm.ElsterObjectId, 0) > 0 " +
                "AND NOT EXISTS (SELECT 1 FROM ElsterAuftrag a WHERE a.Id = zm.ElsterObjectId) " +
                "AND NOT EXISTS (SELECT 1 FROM TAX_ElsterObject t WHERE t.ElsterObjectId = zm.ElsterObjectId) " +
                "AND NOT EXISTS (SELECT 1 FROM tElster e WHERE e.idElster = zm.ElsterObjectId)",
                "@PersonId", call.Get<int>("PersonId"), "@Jahr", call.Get<int>("Jahr"));
            foreach (DataRow row in verwaist.Rows)
            {
                ZMMeldungLoeschen(call, Convert.ToInt32(row[0]));
            }
        }

        /// <summary>Saves a report (or the period of a manual ZM) made now; returns its id.</summary>
        public static int RE_ZM_Zeitraum_Insert(ProcedureCall call)
        {
            int id = ZMNaechsteId(call, "RE_ZM_Zeitraum", "Id");
            call.Execute("INSERT INTO RE_ZM_Zeitraum (Id, PersonId, Kalenderjahr, Zeitraum, Meldedatum, MeldeMedium, Meldeart, AusgabeSonstLeist, " +
                "AntragMonatlich, MitarbeiterId, ElsterAuftrag, ElsterObjectId, Manuell) VALUES (@Id, @PersonId, @Jahr, @Zeitraum, @Datum, @Medium, " +
                "@Meldeart, @SonstLeist, @Antrag, @MitarbeiterId, @ElsterAuftrag, NULL, @Manuell)",
                "@Id", id, "@PersonId", call.Get<int>("MandantId"), "@Jahr", call.Get<int>("KalenderJahr"), "@Zeitraum", call.Get<int>("Zeitraum"),
                "@Datum", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), "@Medium", call.Get<int>("MeldeMedium"),
                "@Meldeart", call.Get<int>("Meldeart"), "@SonstLeist", call.Get<int>("AusgabeSonstLeist"), "@Antrag", call.Get<int>("AntragMonatlich"),
                "@MitarbeiterId", call.Get<int>("MitarbeiterId"), "@ElsterAuftrag", call.Get<int>("ElsterAuftrag"), "@Manuell", call.Get<bool>("Manuell") ? 1 : 0);
            return id;
        }

        /// <summary>Deletes a report with its lines; 0 when it was there.</summary>
        public static int REp_ZM_Zeitraum_Delete(ProcedureCall call)
        {
            return ZMMeldungLoeschen(call, call.Get<int>("IdRE_ZM_Zeitraum")) ? 0 : 1;
        }

        /// <summary>Adds a line to a report; its id, or -1 when the report does not exist.</summary>
        public static int RE_ZM_Daten_Insert(ProcedureCall call)
        {
            int zeitraum = call.Get<int>("IdRE_ZM_Zeitraum");
            if (ZMZahl(call, "SELECT COUNT(*) FROM RE_ZM_Zeitraum WHERE Id = @Id", "@Id", zeitraum) == 0)
            {
                return -1;
            }
            return ZMDatenEinfuegen(call, zeitraum, call.Get<string>("UStIdNr"), call.Get<decimal>("MeldeBetrag"), call.Get<int>("MeldeTyp"));
        }

        /// <summary>ELMA5: the staging period of the client's period (new or the one staged before, its sum renewed); its id.</summary>
        public static int REp_tEGZMZeitraum_Insert(ProcedureCall call)
        {
            object[] periode = { "@PersonId", call.Get<int>("MandantId"), "@Jahr", call.Get<int>("KalenderJahr"), "@Quartal", call.Get<int>("Zeitraum") };
            DataTable vorhanden = call.Query("SELECT idEGZMZeitraum FROM tEGZMZeitraum WHERE Ps_ID = @PersonId AND Kalenderjahr = @Jahr AND Quartal = @Quartal", periode);
            int id = vorhanden.Rows.Count > 0 ? Convert.ToInt32(vorhanden.Rows[0][0]) : ZMNaechsteId(call, "tEGZMZeitraum", "idEGZMZeitraum");
            call.Execute("DELETE FROM tEGZMZeitraum WHERE idEGZMZeitraum = @Id", "@Id", id);
            call.Execute("INSERT INTO tEGZMZeitraum (idEGZMZeitraum, Ps_ID, Kalenderjahr, Quartal, Meldesumme, Datum) VALUES (@Id, @PersonId, @Jahr, @Quartal, @Summe, @Datum)",
                periode.Concat(new object[] { "@Id", id, "@Summe", call.Get<decimal>("Meldesumme"),
                    "@Datum", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) }).ToArray());
            return id;
        }

        public static void REp_tEGZMMeldung_Delete(ProcedureCall call)
        {
            call.Execute("DELETE FROM tEGZMMeldung WHERE idEGZMZeitraum = @Id", "@Id", call.Get<int>("IdEGZMZeitraum"));
        }

        /// <summary>ELMA5: a staged line (MeldeTyp 0 L, 1 S, 2 D); its id, or -1 when the staging period does not exist.</summary>
        public static int REp_tEGZMMeldung_Insert(ProcedureCall call)
        {
            int zeitraum = call.Get<int>("IdtEGZMZeitraum");
            if (ZMZahl(call, "SELECT COUNT(*) FROM tEGZMZeitraum WHERE idEGZMZeitraum = @Id", "@Id", zeitraum) == 0)
            {
                return -1;
            }
            int id = ZMNaechsteId(call, "tEGZMMeldung", "idEGZMMeldung");
            call.Execute("INSERT INTO tEGZMMeldung (idEGZMMeldung, idEGZMZeitraum, UstID, Meldebetrag, Dreiecksgeschaeft, AntragMonatlich) " +
                "VALUES (@Id, @Zeitraum, @UStIdNr, @Betrag, @Typ, @Antrag)",
                "@Id", id, "@Zeitraum", zeitraum, "@UStIdNr", call.Get<string>("UStIdNr"), "@Betrag", call.Get<decimal>("MeldeBetrag"),
                "@Typ", call.Get<int>("MeldeTyp"), "@Antrag", call.Get<int>("AntragMonatlich"));
            return id;
        }

        /// <summary>
        /// The EU sales of the period from the journal lines (view RE_ZM_Meldung) of the clients @Mandanten, year @Jahr,
        /// months @Monat (all when empty), company codes @BK (all when empty), @Zustand (1 preliminary, 2 final, else both),
        /// without closing bookings unless @Abschluss = 1, without British VAT ids from @Brexit on. @Typ = 'S' holds back
        /// the other services: with @MonatSonstL = 0 they are left out, else deliveries are taken from month @MonatSonstL
        /// and other services from the months @Monat. @Auspraegung 1 gives every booking, 2 the sums per VAT id and type
        /// in whole euros (cents dropped, as the work item's comparison with the VAT return does), 3 these with the
        /// amounts reported so far for period @Zeitraum (also those no longer booked), 4 only the sums that differ from
        /// them; @Count = 1 gives the number of those (column Anzahl) instead.
        /// </summary>
        public static void REs_ZusammenfassendeMeldung_Get(ProcedureCall call)
        {
            int auspraegung = call.Get<int>("Auspraegung");
            int personId = call.Get<int>("PersonId");
            int jahr = call.Get<int>("Jahr");
            HashSet<int> mandanten = ZMZahlen(call.Get<string>("Mandanten"));
            HashSet<int> monate = ZMZahlen(call.Get<string>("Monat"));
            HashSet<int> buchungskreise = ZMZahlen(call.Get<string>("BK"));
            int zustand = call.Get<int>("Zustand");
            int monatSonstL = call.Get<int>("MonatSonstL");
            bool sonstLZurueck = call.Get<string>("Typ", string.Empty).Trim() == "S";
            bool abschluss = call.Get<int>("Abschluss") == 1;
            DateTime? brexit = call.Has("Brexit") ? ZMDatum(call.Get<string>("Brexit")) : null;

            DataTable journal = call.Query(
                "SELECT m.*, t.dlNr, t.dsKurzname FROM RE_ZM_Meldung m LEFT OUTER JOIN tTempMandantenBrowser t ON t.idPerson = m.[PSId] " +
                "WHERE m.[Jahr] = @Jahr ORDER BY m.[Datum], m.[Beleg], m.[BusId]", "@Jahr", jahr);
            List<DataRow> zeilen = journal.Rows.Cast<DataRow>().Where(r =>
            {
                int monat = Convert.ToInt32(r["Monat"]);
                bool sonstLeistung = Convert.ToString(r["Typ"]) == "S";
                DateTime? datum = r["Datum"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["Datum"], CultureInfo.InvariantCulture);
                return mandanten.Contains(Convert.ToInt32(r["PSId"]))
                    && (buchungskreise.Count == 0 || buchungskreise.Contains(Convert.ToInt32(r["BK"])))
                    && (zustand != 1 && zustand != 2 || Convert.ToInt32(r["Zustand"]) == zustand)
                    && (abschluss || Convert.ToInt32(r["Abschluss"]) == 0)
                    && !(brexit.HasValue && datum >= brexit && Convert.ToString(r["Umsatzsteuer-IdNr."]).StartsWith("GB", StringComparison.Ordinal))
                    && (!sonstLZurueck ? monate.Count == 0 || monate.Contains(monat)
                        : monatSonstL == 0 ? !sonstLeistung && (monate.Count == 0 || monate.Contains(monat))
                        : sonstLeistung ? monate.Contains(monat) : monat == monatSonstL);
            }).ToList();

            DataTable ergebnis = ZMErgebnisTabelle();
            if (auspraegung == 1)
            {
                foreach (DataRow r in zeilen)
                {
                    ergebnis.Rows.Add(r["PSId"], r["WJId"], r["BusId"], r["Monat"], jahr, (Convert.ToString(r["dlNr"]) + " " + Convert.ToString(r["dsKurzname"])).Trim(),
                        r["Umsatzsteuer-IdNr."], Convert.ToInt32(r["Zustand"]) == 1 ? "*" : string.Empty, r["Gegen-Kto"], r["StS"], r["Konto"], r["Skonto-Kto"],
                        r["Datum"], r["Beleg"], r["Beleg 2"], Convert.ToDecimal(r["Betrag"]), 0m, string.Empty, r["Typ"], Convert.ToInt32(r["Abschluss"]), string.Empty, 0);
                }
                call.AddResult(ergebnis);
                return;
            }

            // reported so far: per VAT id and type the amount of the latest report that holds it (corrections hold the changed lines only)
            var gemeldet = new Dictionary<Tuple<string, string>, decimal>();
            if (auspraegung > 2)
            {
                foreach (DataRow meldung in call.Query(ZMGezaehlteMeldungen, "@PersonId", personId, "@Jahr", jahr, "@Zeitraum", call.Get<int>("Zeitraum")).Rows)
                {
                    foreach (DataRow d in call.Query("SELECT UStIdNr, Meldebetrag, Meldetyp FROM RE_ZM_Daten WHERE IdRE_ZM_Zeitraum = @Id", "@Id", meldung[0]).Rows)
                    {
                        int meldetyp = Convert.ToInt32(d["Meldetyp"]);
                        gemeldet[Tuple.Create(Convert.ToString(d["UStIdNr"]), meldetyp == 6 ? "S" : meldetyp == 3 ? "D" : "L")] = Convert.ToDecimal(d["Meldebetrag"]);
                    }
                }
            }
            var summen = zeilen.GroupBy(r => Tuple.Create(Convert.ToString(r["Umsatzsteuer-IdNr."]), Convert.ToString(r["Typ"])))
                .ToDictionary(g => g.Key, g => Math.Floor(g.Sum(r => Convert.ToDecimal(r["Betrag"]))));
            foreach (var schluessel in summen.Keys.Union(gemeldet.Keys).OrderBy(k => k.Item1, StringComparer.Ordinal).ThenBy(k => k.Item2))
            {
                decimal betrag, betragGemeldet;
                summen.TryGetValue(schluessel, out betrag);
                gemeldet.TryGetValue(schluessel, out betragGemeldet);
                if (!summen.ContainsKey(schluessel) && auspraegung == 2 || auspraegung == 4 && betrag == betragGemeldet)
                {
                    continue;
                }
                ergebnis.Rows.Add(personId, 0, 0, 0, jahr, string.Empty, schluessel.Item1, string.Empty, 0, 0, 0, 0,
                    DBNull.Value, string.Empty, string.Empty, betrag, betragGemeldet, string.Empty, schluessel.Item2, 0, string.Empty, 0);
            }
            if (call.Get<int>("Count") == 1)
            {
                DataTable anzahl = new DataTable();
                anzahl.Columns.Add("Anzahl", typeof(int));
                anzahl.Rows.Add(ergebnis.Rows.Count);
                call.AddResult(anzahl);
                return;
            }
            call.AddResult(ergebnis);
        }

        private static DataTable ZMErgebnisTabelle()
        {
            DataTable table = new DataTable("ZusammenfassendeMeldung");
            foreach (string spalte in new[] { "PSId", "WJId", "BusId", "Monat", "Jahr" })
            {
                table.Columns.Add(spalte, typeof(int));
            }
            table.Columns.Add("Mandant", typeof(string));
            table.Columns.Add("Umsatzsteuer-IdNr.", typeof(string));
            table.Columns.Add("Zustand", typeof(string));
            foreach (string spalte in new[] { "Gegen-Kto", "StS", "Konto", "Skonto-Kto" })
            {
                table.Columns.Add(spalte, typeof(int));
            }
            table.Columns.Add("Datum", typeof(DateTime));
            table.Columns.Add("Beleg", typeof(string));
            table.Columns.Add("Beleg 2", typeof(string));
            table.Columns.Add("Betrag", typeof(decimal));
            table.Columns.Add("Betrag gemeldet", typeof(decimal));
            table.Columns.Add("Gemeldet", typeof(string));
            table.Columns.Add("Typ", typeof(string));
            table.Columns.Add("Abschluss", typeof(int));
            table.Columns.Add("GrpWechselEinzel", typeof(string));
            table.Columns.Add("ID", typeof(int));
            return table;
        }

        private static bool ZMMeldungLoeschen(ProcedureCall call, int id)
        {
            call.Execute("DELETE FROM RE_ZM_Daten WHERE IdRE_ZM_Zeitraum = @Id", "@Id", id);
            return call.Execute("DELETE FROM RE_ZM_Zeitraum WHERE Id = @Id", "@Id", id) > 0;
        }

        private static int ZMDatenEinfuegen(ProcedureCall call, int zeitraum, object ustIdNr, object betrag, object typ)
        {
            int id = ZMNaechsteId(call, "RE_ZM_Daten", "Id");
            call.Execute("INSERT INTO RE_ZM_Daten (Id, IdRE_ZM_Zeitraum, UStIdNr, Meldebetrag, Meldetyp) VALUES (@Id, @Zeitraum, @UStIdNr, @Betrag, @Typ)",
                "@Id", id, "@Zeitraum", zeitraum, "@UStIdNr", ustIdNr, "@Betrag", Convert.ToDecimal(betrag, CultureInfo.InvariantCulture), "@Typ", Convert.ToInt32(typ));
            return id;
        }

        /// <summary>The next id of a table whose id the procedures hand out (table and column are constants of this file).</summary>
        private static int ZMNaechsteId(ProcedureCall call, string tabelle, string spalte)
        {
            return ZMZahl(call, "SELECT ISNULL(MAX(" + spalte + "), 0) + 1 FROM " + tabelle);
        }

        private static int ZMZahl(ProcedureCall call, string sql, params object[] parameter)
        {
            return Convert.ToInt32(call.Query(sql, parameter).Rows[0][0]);
        }

        /// <summary>The numbers of a list such as '1, 2, 3'.</summary>
        private static HashSet<int> ZMZahlen(string liste)
        {
            return new HashSet<int>((liste ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture)));
        }

        private static DateTime? ZMDatum(string text)
        {
            DateTime datum;
            if (DateTime.TryParse(text, CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.None, out datum)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out datum))
            {
                return datum;
            }
            return null;
        }
    }

    public static partial class ScalarFunctions
    {
        /// <summary>
        /// Whether the last report made for the client's period has gone out: its send-list order sent (status 7, 8),
        /// its ELSTER case sent (status 6) or, for the older send list (setup type 2), marked as sent.
        /// </summary>
        public static int REf_ZMLastVersendet(DbConnection db, int personId, int jahr, int zeitraum, int setupType)
        {
            using (DbCommand command = db.CreateCommand())
            {
                command.CommandText =
                    "SELECT TOP 1 CASE WHEN a.Status IN (7, 8) OR t.Status = 6 OR (@SetupType = 2 AND e.diVersendet = 1) THEN 1 ELSE 0 END " +
                    "FROM RE_ZM_Zeitraum zm LEFT OUTER JOIN ElsterAuftrag a ON a.Id = zm.ElsterObjectId AND a.Fallart = 99 AND ISNULL(zm.ElsterAuftrag, 0) = 1 " +
                    "LEFT OUTER JOIN TAX_ElsterObject t ON t.ElsterObjectId = zm.ElsterObjectId AND t.ApplicationId = 3520 " +
                    "LEFT OUTER JOIN tElster e ON e.idElster = zm.ElsterObjectId AND e.diFallArt = 16 AND ISNULL(zm.ElsterAuftrag, 0) = 0 " +
                    "WHERE zm.PersonId = @PersonId AND zm.Kalenderjahr = @Jahr AND zm.Zeitraum = @Zeitraum ORDER BY zm.Id DESC";
                foreach (var wert in new[] { Tuple.Create("@SetupType", setupType), Tuple.Create("@PersonId", personId), Tuple.Create("@Jahr", jahr), Tuple.Create("@Zeitraum", zeitraum) })
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = wert.Item1;
                    parameter.Value = wert.Item2;
                    command.Parameters.Add(parameter);
                }
                object result = command.ExecuteScalar();
                return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
            }
        }
    }
}
