-- Sample data for the receipt viewer (part 003): two staff members, two clients (200 with a DMS),
-- archive entries of client 200.
INSERT INTO Person_v4 (Ps_Id, Ps_Kurzname, Ps_Name) VALUES (1, 'MUE', 'Müller, Anna');
INSERT INTO Person_v4 (Ps_Id, Ps_Kurzname, Ps_Name) VALUES (2, 'SCH', 'Schmidt, Bernd');
INSERT INTO Person_v4 (Ps_Id, Ps_Kurzname, Ps_Name) VALUES (100, 'M100', 'Bäckerei Korn GmbH');
INSERT INTO Person_v4 (Ps_Id, Ps_Kurzname, Ps_Name) VALUES (200, 'M200', 'Elektro Funke KG');

INSERT INTO tanmeldungen (dckurzname, dcWorkstation) VALUES ('SCH', 'WS02');

INSERT INTO MandantZusatz (Ps_Id, Belegarchivierung) VALUES (100, 0);
INSERT INTO MandantZusatz (Ps_Id, Belegarchivierung) VALUES (200, 1);

INSERT INTO Akten (Ps_Id, Akt_Papierkorb) VALUES (200, 0);

INSERT INTO KOrg_Archivbuch_Dokumentart (Dokumentname, Sachgebiet) VALUES ('Eingangsrechnung-Kosten', 'Externe Dokumente');
INSERT INTO KOrg_Archivbuch_Dokumentart (Dokumentname, Sachgebiet) VALUES ('Ausgangsrechnung', 'Externe Dokumente');
INSERT INTO KOrg_Archivbuch_Dokumentart (Dokumentname, Sachgebiet) VALUES ('Kanzlei-Rechnungsdokument', 'Kanzlei');

INSERT INTO tSAPArchive (IDSAP, dcEntryKey, dlMandantID, dcBetreff, dcDokName, dlHerkunft, ddArchivDat, ddDatAus) VALUES (1, 5001, 200, '2026-0001', 'Eingangsrechnung-Kosten', 2, '2026-02-20 10:00:00', '2026-02-18 00:00:00');
INSERT INTO tSAPArchive (IDSAP, dcEntryKey, dlMandantID, dcBetreff, dcDokName, dlHerkunft, ddArchivDat, ddDatAus) VALUES (2, 5002, 200, '2026-0002', 'Eingangsrechnung-Kosten', 2, '2026-03-04 09:30:00', '2026-03-02 00:00:00');
INSERT INTO tSAPArchive (IDSAP, dcEntryKey, dlMandantID, dcBetreff, dcDokName, dlHerkunft, ddArchivDat, ddDatAus) VALUES (3, 5003, 200, '2026-0003', 'Eingangsrechnung-Kosten', 2, '2026-03-11 14:15:00', '2026-03-10 00:00:00');
INSERT INTO tSAPArchive (IDSAP, dcEntryKey, dlMandantID, dcBetreff, dcDokName, dlHerkunft, ddArchivDat, ddDatAus) VALUES (4, 5004, 200, '2026-0004', 'Ausgangsrechnung', 2, '2026-03-12 08:00:00', '2026-03-12 00:00:00');
INSERT INTO tSAPArchive (IDSAP, dcEntryKey, dlMandantID, dcBetreff, dcDokName, dlHerkunft, ddArchivDat, ddDatAus) VALUES (5, 5005, 200, '6f1c2a44-8d0e-4b7a-9a53-2f0d3c1e7b10', 'Kanzlei-Rechnungsdokument', 2, '2026-03-13 08:00:00', '2026-03-13 00:00:00');

INSERT INTO tBuchBelegDokument (IDSAP, DokZustand, ArchivStatus) VALUES (1, 3, 0);
INSERT INTO tBuchBelegDokument (IDSAP, DokZustand, ArchivStatus) VALUES (2, 3, 0);
INSERT INTO tBuchBelegDokument (IDSAP, DokZustand, ArchivStatus) VALUES (3, 1, 1);
INSERT INTO tBuchBelegDokument (IDSAP, DokZustand, ArchivStatus) VALUES (4, 3, 0);
