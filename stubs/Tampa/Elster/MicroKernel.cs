// Stand-in for Tampa.Elster.MicroKernel (Operator, Utilities) and its connectors: storing a case
// writes it to TAX_ElsterObject and its ELSTER XML to a file below the ELSTER folder; "sending"
// records it as sent (status 6) and logs it in Eric.log; nothing is transmitted. The ERiC system
// check answers with what it finds of the local ELSTER installation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using Basis.Tools;
using Microsoft.Practices.CompositeUI;
using Tampa.Elster.MicroKernel.Connector;
using Tampa.Elster.MicroKernel.Contract;
using Tampa.Elster.MicroKernel.Objects;
using Tampa.Elster.MicroKernel.Repository;
using Tampa.Framework.Library.Services;
using Tampa.Kernel.Services;

namespace Tampa.Elster.MicroKernel
{
    public static class Utilities
    {
        /// <summary>The folder of the ELSTER log (Eric.log).</summary>
        public static string BuildElsterLogPath()
        {
            return Path.Combine(new TampaSettings().ElsterPath, "Log");
        }
    }

    public class Operator
    {
        /// <summary>Status of a case in the order list.</summary>
        public const int StatusOrderList = 1;

        /// <summary>Status of a sent case.</summary>
        public const int StatusSent = 6;

        private readonly Database _Database;
        private readonly DocumentCache _Cache;
        private readonly ServiceCollection _Services;

        public Operator(Database database, DocumentCache cache, ServiceCollection services)
        {
            _Database = database;
            _Cache = cache;
            _Services = services;
            DocumentOptions = new DocumentOptions { SenderSource = AddressSources.Client };
        }

        public DocumentOptions DocumentOptions { get; private set; }

        /// <summary>Reports what the local ELSTER installation holds.</summary>
        public void EricSystemCheck()
        {
            string elsterPath = new TampaSettings().ElsterPath;
            StringBuilder report = new StringBuilder("ERiC-Systemcheck" + Environment.NewLine + Environment.NewLine);
            report.AppendLine("ELSTER-Verzeichnis " + elsterPath + ": " + (Directory.Exists(elsterPath) ? "vorhanden" : "fehlt"));
            string checkXml = Path.Combine(elsterPath, "CheckXML");
            report.AppendLine("Prüfdaten " + checkXml + ": " + (Directory.Exists(checkXml) ? Directory.GetFiles(checkXml).Length + " Datei(en)" : "fehlen"));
            report.AppendLine("Log-Verzeichnis " + Utilities.BuildElsterLogPath() + ": " + (WriteLog("ERiC-Systemcheck") ? "beschreibbar" : "nicht beschreibbar"));
            report.AppendLine("Übertragung: keine (Ersatzumgebung ohne ERiC)");
            MessageBox.Show(report.ToString(), "ERiC Systemcheck", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Stores the cases: a row in TAX_ElsterObject each and the case's XML as a file.</summary>
        public void Store(ElsterRecordList records, ElsterStoringOptions options)
        {
            bool send = (options & ElsterStoringOptions.StoreAndSend) != 0;
            foreach (ElsterRecord record in records)
            {
                ElsterObject elsterObject = record.ElsterObject;
                if ((options & ElsterStoringOptions.AsFormerAmendment) != 0)
                {
                    _Database.Execute("UPDATE TAX_ElsterObject SET IsHistoric = 1 WHERE ApplicationId = @ApplicationId AND ClientId = @ClientId " +
                        "AND AssessmentPeriodId = @AssessmentPeriodId AND SequenceId = @SequenceId",
                        "@ApplicationId", elsterObject.ApplicationId, "@ClientId", elsterObject.ClientId,
                        "@AssessmentPeriodId", elsterObject.AssessmentPeriodId, "@SequenceId", (object)elsterObject.SequenceId ?? DBNull.Value);
                }
                _Database.Execute("INSERT INTO TAX_ElsterObject (ApplicationId, TemplateKey, Status, Amount, SerializedDataset, TaxCaseExtendedInfo, " +
                    "TaxCaseMandator, TaxNumber, TaxOfficeId, AssessmentPeriodId, IsHistoric, SequenceId, ClientId, OfficeId, CreationDate) " +
                    "VALUES (@ApplicationId, @TemplateKey, @Status, @Amount, @SerializedDataset, @TaxCaseExtendedInfo, " +
                    "@TaxCaseMandator, @TaxNumber, @TaxOfficeId, @AssessmentPeriodId, 0, @SequenceId, @ClientId, @OfficeId, @CreationDate)",
                    "@ApplicationId", elsterObject.ApplicationId, "@TemplateKey", elsterObject.TemplateKey, "@Status", send ? StatusSent : StatusOrderList,
                    "@Amount", (object)elsterObject.Amount ?? DBNull.Value, "@SerializedDataset", Serialize(elsterObject.Data),
                    "@TaxCaseExtendedInfo", elsterObject.TaxCaseExtendedInfo ?? string.Empty, "@TaxCaseMandator", elsterObject.TaxCaseMandator ?? string.Empty,
                    "@TaxNumber", elsterObject.TaxNumber ?? string.Empty, "@TaxOfficeId", elsterObject.TaxOfficeId,
                    "@AssessmentPeriodId", elsterObject.AssessmentPeriodId, "@SequenceId", (object)elsterObject.SequenceId ?? DBNull.Value,
                    "@ClientId", elsterObject.ClientId, "@OfficeId", elsterObject.OfficeId, "@CreationDate", DateTime.Now);
                record.ElsterObjectId = Convert.ToInt32(_Database.SelectValue(
                    "SELECT MAX(ElsterObjectId) FROM TAX_ElsterObject WHERE ApplicationId = @ApplicationId AND ClientId = @ClientId",
                    "@ApplicationId", elsterObject.ApplicationId, "@ClientId", elsterObject.ClientId));
                if (elsterObject.ApplicationId == 3520)
                {
                    // A ZM case also goes on the send list (case type 99: 2 = order list, 7 = sent).
                    _Database.Execute("INSERT INTO ElsterAuftrag (Id, Fallart, Status, PersonId, Datum) VALUES (@Id, 99, @Status, @ClientId, GetDate())",
                        "@Id", record.ElsterObjectId, "@Status", send ? 7 : 2, "@ClientId", elsterObject.ClientId);
                }

                IConnector connector = record.Owner != null ? record.Owner.CreateConnector(record) : null;
                string folder = Path.Combine(new TampaSettings().ElsterPath, send ? "Versand" : "Auftragsliste");
                Directory.CreateDirectory(folder);
                record.FileName = Path.Combine(folder, string.Format("{0}_{1}.xml", elsterObject.ApplicationId, record.ElsterObjectId));
                File.WriteAllText(record.FileName, connector != null ? connector.BuildXml() : Serialize(elsterObject.Data), Encoding.UTF8);
                WriteLog(string.Format("Fall {0} ({1}) {2}: {3}", record.ElsterObjectId, elsterObject.TaxCaseMandator,
                    send ? "als versendet gespeichert (keine Übertragung)" : "in die Auftragsliste gestellt", record.FileName));
            }
        }

        private static string Serialize(TaxDataObject data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            XmlSerializer serializer = new XmlSerializer(data.GetType());
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                serializer.Serialize(writer, data);
                return writer.ToString();
            }
        }

        private static bool WriteLog(string line)
        {
            try
            {
                string folder = Utilities.BuildElsterLogPath();
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "Eric.log"), string.Format("{0:s} {1}{2}", DateTime.Now, line, Environment.NewLine));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}

namespace Tampa.Elster.MicroKernel.Connector
{
    public class BuilderContext
    {
        public Database Database { get; set; }

