-- Tables and views of the product's database that the parts read and write, as plain SQLite SQL.
-- The SQL Server stand-in (stubs/SqlServer) runs this file once to create a new database file.

-- ===== Part 003 (receipt viewer) =====

-- Personen: Mitarbeiter und Mandanten
CREATE TABLE Person_v4 (
    Ps_Id        INTEGER PRIMARY KEY,
    Ps_Kurzname  TEXT,
    Ps_Name      TEXT
);

-- Angemeldete Mitarbeiter
CREATE TABLE tanmeldungen (
    dckurzname    TEXT,
    dcWorkstation TEXT
);

-- Zusatzdaten der Mandanten (Belegarchivierung <> 0: der Mandant hat ein DMS)
CREATE TABLE MandantZusatz (
    Ps_Id              INTEGER PRIMARY KEY,
    Belegarchivierung  SMALLINT NOT NULL DEFAULT 0
);

-- Einstellungen der Installation
CREATE TABLE Einstellungen (
    Ein_ID          INTEGER PRIMARY KEY AUTOINCREMENT,
    Ein_Schluessel  TEXT,
    Ein_Wert        TEXT
);

-- Benutzereinstellungen (dlKey: Mandant, dcSubKey: Art der Einstellung, dmValue: XML)
CREATE TABLE tUserSettings (
    IDUserSettings  INTEGER PRIMARY KEY AUTOINCREMENT,
    flMitarbeiter   INTEGER NOT NULL,
    dlKey           INTEGER NOT NULL,
    dcSubKey        TEXT NOT NULL,
    dmValue         TEXT
);

-- Belegordner je Mitarbeiter und Mandant: Wert = Belegliste (XML), Aktiv = Ps_Id des sperrenden Mitarbeiters (0: frei)
CREATE TABLE RE_BelegviewerOrdner (
    ID                 INTEGER PRIMARY KEY AUTOINCREMENT,
    Ps_Id_Mitarbeiter  INTEGER NOT NULL,
    Ps_Id_Mandant      INTEGER NOT NULL,
    Ordner             TEXT NOT NULL,
    Wert               TEXT,
    Erstellt           DATETIME,
    Geaendert          DATETIME,
    Aktiv              INTEGER NOT NULL DEFAULT 0
);

-- Archiveinträge (dcBetreff: Archivnummer, dcDokName: Dokumentart)
CREATE TABLE tSAPArchive (
    IDSAP                 INTEGER PRIMARY KEY,
    dcEntryKey            INTEGER NOT NULL,
    dlMandantID           INTEGER NOT NULL,
    dcBetreff             TEXT,
    dcDokName             TEXT,
    dlHerkunft            INTEGER,
    ddArchivDat           DATETIME,
    ddDatAus              DATETIME,
    dlBelegviewUserID     INTEGER,
    ddBelegviewUserDatum  DATETIME
);

-- Buchungsstand der archivierten Belege
CREATE TABLE tBuchBelegDokument (
    IDSAP         INTEGER NOT NULL,
    DokZustand    INTEGER,
    ArchivStatus  INTEGER
);

-- Akten der Mandanten
CREATE TABLE Akten (
    Akt_ID          INTEGER PRIMARY KEY AUTOINCREMENT,
    Ps_Id           INTEGER NOT NULL,
    Akt_Papierkorb  INTEGER NOT NULL DEFAULT 0
);

-- Dokumentarten der Archivbücher der Kanzleiorganisation
CREATE TABLE KOrg_Archivbuch_Dokumentart (
    Dokumentname  TEXT NOT NULL,
    Sachgebiet    TEXT NOT NULL
);

CREATE VIEW V_DRAVABEX_KOrg_Archivbuch_Beleg AS
    SELECT Dokumentname, Sachgebiet FROM KOrg_Archivbuch_Dokumentart;

-- ===== Part 005 =====
-- ZM (Zusammenfassende Meldung): the tables and views its SQL reads and writes. The stored
-- procedures and the function it calls are C# in stubs/SqlServer/ZMProcedures.cs. Ids of the
-- tables those procedures fill are plain INT (the code unboxes them as Int32); the procedures hand
-- out the next id. Its seed data: seed-zm.sql.

