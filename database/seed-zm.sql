-- Seed data of part 005 (ZM) for examples/ZMHost: the company Muster Export GmbH (PersonId 500,
-- client number 10100) with its 2024 fiscal year, tax office and EU sales journal; a second client
-- of the same office (PersonId 501) to accumulate with; the office itself. Start:
--   examples/ZMHost ... 500 2024
INSERT INTO tTempMandantenBrowser (idPerson, dlNr, dsKurzname, dsRechtsform, dsUnternehmensart, dsSteuernummer, dsTelefon, dsFax, dsEMail,
    dlZustKanzleiNr, dsHAStrasse, dsHAPlz, dsHAOrt, dsHALand, dsPAStrasse, dsPAPlz, dsPAOrt, dsPALand, dsUStID, dbKanzlei) VALUES
    (500, 10100, 'Muster Export', 'GmbH', 'Maschinenbau', '143/123/45678', '089 1234560', '089 1234569', 'info@muster-export.example',
     1, 'Industriestraße 12', '80331', 'München', 'D', NULL, NULL, NULL, NULL, 'DE123456789', 0),
    (501, 10101, 'Muster Handel', 'KG', 'Großhandel', '143/987/65432', '089 7654320', NULL, 'info@muster-handel.example',
     1, 'Am Markt 3', '80333', 'München', 'D', NULL, NULL, NULL, NULL, 'DE987654321', 0),
    (5, 1, 'Steuerkanzlei Beispiel', 'PartG', 'Steuerberatung', NULL, '089 5550', NULL, 'kanzlei@beispiel.example',
     0, 'Kanzleiweg 1', '80335', 'München', 'D', NULL, NULL, NULL, NULL, NULL, 1);
INSERT INTO Person_v4 (Ps_Id, Ps_Kurzname, Ps_Name) VALUES (500, 'M500', 'Muster Export GmbH'), (501, 'M501', 'Muster Handel KG'), (5, 'K5', 'Steuerkanzlei Beispiel');
INSERT INTO Land (La_Kurz, dcISO2, La_Bezeichnung) VALUES ('D', 'DE', 'Deutschland');
INSERT INTO Personalie (Pl_Id, Ps_Id, PL_Bezeichnung) VALUES (1, 500, 'Muster Export GmbH'), (2, 501, 'Muster Handel KG');
INSERT INTO Mandant_Zeit (Pl_Id, diYear) VALUES (1, 2024), (2, 2024);

INSERT INTO Zeitraum (Zt_Id, Zt_Von, Zt_Bis) VALUES (2024, '2024-01-01', '2024-12-31');
INSERT INTO Person_Wirtschaftsjahr (WJ_Id, PS_Id, Zt_Id, dlWJTyp, diBuchungskreise) VALUES (1, 500, 2024, 1, 1), (2, 501, 2024, 1, 0);

INSERT INTO Finanzamt (IDFinanzamt, Finanzamtsname, Bundesland) VALUES (9143, 'Finanzamt München', 'Bayern');
INSERT INTO Steuernummer (IDPerson, IDFinanzamt, Steuernummer, Zeitraumvon, Zeitraumbis) VALUES
    (500, 9143, '143/123/45678', '2024-01-01', '2024-12-31'), (501, 9143, '143/987/65432', '2024-01-01', '2024-12-31');

INSERT INTO RE_ZM_Steuerschluessel (StS, Typ, Bezeichnung) VALUES
    (11, 'L', 'steuerfreie innergemeinschaftliche Lieferung'),
    (12, 'S', 'sonstige Leistung an einen Unternehmer im übrigen Gemeinschaftsgebiet'),
    (13, 'D', 'innergemeinschaftliches Dreiecksgeschäft');
INSERT INTO Debitor (PsId, Konto, Name, UStIdNr) VALUES
    (500, 10001, 'Dupont SARL', 'FR12345678901'),
    (500, 10002, 'Huber GmbH', 'ATU12345678'),
    (500, 10003, 'Jansen BV', 'NL123456789B01'),
    (500, 10004, 'Rossi Srl', 'IT12345678901'),
    (500, 10005, 'Kowalski Sp. z o.o.', NULL),
    (500, 10006, 'Smith Ltd', 'GB123456789'),
    (500, 10007, 'Inlandskunde GmbH', 'DE111111111'),
    (501, 10001, 'Novak s.r.o.', 'CZ12345678');