        public DocumentCache Cache { get; set; }

        public ElsterRecord Record { get; set; }
    }

    /// <summary>Builds the ELSTER XML of a stored case.</summary>
    public interface IConnector
    {
        string BuildXml();
    }
}

namespace Tampa.Elster.MicroKernel.Connector.AnmSt
{
    /// <summary>Builds the XML of a recapitulative statement (ZM): the header fields and one zeile per row.</summary>
    public class ConnectorZM : IConnector
    {
        private readonly BuilderContext _Context;

        public ConnectorZM(BuilderContext context)
        {
            _Context = context;
        }

        public string BuildXml()
        {
            RecapitulativeStatementDataHeaderObject header = _Context.Record.ElsterObject.Data as RecapitulativeStatementDataHeaderObject;
            XElement statement = new XElement("Zusammenfassende_Meldung");
            if (header != null)
            {
                statement.Add(new XElement("Finanzamt", header.TaxOfficeNumber), new XElement("Empfaenger", header.Empfaenger),
                    new XElement("EmpfaengerTyp", header.EmpfaengerTyp));
                if (header.Sender != null)
                {
                    statement.Add(new XElement("Datenlieferant", new XElement("Name", header.Sender.SenderName), new XElement("Strasse", header.Sender.SenderStreet),
                        new XElement("PLZ", header.Sender.SenderZipCode), new XElement("Ort", header.Sender.SenderCity)));
                }
                foreach (RecapitulativeStatementDataObject data in header.Datasets)
                {
                    foreach (RecapitulativeStatementFieldObject field in data.Fields.Where(f => f.Zeile == 1 && !IsRowField(f.FeldName)))
                    {
                        statement.Add(new XElement(field.FeldName, field.Wert));
                    }
                    XElement rows = new XElement("zm-zeilen");
                    foreach (IGrouping<int, RecapitulativeStatementFieldObject> row in data.Fields.Where(f => IsRowField(f.FeldName)).GroupBy(f => f.Zeile))
                    {
                        rows.Add(new XElement("zeile", new XAttribute("umsatzart", Value(row, "umsatzart")),
                            new XElement("knre", Value(row, "knre_UstIdNr_Erwerber")), new XElement("betrag", Value(row, "betrag"))));
                    }
                    statement.Add(rows);
                }
            }
            return new XDocument(new XElement("Anmeldungssteuern", new XElement("Steuerfall", statement))).ToString();
        }

        private static bool IsRowField(string name)
        {
            return name == "umsatzart" || name == "knre_UstIdNr_Erwerber" || name == "betrag";
        }

        private static string Value(IEnumerable<RecapitulativeStatementFieldObject> row, string name)
        {
            RecapitulativeStatementFieldObject field = row.FirstOrDefault(f => f.FeldName == name);
            return field != null ? field.Wert : string.Empty;
        }
    }
}