-- Client master as the client browser shows it (ZMDataBase.GetMandantObjekt).
CREATE TABLE tTempMandantenBrowser (
    idPerson INT PRIMARY KEY, dlNr INT, dsKurzname TEXT, dsRechtsform TEXT, dsUnternehmensart TEXT,
    dsSteuernummer TEXT, dsTelefon TEXT, dsFax TEXT, dsEMail TEXT, dlZustKanzleiNr INT,
    dsHAStrasse TEXT, dsHAPlz TEXT, dsHAOrt TEXT, dsHALand TEXT,
    dsPAStrasse TEXT, dsPAPlz TEXT, dsPAOrt TEXT, dsPALand TEXT, dsUStID TEXT, dbKanzlei SMALLINT);
CREATE TABLE Land (La_Kurz TEXT PRIMARY KEY, dcISO2 TEXT, La_Bezeichnung TEXT);
-- Name of the company for a year (the name the ZM is filed under).
CREATE TABLE Personalie (Pl_Id INT PRIMARY KEY, Ps_Id INT, PL_Bezeichnung TEXT);
CREATE TABLE Mandant_Zeit (Pl_Id INT, diYear INT);

-- Periods and fiscal years (dlWJTyp 1 = Wirtschaftsjahr; diBuchungskreise 1 = with company codes).
CREATE TABLE Zeitraum (Zt_Id INT PRIMARY KEY, Zt_Von DATETIME, Zt_Bis DATETIME);
CREATE TABLE Person_Wirtschaftsjahr (WJ_Id INT PRIMARY KEY, PS_Id INT, Zt_Id INT, dlWJTyp INT, diBuchungskreise SMALLINT);