-- Zustand 1 = vorläufig, 2 = endgültig; Abschluss 1 = closing booking; StS 19 = domestic (no ZM);
-- client 500 books in company codes (BK) 1 and 2, client 501 in 1.
INSERT INTO Buchung (BusId, PsId, WJId, BK, Jahr, Monat, Datum, Beleg, Beleg2, Konto, GegenKto, SkontoKto, StS, Betrag, Zustand, Abschluss) VALUES
    (1, 500, 1, 1, 2024, 1, '2024-01-15', 'AR-1001', 'LS-501', 10001, 8125, 0, 11, 12000.00, 2, 0),
    (2, 500, 1, 1, 2024, 2, '2024-02-09', 'AR-1002', '', 10002, 8338, 0, 12, 3500.00, 1, 0),
    (3, 500, 1, 1, 2024, 3, '2024-03-04', 'AR-1003', 'LS-502', 10003, 8130, 0, 13, 8000.00, 2, 0),
    (4, 500, 1, 1, 2024, 3, '2024-03-22', 'AR-1004', '', 10001, 8125, 0, 11, 2500.45, 1, 0),
    (5, 500, 1, 1, 2024, 3, '2024-03-28', 'AR-1005', '', 10007, 8400, 0, 19, 9500.00, 2, 0),
    (6, 500, 1, 1, 2024, 4, '2024-04-11', 'AR-1006', 'LS-503', 10004, 8125, 0, 11, 15000.00, 2, 0),
    (7, 500, 1, 1, 2024, 5, '2024-05-17', 'AR-1007', '', 10005, 8125, 0, 11, 1800.00, 2, 0),
    (8, 500, 1, 1, 2024, 6, '2024-06-20', 'AR-1008', '', 10002, 8338, 0, 12, 4200.00, 2, 0),
    (9, 500, 1, 2, 2024, 7, '2024-07-08', 'AR-1009', 'LS-504', 10006, 8125, 0, 11, 5000.00, 2, 0),
    (10, 500, 1, 2, 2024, 8, '2024-08-26', 'AR-1010', '', 10001, 8125, 0, 11, 7300.00, 2, 0),
    (11, 500, 1, 2, 2024, 10, '2024-10-02', 'AR-1011', '', 10003, 8125, 0, 11, 9900.00, 2, 0),
    (12, 500, 1, 1, 2024, 11, '2024-11-13', 'AR-1012', '', 10004, 8338, 0, 12, 1200.00, 1, 0),
    (13, 500, 1, 1, 2024, 12, '2024-12-05', 'AR-1013', 'LS-505', 10002, 8125, 0, 11, 6000.00, 2, 0),
    (14, 500, 1, 1, 2024, 12, '2024-12-31', 'GS-0001', '', 10001, 8125, 0, 11, -500.00, 2, 1),
    (15, 501, 2, 1, 2024, 2, '2024-02-14', 'R-2001', '', 10001, 8125, 0, 11, 4000.00, 2, 0);

-- The 2024 VAT returns of Muster Export GmbH (quarterly): Kz41 deliveries, Kz42 triangular, Kz21 services
-- (the third quarter's Kz41 differs from the journal by 300).
INSERT INTO RE_UStVA_Feldwert (PersonId, Jahr, Zeitraum, Berichtigung, Kumuliert, Gruppe, Feld, Wert) VALUES
    (500, 2024, 41, 0, 0, '121001_USt_LiefSonstLeist', 'Kz41B', 14500), (500, 2024, 41, 0, 0, '121001_USt_ErgAngb', 'Kz42B', 8000),
    (500, 2024, 41, 0, 0, '121001_USt_ErgAngb', 'Kz21B', 3500),
    (500, 2024, 42, 0, 0, '121001_USt_LiefSonstLeist', 'Kz41B', 16800), (500, 2024, 42, 0, 0, '121001_USt_ErgAngb', 'Kz21B', 4200),
    (500, 2024, 43, 0, 0, '121001_USt_LiefSonstLeist', 'Kz41B', 12000),
    (500, 2024, 44, 0, 0, '121001_USt_LiefSonstLeist', 'Kz41B', 15400), (500, 2024, 44, 0, 0, '121001_USt_ErgAngb', 'Kz21B', 1200);
