/*
 * Provides static SQL access for the document viewer across four areas: marking tSAPArchive
 * records for one user, locking folders and storing per-user folder values in
 * RE_BelegviewerOrdner, keeping string settings per user and mandant in tUserSettings under fixed
 * subkeys, and lookups for document types, archive ids, the DMS flag and a license entry. Every
 * write goes through one lazily created shared IDatabase, while most reads open and dispose a
 * fresh Database for each call. A folder lock is the locking user's id stored in Aktiv.
 * BereinigeSperrung takes over a lock whose holder has no login row, SperreOrdner claims the
 * folder, and EntsperreOrdner writes 0 back. EntsperreMitarbeiter removes the record marks that
 * GetArchivDocuments sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Daltetec.Pelriro.Utils.Database;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
	/// <summary>
	/// Klasse stellt Methoden für die Datenbankkommunikation ohne Entity zur Verfügung
	/// </summary>
	internal static class DatabaseQuery
	{
		/// <summary>
		/// AKTkey default wert für den Belegviewer, ist immer gleich
		/// </summary>
		private const string _DcKey1a = "Daltetec.Pelriro.Sys.Belegviewer.PropertyA";

		/// <summary>
		/// AKTkey default wert für den Belegviewer, ist immer gleich
		/// </summary>
		private const string _DcKey1b = "Daltetec.Pelriro.Sys.Belegviewer.PropertyB";

		/// <summary>
		/// AKTkey default wert für den Belegviewer, ist immer gleich
		/// </summary>
		private const string _DcKeya = "Daltetec.Pelriro.Sys.Belegviewer.FromA";

		/// <summary>
		///  AKTkey default wert für den Belegviewer, ist immer gleich
		/// </summary>
		private const string _DcKeyb = "Daltetec.Pelriro.Sys.Belegviewer.FromB";

		/// <summary>
		/// Database soll immer wieder die gleiche Instanz nutzen
		/// </summary>
		private static IDatabase _Database;

		/// <summary>
		/// Shared connection object used for all writes and for the FillTable read in
		/// GetArchivDocuments; the reads elsewhere in this class use their own short-lived
		/// instances instead.
		/// </summary>
		private static IDatabase Database
		{
			get
			{
				// Created on first access and then reused for the life of the process; nothing in
				// this class disposes it.
				if (_Database == null) _Database = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings());
				return _Database;
			}
		}

		/// <summary>
		/// Methode entsperrt alle gesperrten Ordner eines Mitarbeiters
		/// Setzt auf die TSAPArchive Datensätze dlBelegviewUserID auf dem Wert des Mitarbeiters
		/// auf null
		/// </summary>
		/// <param name="mitarbeiter">Ps_Id</param>
		public static void EntsperreMitarbeiter(int mitarbeiter)
		{
			// Removes every mark GetArchivDocuments placed for this user and leaves
			// ddBelegviewUserDatum unchanged; a user without marks simply updates zero rows.
			string query = "UPDATE dbo.tSAPArchive " +
				"set dlBelegviewUserID = null " +
				"where dlBelegviewUserID = " + mitarbeiter.ToString();

			Database.ExecuteNonQuery(query);
		}

		/// <summary>
		/// Methode gibt den Bereinigungsstatus einer Datenbanksperre zurück, alte Sperren werden bereinigt, so wird ein leerer String zurückgegeben,
		/// bei einem gültigen Lock wird das Kurzzeichen des Mitarbeiters zurückgegeben
		/// </summary>
		public static string BereinigeSperrung(int idUser, int idMandant, string ordner)
		{
			// Receives Aktiv, the id of the user holding the folder lock, and is used below to
			// look up that user's login.
			int idSperrer = 0;
			string query = @"SELECT Aktiv 
						   FROM dbo.RE_BelegviewerOrdner
						   WHERE Ordner = '{0}'";

			// Doubling single quotes keeps a name such as O'Neil inside one SQL string literal; a
			// null ordner throws a NullReferenceException here.
			query = string.Format(query, ordner.Replace("'", "''"));

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					if (dr.DataReader.Read())
					{
						// Only the first row's Aktiv is read; if several rows share the folder
						// name, the database decides which one comes first.
						idSperrer = dr.GetInt32("Aktiv");
					}
					else return string.Empty;
				}
			}

			// Returns a row only when the lock holder, found in Person_v4 by ps_id, has a login
			// entry in tanmeldungen matched by short name. For example, Aktiv 17 with person 17
			// logged in as "MUE" yields "MUE".
			query = @"SELECT a.dckurzname,a.dcWorkstation from dbo.tanmeldungen a, dbo.Person_v4 b
					WHERE a.dckurzname = b.ps_Kurzname
					  AND b.ps_id = {0}";

			query = string.Format(query, idSperrer);
			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					if (dr.DataReader.Read())
					{
						// A live lock: the holder's short name is returned and nothing is written.
						// This also happens when Aktiv already holds idUser and that user is
						// logged in, so the caller gets their own short name.
						return dr.GetString("dckurzname");
					}
				}
			}

			// Reached only when the holder has no login row. The stale lock is taken over by
			// writing idUser into Aktiv for every row with this folder name, which lets the later
			// SperreOrdner check succeed for this user.
			query = @"UPDATE dbo.RE_BelegviewerOrdner 
					SET dbo.RE_BelegviewerOrdner.Aktiv = @Mitarbeiter
					WHERE dbo.RE_BelegviewerOrdner.Ordner = @Ordner";

			Database.ExecuteNonQuery(query, Database.GetParameter("Mitarbeiter", idUser),
				Database.GetParameter("Ordner", ordner));

			return string.Empty;
		}

		/// <summary>
		/// Methode entsperrt einen Ordner in einer Anzeige
		/// </summary>
		public static bool EntsperreOrdner(string ordner, int idUser)
		{
			// Any exception from the update is swallowed and reported as false, so callers only
			// see whether the release worked.
			try
			{
				string query = @"UPDATE dbo.RE_BelegviewerOrdner 
							   SET dbo.RE_BelegviewerOrdner.Aktiv = @Aktiv
							   WHERE dbo.RE_BelegviewerOrdner.Ordner = @Ordner";

				// Aktiv 0 marks the folder as free; the update covers every row with this folder
				// name, whatever user or mandant it belongs to.
				Database.ExecuteNonQuery(query, Database.GetParameter("Aktiv", 0),
					Database.GetParameter("Ordner", ordner));

				return true;
			}
			catch { return false; }
		}

		/// <summary>
		/// Methode ermittelt aus der Datenbank die interne Identifikationsnummer des Datensatzes
		/// </summary>
		public static string GetARCID(string archivnummer, int mandantid)
		{
			string query = "SELECT dcEntryKey FROM dbo.tSAPArchive " +
				" WHERE dlMandantID = " + mandantid.ToString() + " AND dcBetreff = '" + (archivnummer ?? string.Empty).Replace("'", "''") + "'";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					// Only the first matching row counts. When there is no match, the string "0"
					// is returned instead of an empty string.
					if (dr.DataReader.Read())
					{
						return dr.GetString("dcEntryKey");
					}
					else return "0";
				}
			}
		}

		/// <summary>
		/// Methode ermittelt den Dokumentpfadnamen (die Dokumentart) eines Archiveintrags zur Archivnummer
		/// </summary>
		public static string GetDokPfadNameByArchivNumber(string archivnummer)
		{
			string query = "SELECT dcDokName FROM dbo.tSAPArchive WHERE dcBetreff = @archivnummer";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				// A null archive number is sent as an empty string, so it matches only rows whose
				// dcBetreff is empty.
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult, dBase.GetParameter("archivnummer", archivnummer ?? string.Empty)))
				{
					// Returns string.Empty when no archive entry has this number.
					return dr.DataReader.Read() ? dr.GetString("dcDokName") : string.Empty;
				}
			}
		}

		/// <summary>
		/// Methode liest die Belegviewer Dokumententypen aus und gibt eine Liste zurück
		/// </summary>
		public static List<string> GetArcDokumente()
		{
			List<string> dokumente = new List<string>();
			// DISTINCT with ORDER BY gives each document name once, sorted; an empty view yields
			// an empty list, not null.
			string query = @"SELECT DISTINCT Dokumentname 
						   FROM dbo.V_DRAVABEX_KOrg_Archivbuch_Beleg
						   WHERE Sachgebiet = 'Externe Dokumente' 
						   ORDER BY Dokumentname";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					while (dr.DataReader.Read())
					{
						dokumente.Add(dr.GetString("Dokumentname"));
					}
				}
			}
			return dokumente;
		}

		/// <summary>
		/// Methode liest die archivierten Dokumente entsprechend den Filterkriterien und gibt eine Datatable mit den gelesenen Werten zurück
		/// </summary>
		public static DataTable GetArchivDocuments(int idUser, int idMandant, ViewerProperties properties)
		{
			#region Variablen
			string statusArchiv = string.Empty;
			string statusBetreff = string.Empty;
			string statusBuchung = string.Empty;
			string statusArchDatum = string.Empty;
			#endregion

			#region Verbuchungsstatus auswerten
			// Any other status value leaves statusArchiv empty, so the record status is not
			// filtered. These fragments test columns of the LEFT JOINed tBuchBelegDokument, so a
			// record with no matching row fails them because NULL never equals a number.
			switch (properties.StatusArchivBuch)
			{
				case ArchivStatus.Outstanding:
					statusArchiv = " And (b.DokZustand = 3) ";
					break;
				case ArchivStatus.Booked:
					statusArchiv = " And (b.DokZustand = 1 AND b.ArchivStatus = 1)";
					break;
				case ArchivStatus.Tagged:
					statusArchiv = " AND (b.DokZustand = 1 AND (b.ArchivStatus = 2 OR b.ArchivStatus = 9)) ";
					break;
			}
			#endregion

			#region Parameterliste- mit Zusatzkriterien auf die Daten
			// Collects only the parameters of the optional filters that are switched on; the fixed
			// parameters are appended later so each name appears once.
			List<DbParameter> parameterList = new List<DbParameter>();

			if (properties.MitBetreff)//Kriterium Betreff
			{
				// Plain string comparison with both ends included, so for a range from "A100" to
				// "A200" the value "A1500" also falls inside, because it sorts between them.
				statusBetreff = @"AND (a.dcBetreff >= @betreffVon AND  a.dcBetreff <= @betreffBis) ";

				parameterList.Add(Database.GetParameter("betreffVon", properties.BetreffVon));
				parameterList.Add(Database.GetParameter("betreffBis", properties.BetreffBis));
			}

			if (properties.MitBuchDatum)//Kriterium Buchungsdatum
			{
				// Month and year are compared separately against ddDatAus; the month value comes
				// from Helper.getMonat applied to properties.BuchMonat.
				statusBuchung = @"AND (MONTH(ddDatAus) = @buchMonat AND YEAR(ddDatAus) = @buchJahr)";

				parameterList.Add(Database.GetParameter("buchMonat", Helper.getMonat(properties.BuchMonat)));
				parameterList.Add(Database.GetParameter("buchJahr", properties.BuchJahr));
			}

			if (properties.MitArchivDatum)//Kriterium Archivierungsdatum
			{

				// BETWEEN includes both ends, so a record archived exactly at ArchiviertBis is
				// still selected.
				statusArchDatum = @" AND (ddArchivDat between @archiviertVon AND @archiviertBis)";

				parameterList.Add(Database.GetParameter("archiviertVon", properties.ArchiviertVon));
				parameterList.Add(Database.GetParameter("archiviertBis", properties.ArchiviertBis));
			}
			#endregion

			#region belegviewerUserId und dlBelegviewUserDatum auf null setzen
			// Must run before the marking step, which only picks records with a null
			// dlBelegviewUserID. This releases the caller's previous selection and any mark older
			// than one day so other users can take those records again.
			string query_set = @"UPDATE dbo.tSAPArchive SET dlBelegviewUserID = null " +
				" WHERE dlBelegviewUserID = @idUser OR (ddBelegviewUserDatum < @userDatum)";

			// Marks older than now minus one day are released. A mark set Monday at 10:00 is
			// cleared by the first call after Tuesday 10:00.
			Database.ExecuteNonQuery(query_set, Database.GetParameter("userDatum", DateTime.Now.AddDays(-1)),
				Database.GetParameter("idUser", idUser));
			#endregion

			#region mit den definierten Kriterien die Datensätze in der TSAPArchive markieren
			// Claims every matching record that no one else holds by writing the user id and the
			// server time. The subquery keeps records whose mandant has no Akten row, because the
			// IS NULL test accepts the missing join.
			query_set = @"UPDATE Dbo.tSAPArchive " +
				" set dlBelegviewUserID = @idUser" +
				" ,ddBelegviewUserDatum = GetDate()" +
				" WHERE dcEntryKey in( SELECT DISTINCT a.dcEntryKey" +
				" FROM        dbo.tSAPArchive a" +
				" LEFT JOIN   dbo.Person_v4 p ON p.Ps_Id=a.dlMandantID" +
				" LEFT JOIN   dbo.tBuchBelegDokument b on a.IDSAP = b.IDSAP" +
				" LEFT JOIN   dbo.Akten k ON p.Ps_Id=k.Ps_Id" +
				" WHERE       (k.Akt_Papierkorb=0 or k.Akt_Papierkorb IS NULL)" +
				" AND a.dcEntryKey >= 0" +
				" AND a.dlHerkunft = 2" +
				" AND a.dlMandantID = @idMandant" +
				" AND a.dlBelegviewUserID is null" +
				" AND a.dcDokName = @dokumentArt " +
				statusArchiv + statusBetreff + statusArchDatum + statusBuchung + ")";

			// Appended after the filter parameters; the command text refers to each parameter by
			// name.
			parameterList.Add(Database.GetParameter("idMandant", idMandant));
			parameterList.Add(Database.GetParameter("idUser", idUser));
			parameterList.Add(Database.GetParameter("dokumentArt", properties.ARCDokumentart));

			Database.ExecuteNonQuery(query_set, parameterList.ToArray());
			#endregion

			#region Ermittlung der Datensätze des Mitarbeiters
			// The result contains every record now marked for this user, sorted by dcBetreff, with
			// the columns dcEntryKey and dcBetreff. It is empty when nothing matched.
			query_set = @"SELECT dcEntryKey,dcBetreff FROM dbo.tSAPArchive where dlBelegviewUserID = @idUser ORDER BY dcBetreff";
			DataTable dokumente = new DataTable();
			Database.FillTable(dokumente, query_set, Database.GetParameter("idUser", idUser));

			#endregion
			return dokumente;
		}

		/// <summary>
		/// Methode ermittelt die Sperriformation aus der Datenbank
		/// </summary>
		/// <param name="mitarbeiter">Mitarbeiter</param>
		/// <param name="idanzeige">Belegviewer Ansichtstype</param>
		/// <param name="mandantid">Mandant</param>
		/// <returns>gespeicherter Wert oder ein leerer String</returns>
		public static string LoadBelegViewProperty(int mitarbeiter, ViewMode idanzeige, int mandantid)
		{
			string key = _DcKey1a;
			// DocumentsFromFolder reads the B subkey; every other view mode shares the A subkey.
			if (idanzeige == ViewMode.DocumentsFromFolder) key = _DcKey1b;

			string value = string.Empty;
			// A setting is identified by three values together: the employee in flMitarbeiter, the
			// mandant in dlKey and the subkey in dcSubKey.
			string query = "SELECT IDUserSettings,dmValue from  dbo.tUserSettings  " +
				"where flMitarbeiter = " + mitarbeiter.ToString() +
				"and dlKey =" + mandantid.ToString() +
				"and dcSubKey = '" + key + "'";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					// With no stored row, value stays string.Empty, which is what callers receive.
					if (dr.DataReader.Read()) value = dr.GetString("dmValue");
				}
			}

			return value;
		}

		/// <summary>
		/// Methode ermittelt die Parameter für das Startfenster (-Main- Oberflächenollteknik)
		/// </summary>
		public static string LoadFormParameter(int mitarbeiter, ViewMode idanzeige, int mandantid)
		{
			string key = _DcKeya;
			// Uses the same split as the lock property, but with the From subkeys, so form
			// settings and lock data never share a row.
			if (idanzeige == ViewMode.DocumentsFromFolder) key = _DcKeyb;

			string value = string.Empty;
			string query = "SELECT dmValue from  dbo.tUserSettings " +
				"where flMitarbeiter = " + mitarbeiter.ToString() +
				"and dlKey = " + mandantid.ToString() +
				" and dcSubKey = '" + key + "'";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					if (dr.DataReader.Read()) value = dr.GetString("dmValue");
				}
			}

			return value;
		}

		/// <summary>
		/// Methode ermittelt die Parameter für das Startfenster (-Main- Oberflächenollteknik)
		/// </summary>
		public static string LoadMainList(int mitarbeiter, int mandantid, string ordner)
		{
			string value = string.Empty;
			// Reads the Wert column of the caller's own row for this folder. It is the same row
			// SaveMainList writes, keyed by employee, mandant and folder, and it returns an empty
			// string when that row is missing.
			string query = "SELECT Wert from dbo.RE_BelegviewerOrdner " +
				" where Ps_Id_Mitarbeiter = " + mitarbeiter.ToString() +
				" and Ps_Id_Mandant = " + mandantid.ToString() +
				" and Ordner = '" + ordner.Replace("'", "''") + "'";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					if (dr.DataReader.Read()) value = dr.GetString("Wert");
				}
			}

			return value;
		}

		/// <summary>
		/// Methode speichert die Sperriformation in der Datenbank
		/// </summary>
		/// <param name="value">Beleg ID´s aller Dokumente des Mitarbeiters</param>
		/// <returns>true wenn die Sperrung erfolgt ist</returns>
		public static bool SaveBelegViewProperty(string value, int mitarbeiter, ViewMode idanzeige, int mandantid)
		{
			string key = _DcKey1a;
			if (idanzeige == ViewMode.DocumentsFromFolder) key = _DcKey1b;

			string query = "SELECT IDUserSettings from  dbo.tUserSettings " +
				"where flMitarbeiter = " + mitarbeiter.ToString() +
				"and dlKey =" + mandantid.ToString() +
				"and dcSubKey = '" + key + "'";

			// -1 means no row was found; a read IDUserSettings replaces it.
			int settingsID = -1;
			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					if (dr.DataReader.Read()) settingsID = dr.GetInt32("IDUserSettings");
				}
			}

			// Whether an UPDATE or an INSERT runs depends on the lookup, so each employee, mandant
			// and subkey keeps at most one row written here.
			if (settingsID != -1)//Sperreintrag ist bereits vorhanden
			{
				query = "UPDATE dbo.tUserSettings " +
					"set dmValue = '" + (value ?? string.Empty).Replace("'", "''") + "' " +
					"where IDUserSettings = " + settingsID.ToString();

				Database.ExecuteNonQuery(query);
			}
			else //neuen Eintrag schreiben
			{
				// A null value is stored as an empty string, both here and in the update branch.
				query = @"INSERT INTO dbo.tUserSettings (flMitarbeiter,dlKey,dcSubKey,dmValue)
					values(" + mitarbeiter.ToString() + "," + mandantid.ToString() + ",'" + key + "','" + (value ?? string.Empty).Replace("'", "''") + "')";

				Database.ExecuteNonQuery(query);
			}

			// Always returns true; a database error surfaces as an exception rather than as false.
			return true;
		}

		/// <summary>
		/// Methode speichert die Parameter für das Startfenster (-Main- Oberflächenollteknik)
		/// </summary>
		public static bool SaveFormParameter(string value, int mitarbeiter, ViewMode idanzeige, int mandantid)
		{
			string key = _DcKeya;
			if (idanzeige == ViewMode.DocumentsFromFolder) key = _DcKeyb;

			string query = "SELECT IDUserSettings from  dbo.tUserSettings " +
				"where flMitarbeiter = " + mitarbeiter.ToString() +
				"and dlKey =" + mandantid.ToString() +
				"and dcSubKey = '" + key + "'";

			int settingsID = -1;
			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					if (dr.DataReader.Read()) settingsID = dr.GetInt32("IDUserSettings");
				}
			}

			if (settingsID != -1)//Sperreintrag ist bereits vorhanden
			{
				query = "UPDATE dbo.tUserSettings " +
					"set dmValue = '" + value.Replace("'", "''") + "' " +
					"where IDUserSettings = " + settingsID.ToString();

				Database.ExecuteNonQuery(query);
			}
			else //neuen Eintrag schreiben
			{
				query = @"INSERT INTO dbo.tUserSettings (flMitarbeiter,dlKey,dcSubKey,dmValue)
					values(" + mitarbeiter.ToString() + "," + mandantid.ToString() + ",'" + key + "','" + value.Replace("'", "''") + "')";

				Database.ExecuteNonQuery(query);
			}

			return true;
		}

		/// <summary>
		/// Methode speichert die Parameter für das Startfenster (-Main- Oberflächenollteknik)
		/// </summary>
		public static bool SaveMainList(string value, int idUser, int idMandant, string ordner)
		{
			// The row is found by employee, mandant and folder. SperreOrdner, by contrast, locks
			// by folder name alone.
			string query = "SELECT ID from dbo.RE_BelegviewerOrdner " +
				" where Ps_Id_Mitarbeiter = " + idUser.ToString() +
				" and Ps_Id_Mandant = " + idMandant.ToString() +
				" and Ordner = '" + (ordner ?? string.Empty).Replace("'", "''") + "'";

			int settingsID = -1;
			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					if (dr.DataReader.Read()) settingsID = dr.GetInt32("ID");
				}
			}

			if (settingsID != -1)//Sperreintrag ist bereits vorhanden
			{
				// An update also stamps Geaendert with the server time, while a new row gets
				// Erstellt instead.
				query = "UPDATE dbo.RE_BelegviewerOrdner " +
					"set Wert = '" + value.Replace("'", "''") + "' " +
					", Geaendert = getdate() " +
					"where ID = " + settingsID.ToString();

				Database.ExecuteNonQuery(query);
			}
			else //neuen Eintrag schreiben
			{
				query = @"INSERT INTO dbo.RE_BelegviewerOrdner (Ps_Id_Mitarbeiter,Ps_Id_Mandant,Ordner,Wert,Erstellt)
							values(" + idUser.ToString() + "," + idMandant.ToString() + ",'" +
					ordner.Replace("'", "''") + "','" + value.Replace("'", "''") + "',getdate())";

				Database.ExecuteNonQuery(query);
			}

			return true;
		}

		/// <summary>
		/// Methode sperrt den Ordner vor dem Zugriff des Users
		/// </summary>
		public static bool SperreOrdner(int idUser, int idMandant, string ordner)
		{
			// A row for this folder whose Aktiv holds another value makes the lock fail. A NULL
			// Aktiv never satisfies <>, and a row already holding idUser passes.
			string query = @"SELECT * FROM dbo.RE_BelegviewerOrdner 
							 WHERE Ordner = '" + ordner.Replace("'", "''") + @"' 
							   AND Aktiv <> " + idUser.ToString();

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					// The lock is refused without writing anything.
					if (dr.DataReader.Read()) return false;//Ordner ist bereits gesperrt
				}
			}

			// Decides between UPDATE and INSERT. The chosen statement is run only after both
			// readers have been disposed.
			query = "SELECT Aktiv,Ps_Id_Mitarbeiter from dbo.RE_BelegviewerOrdner " +
				" where Ordner = '" + ordner.Replace("'", "''") + "'";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					if (dr.DataReader.Read())//vor Ort vorhanden
					{
						// Sets Aktiv on every row with this folder name, matching how
						// BereinigeSperrung and EntsperreOrdner address the lock.
						query = "UPDATE dbo.RE_BelegviewerOrdner " +
							"SET Aktiv = " + idUser.ToString() +
							" WHERE Ordner = '" + ordner.Replace("'", "''") + "'";
					}

					else//noch nicht vorhanden, so wird ein Datensatz angelegt
						query = @"INSERT INTO dbo.RE_BelegviewerOrdner (Ps_Id_Mitarbeiter,Ps_Id_Mandant,Ordner,Wert,Erstellt,Aktiv)
							values(" + idUser.ToString() + "," + idMandant.ToString() + ",'" +
						ordner.Replace("'", "''") + "','',getdate()," + idUser.ToString() + ")";
				}
			}

			// The new row written by the insert branch has an empty Wert, and Aktiv is set to
			// idUser right away.
			Database.ExecuteNonQuery(query);
			return true;
		}

		/// <summary>
		/// Methode ermittelt ob der Mandant die DMS-Hardware verwendet, so daß die
		/// Dokumente am Mandanten nciht vorhanden sind
		/// </summary>
		public static bool MandatorHasDMS(int mandatorId)
		{
			bool value = false;

			string query = @"SELECT [dbo].[MandantZusatz].[Belegarchivierung]
						   FROM [dbo].[MandantZusatz]
						   WHERE ([dbo].[MandantZusatz].[Ps_Id] = {0})";

			// mandatorId is an int, so the formatted query text contains only its digits.
			query = string.Format(query, mandatorId);

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					if (dr.DataReader.Read())
					{
						// Reads the first column as a 16-bit integer; any nonzero value counts as
						// DMS use. When the mandant has no MandantZusatz row, the result is false.
						value = dr.DataReader.GetInt16(0) != 0;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Methode ermittelt ob eine DALTETEC IDokument Lizenz vorhanden ist
		/// </summary>
		public static bool LizenzSBSiDokument()
		{
			string query = @"SELECT Ein_ID FROM Einstellungen WHERE Ein_Schluessel = 'daltetec idokument'";

			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.Default))
				{
					if (dr.DataReader.Read())
					{
						// True only if the settings key exists and its first column, read as
						// Int32, is nonzero.
						return dr.DataReader.GetInt32(0) != 0;
					}
					else return false;
				}
			}
		}

		/// <summary>
		/// Methode löscht die Parameter Löscht die Parameter für das Startfenster (-Main- Oberflächenollteknik)
		/// </summary>
		public static bool DeleteBelegViewProperty(int mitarbeiter, ViewMode idanzeige, int mandantid)
		{
			string key = _DcKey1a;
			if (idanzeige == ViewMode.DocumentsFromFolder) key = _DcKey1b;

			string query = "SELECT IDUserSettings from  dbo.tUserSettings " +
				"where flMitarbeiter = " + mitarbeiter.ToString() +
				"and dlKey =" + mandantid.ToString() +
				"and dcSubKey = '" + key + "'";

			// -1 means no row was found, so there is nothing to delete.
			int settingsID = -1;
			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					if (dr.DataReader.Read()) settingsID = dr.GetInt32("IDUserSettings");
				}
			}

			//Eintrag löschen
			if (settingsID != -1)
			{
				// Removes the settings row for this employee, mandant and lock subkey;
				// LoadBelegViewProperty then returns an empty string.
				query = "DELETE FROM dbo.tUserSettings WHERE IDUserSettings = " + settingsID.ToString();
				Database.ExecuteNonQuery(query);
			}

			// Returns true whether or not a row existed.
			return true;
		}

		/// <summary>
		/// Methode Löscht die Parameter für das Startfenster (-Main- Oberflächenollteknik)
		/// </summary>
		public static bool DeleteFormParameter(int mitarbeiter, ViewMode idanzeige, int mandantid)
		{
			// Same lookup and delete as DeleteBelegViewProperty, but for the form subkeys FromA
			// and FromB.
			string key = _DcKeya;
			if (idanzeige == ViewMode.DocumentsFromFolder) key = _DcKeyb;

			string query = "SELECT IDUserSettings from  dbo.tUserSettings " +
				"where flMitarbeiter = " + mitarbeiter.ToString() +
				"and dlKey =" + mandantid.ToString() +
				"and dcSubKey = '" + key + "'";

			int settingsID = -1;
			using (IDatabase dBase = new Daltetec.Pelriro.Utils.Database.Database(new Daltetec.Pelriro.Utils.Database.Settings()))
			{
				using (DataReaderHelper dr = dBase.ExecuteReaderHelper(query, CommandBehavior.SingleResult))
				{
					if (dr.DataReader.Read()) settingsID = dr.GetInt32("IDUserSettings");
				}
			}

			//Eintrag löschen
			if (settingsID != -1)
			{
				// After this delete, LoadFormParameter returns an empty string for this mode.
				query = "DELETE FROM dbo.tUserSettings WHERE IDUserSettings = " + settingsID.ToString();
				Database.ExecuteNonQuery(query);
			}

			return true;
		}
	}
}