-- Tax offices (IDFinanzamt = the office's number) and the client's tax number per period.
CREATE TABLE Finanzamt (IDFinanzamt INT PRIMARY KEY, Finanzamtsname TEXT, Bundesland TEXT);
CREATE TABLE Steuernummer (IDPerson INT, IDFinanzamt INT, Steuernummer TEXT, Zeitraumvon DATETIME, Zeitraumbis DATETIME);
CREATE VIEW V_WAC_STEUERN_STAMMDATEN_STEUERNUMMER AS
    SELECT s.IDPerson AS IDPerson, s.IDFinanzamt AS IDFinanzamt, f.Finanzamtsname AS Finanzamtsname,
           s.Steuernummer AS Steuernummer, s.Zeitraumvon AS Zeitraumvon, s.Zeitraumbis AS Zeitraumbis
    FROM Steuernummer s JOIN Finanzamt f ON f.IDFinanzamt = s.IDFinanzamt;

-- The journal the EU sales are taken from: one line per booking (Zustand 1 = vorläufig,
-- 2 = endgültig; Abschluss 1 = closing booking; Monat = calendar month), the customers' VAT ids
-- on their debtor accounts, and the tax keys that mark an EU sale with its ZM type
-- (L = innergemeinschaftliche Lieferung, S = sonstige Leistung, D = Dreiecksgeschäft).
CREATE TABLE Buchung (
    BusId INT PRIMARY KEY, PsId INT, WJId INT, BK INT, Jahr INT, Monat INT, Datum DATETIME,
    Beleg TEXT, Beleg2 TEXT, Konto INT, GegenKto INT, SkontoKto INT, StS INT, Betrag DECIMAL,
    Zustand INT, Abschluss INT);
CREATE TABLE Debitor (PsId INT, Konto INT, Name TEXT, UStIdNr TEXT, PRIMARY KEY (PsId, Konto));
CREATE TABLE RE_ZM_Steuerschluessel (StS INT PRIMARY KEY, Typ TEXT, Bezeichnung TEXT);
-- The EU sales lines (" Fehlt!" where the debtor has no VAT id).
CREATE VIEW RE_ZM_Meldung AS
    SELECT b.PsId AS [PSId], b.WJId AS [WJId], b.BusId AS [BusId], b.Monat AS [Monat], b.Jahr AS [Jahr],
           CASE WHEN IFNULL(d.UStIdNr, '') = '' THEN ' Fehlt!' ELSE d.UStIdNr END AS [Umsatzsteuer-IdNr.],
           b.Zustand AS [Zustand], b.GegenKto AS [Gegen-Kto], b.StS AS [StS], b.Konto AS [Konto], b.SkontoKto AS [Skonto-Kto],
           b.Datum AS [Datum], b.Beleg AS [Beleg], b.Beleg2 AS [Beleg 2], b.Betrag AS [Betrag], s.Typ AS [Typ],
           b.Abschluss AS [Abschluss], b.BK AS [BK]
    FROM Buchung b
    JOIN RE_ZM_Steuerschluessel s ON s.StS = b.StS
    LEFT JOIN Debitor d ON d.PsId = b.PsId AND d.Konto = b.Konto;

-- ELSTER: the data sets the ELSTER stand-in stores (ApplicationId 3520 = ZM; Status 1 stored,
-- 6 sent; SerializedDataset the XML of the RecapitulativeStatementDataHeaderObject), the send list
-- orders (Fallart 99 = ZM, Id = ElsterObjectId; Status 2 = in the order list, 7 sent, 8 sent and
-- acknowledged) and the older send list tElster (diFallArt 16 = ZM).
CREATE TABLE TAX_ElsterObject (
    ElsterObjectId INTEGER PRIMARY KEY AUTOINCREMENT, ApplicationId INT, TemplateKey INT, Status INT, Amount DECIMAL,
    SerializedDataset TEXT, TaxCaseExtendedInfo TEXT, TaxCaseMandator TEXT, TaxNumber TEXT, TaxOfficeId INT,
    AssessmentPeriodId INT, IsHistoric INT, SequenceId INT, ClientId INT, OfficeId INT, CreationDate DATETIME);
CREATE TABLE ElsterAuftrag (Id INT PRIMARY KEY, Fallart INT, Status INT, PersonId INT, Datum DATETIME);
CREATE TABLE tElster (idElster INT PRIMARY KEY, diFallArt INT, diVersendet INT);

-- Reports made (Meldemedium = Enums.OnlineAusgabeEnum: 0 manual, 1 ELSTER order list, 2 ELSTER
-- direct, 3 Online-Portal, 4 form server; ElsterAuftrag 1 = an ELSTER order, ElsterObjectId its
-- id; Meldeart 0 = Erstmeldung, n = n-th correction; Manuell 1 = manual capture / import) and
-- their lines (Meldetyp 1 L, 3 D, 6 S for reports; 0 L, 1 S, 2 D for manual capture).
CREATE TABLE RE_ZM_Zeitraum (
    Id INT PRIMARY KEY, PersonId INT, Kalenderjahr INT, Zeitraum INT, Meldedatum DATETIME,
    MeldeMedium INT, Meldeart SMALLINT, AusgabeSonstLeist INT, AntragMonatlich INT, MitarbeiterId INT,
    ElsterAuftrag INT, ElsterObjectId INT, Manuell INT);
CREATE TABLE RE_ZM_Daten (Id INT PRIMARY KEY, IdRE_ZM_Zeitraum INT, UStIdNr TEXT, Meldebetrag DECIMAL, Meldetyp SMALLINT);
CREATE VIEW RE_ZM_Zeitraum_Liste AS
    SELECT z.Id AS [Id],
           CASE z.Zeitraum WHEN 0 THEN 'Kalenderjahr' WHEN 1 THEN '1. Quartal' WHEN 2 THEN '2. Quartal' WHEN 3 THEN '3. Quartal'
                WHEN 4 THEN '4. Quartal' WHEN 11 THEN 'Januar/Februar' WHEN 12 THEN 'April/Mai' WHEN 13 THEN 'Juli/August'
                WHEN 14 THEN 'Oktober/November' WHEN 10 THEN 'Januar' WHEN 20 THEN 'Februar' WHEN 30 THEN 'März'
                WHEN 40 THEN 'April' WHEN 50 THEN 'Mai' WHEN 60 THEN 'Juni' WHEN 70 THEN 'Juli' WHEN 80 THEN 'August'
                WHEN 90 THEN 'September' WHEN 100 THEN 'Oktober' WHEN 110 THEN 'November' WHEN 120 THEN 'Dezember'
                ELSE '' END AS [Meldezeitraum],
           strftime('%d.%m.%Y %H:%M', z.Meldedatum) AS [Meldedatum/-uhrzeit],
           CASE z.MeldeMedium WHEN 0 THEN 'Erfassung / Import' WHEN 1 THEN 'Elster Auftragsliste' WHEN 2 THEN 'Elster Direktversand'
                WHEN 3 THEN 'Elster Online Portal' WHEN 4 THEN 'Formularserver BFV' ELSE '' END AS [Abgabe],
           CASE WHEN IFNULL(z.Meldeart, 0) = 0 THEN 'Erstmeldung' ELSE z.Meldeart || '. Berichtigung' END AS [Meldung],
           (SELECT IFNULL(SUM(d.Meldebetrag), 0) FROM RE_ZM_Daten d WHERE d.IdRE_ZM_Zeitraum = z.Id) AS [Betrag gemeldet],
           CASE WHEN z.Zeitraum >= 10 AND z.AusgabeSonstLeist = 2 THEN 'monatlich'
                WHEN z.Zeitraum >= 10 THEN 'im letzten Monat des Quartals' ELSE '' END AS [Ausgabe Sonstige Leistungen],
           CASE WHEN z.Zeitraum < 10 THEN '' WHEN z.AntragMonatlich = 1 THEN 'Antrag' WHEN z.AntragMonatlich = 2 THEN 'Widerruf'
                ELSE 'kein Antrag' END AS [monatliche Abgabe § 18a Abs. UStG],
           CASE WHEN a.Status IN (7, 8) OR t.Status = 6 THEN 'versendet' WHEN a.Status = 2 OR t.Status = 1 THEN 'in der Auftragsliste'
                WHEN IFNULL(z.ElsterObjectId, 0) > 0 THEN 'gelöscht' WHEN z.MeldeMedium IN (3, 4) THEN 'Datei erstellt' ELSE '' END AS [Status],
           z.Kalenderjahr AS [Jahr], z.PersonId AS [PersonId], z.Zeitraum AS [Zeitraum], z.Meldeart AS [Meldeart]
    FROM RE_ZM_Zeitraum z LEFT JOIN ElsterAuftrag a ON a.Id = z.ElsterObjectId AND a.Fallart = 99 AND IFNULL(z.ElsterAuftrag, 0) = 1
    LEFT JOIN TAX_ElsterObject t ON t.ElsterObjectId = z.ElsterObjectId AND t.ApplicationId = 3520 AND IFNULL(z.ElsterAuftrag, 0) = 0;

-- ZM reports up to 2011 (EGZM form) and the ELMA5 staging (Dreiecksgeschaeft: the type of sale).
CREATE TABLE tEGZMZeitraum (idEGZMZeitraum INT PRIMARY KEY, Ps_ID INT, Kalenderjahr INT, Quartal INT, Meldesumme DECIMAL, Datum DATETIME);
CREATE TABLE tEGZMMeldung (idEGZMMeldung INT PRIMARY KEY, idEGZMZeitraum INT, UstID TEXT, Meldebetrag DECIMAL, Dreiecksgeschaeft INT, AntragMonatlich INT);

-- Values of the filed VAT returns (UStVA) as the VAT-return module holds them (read by its stand-in,
-- stubs/UstVa): Zeitraum 1-12 month, 41-44 quarter; Berichtigung 0 first return, n n-th correction.
CREATE TABLE RE_UStVA_Feldwert (PersonId INT, Jahr INT, Zeitraum INT, Berichtigung INT, Kumuliert BIT, Gruppe TEXT, Feld TEXT, Wert DECIMAL);
