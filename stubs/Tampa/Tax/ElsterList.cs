// Stand-in for Tampa.Tax.Base.ElsterList: the broker through which a list work item checks, files
// (order list) or sends its ELSTER cases, the resolver base class that builds a case, and helpers.
// There is no ERiC here: the check looks at what the built objects hold, and filing or sending
// stores the case through the Operator (TAX_ElsterObject and a file); nothing is transmitted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Practices.CompositeUI;
using Tampa.Data.Cache;
using Tampa.Data.Cache.DataObjects;
using Tampa.Elster.MicroKernel;
using Tampa.Elster.MicroKernel.Connector;
using Tampa.Elster.MicroKernel.Contract;
using Tampa.Elster.MicroKernel.Objects;
using Tampa.Elster.MicroKernel.Repository;
using Tampa.Framework.Library;
using Tampa.Framework.Library.Services;
using Tampa.Kernel;
using Tampa.Tax.Base.Plausibility;

namespace Tampa.Tax.Base.ElsterList
{
    /// <summary>What a work item offers the ELSTER broker.</summary>
    public interface IElsterAccessBrokerList
    {
        PlausibilityObject PlausibilityObject { get; }

        TampaBaseWorkItem WorkItem { get; }

        ContextData Context { get; }

        /// <summary>Shows the document (with its plausibility findings) to the user.</summary>
        void BringDocumentToFront(int formularType);

        bool CallOnUIThread(Delegate method, bool throwOnNoUIFound, params object[] parameters);

        IEnumerable<ElsterResolverBaseList> ResolveElster(ElsterAccessList elsteraccess);

        XmlDocument GetXmlDocument(int source);

        IConnector CreateConnector(ElsterRecord record);
    }

    public interface IElsterAccess
    {
        TampaBaseWorkItem WorkItem { get; }

        ContextData Context { get; }
    }

    /// <summary>The access a resolver gets to the work item it builds a case for.</summary>
    public class ElsterAccessList : IElsterAccess
    {
        public ElsterAccessList(IElsterAccessBrokerList owner)
        {
            Owner = owner;
        }

        public IElsterAccessBrokerList Owner { get; private set; }

        public TampaBaseWorkItem WorkItem
        {
            get { return Owner.WorkItem; }
        }

        public ContextData Context
        {
            get { return Owner.Context; }
        }
    }

    /// <summary>Builds one ELSTER case: its preset and its data, plus the values stored with it.</summary>
    public abstract class ElsterResolverBaseList
    {
        protected ElsterResolverBaseList(ElsterAccessList elsterAccess)
        {
            IElsterAccess = elsterAccess;
        }

        public IElsterAccess IElsterAccess { get; private set; }

        public virtual decimal? Amount
        {
            get { return null; }
        }

        public virtual bool IsYearTax
        {
            get { return true; }
        }

        /// <summary>Name of the tax office; by default the client's first one.</summary>
        public virtual string Finanzamt
        {
            get
            {
                Client client = IElsterAccess.WorkItem.Cache.Clients.Client;
                return client != null && client.TaxOffices.Count > 0 ? client.TaxOffices[0].Name : null;
            }
        }

        public virtual string TaxNumber
        {
            get { return string.Empty; }
        }

        public virtual string MandantName
        {
            get
            {
                Client client = IElsterAccess.WorkItem.Cache.Clients.Client;
                return client != null ? client.PersonalData.FullName : string.Empty;
            }
        }

        public virtual string ExtendedInfo
        {
            get { return string.Empty; }
        }

        public virtual int? SequenceId
        {
            get { return null; }
        }

        public abstract int AppId { get; }

        public abstract int TemplateKey { get; }

        protected abstract TaxPresetObject BuildPreset();

        protected abstract TaxDataObject BuildFields();

        /// <summary>Builds the case as it is stored.</summary>
        internal ElsterObject CreateElsterObject()
        {
            ContextData context = IElsterAccess.Context;
            TaxOffice office = Finanzamt != null ? IElsterAccess.WorkItem.Cache.TaxOffices.Find(Finanzamt) : null;
            return new ElsterObject(1, BuildPreset(), BuildFields())
            {
                IsMasterRecord = true,
                AssessmentPeriodId = context.ZeitId,
                ClientId = context.PersonId,
                OfficeId = context.ZustKanzlei,
                ApplicationId = AppId,
                TemplateKey = TemplateKey,
                TaxNumber = TaxNumber,
                TaxOfficeId = office != null ? int.Parse(office.Number) : 0,
                TaxCaseMandator = MandantName,
                Amount = Amount,
                SequenceId = SequenceId,
                TaxCaseExtendedInfo = ExtendedInfo
            };
        }
    }

    public static class ElsterObjectConverter
    {
        public static ElsterRecord Convert(ElsterObject elsterObject, IElsterAccessBrokerList owner)
        {
            return new ElsterRecord(elsterObject, owner);
        }
    }

    public class ElsterAccessBrokerList
    {
        private readonly IElsterAccessBrokerList _Owner;
        private bool _CancelUser;

        public ElsterAccessBrokerList(IElsterAccessBrokerList owner)
        {
            _Owner = owner;
        }

        public PlausibilityObject PlausibilityObject { get; set; }

        /// <summary>Id of the case stored by the last Export (0 if none).</summary>
        public int ElsterObjectId { get; private set; }

        /// <summary>Whether the last Export stopped before storing anything.</summary>
        public bool CancelUser()
        {
            return _CancelUser;
        }

        /// <summary>Builds the cases and checks them; the document shows the findings.</summary>
        public void Examination()
        {
            Check();
            _Owner.BringDocumentToFront(0);
        }

        /// <summary>Checks the cases; if they are clean, puts them into the order list or sends them.</summary>
        public void Export(bool send)
        {
            ElsterObjectId = 0;
            _CancelUser = true;
            List<ElsterObject> cases = Check();
            if (PlausibilityObject.Elster.Count > 0)
            {
                _Owner.BringDocumentToFront(0);
                return;
            }
            if (cases.Count == 0)
            {
                return;
            }
            ElsterRecordList records = new ElsterRecordList();
            records.AddRange(cases.Select(c => ElsterObjectConverter.Convert(c, _Owner)));
            TampaBaseWorkItem workItem = _Owner.WorkItem;
            new Operator(workItem.Services.Get<Database>(), workItem.Cache, workItem.Services)
                .Store(records, (send ? ElsterStoringOptions.StoreAndSend : ElsterStoringOptions.StoreAndSendToBox) | ElsterStoringOptions.AsFormerAmendment);
            ElsterObjectId = records.Last().ElsterObjectId ?? 0;
            _CancelUser = false;
        }

        private List<ElsterObject> Check()
        {
            if (PlausibilityObject == null)
            {
                PlausibilityObject = new PlausibilityObject();
            }
            PlausibilityObject.Elster.Clear();
            List<ElsterObject> cases = new List<ElsterObject>();
            foreach (ElsterResolverBaseList resolver in _Owner.ResolveElster(new ElsterAccessList(_Owner)) ?? Enumerable.Empty<ElsterResolverBaseList>())
            {
                ElsterObject elsterObject = resolver.CreateElsterObject();
                PlausibilityObject.Elster.AddRange(ElsterPlausibility.Check(elsterObject));
                cases.Add(elsterObject);
            }
            return cases;
        }
    }

    /// <summary>Checks what a built case holds, with messages in the form ERiC gives them.</summary>
    internal static class ElsterPlausibility
    {
        private const string RowPath = "/Anmeldungssteuern/Steuerfall/Zusammenfassende_Meldung/zm-zeilen/zeile[{0}]/{1}";
        private const string HeadPath = "/Anmeldungssteuern/Steuerfall/Zusammenfassende_Meldung/{0}";
        private static readonly string[] Countries = { "AT", "BE", "BG", "CY", "CZ", "DK", "EE", "EL", "ES", "FI", "FR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK", "XI" };
        private static readonly string[] Required = { "knri_UStIdNr_Inland", "name_Unternehmen", "strasse", "plz", "ort", "meldeart", "quart", "jahr" };

        internal static List<PlausibilityEntryObject> Check(ElsterObject elsterObject)
        {
            List<PlausibilityEntryObject> findings = new List<PlausibilityEntryObject>();
            RecapitulativeStatementDataHeaderObject header = elsterObject.Data as RecapitulativeStatementDataHeaderObject;
            if (header == null)
            {
                return findings;
            }
            if (!Regex.IsMatch(header.TaxOfficeNumber ?? string.Empty, "^[0-9]{4}$"))
            {
                findings.Add(Entry("Finanzamtsnummer", string.Format(HeadPath, "Finanzamtsnummer"), "Die Finanzamtsnummer fehlt oder ist ungültig."));
            }
            foreach (RecapitulativeStatementDataObject data in header.Datasets)
            {
                foreach (string name in Required)
                {
                    RecapitulativeStatementFieldObject field = data.Fields.FirstOrDefault(f => f.FeldName == name);
                    if (field == null || string.IsNullOrWhiteSpace(field.Wert))
                    {
                        findings.Add(Entry(name, string.Format(HeadPath, name), "Das Feld darf nicht leer sein."));
                    }
                }
                RecapitulativeStatementFieldObject own = data.Fields.FirstOrDefault(f => f.FeldName == "knri_UStIdNr_Inland");
                if (own != null && !string.IsNullOrWhiteSpace(own.Wert) && !Regex.IsMatch(own.Wert, "^DE[0-9]{9}$"))
                {
                    findings.Add(Entry(own.FeldName, string.Format(HeadPath, own.FeldName), "Die eigene USt-IdNr. muss aus DE und neun Ziffern bestehen."));
                }
                foreach (RecapitulativeStatementFieldObject field in data.Fields.Where(f => f.FeldName == "knre_UstIdNr_Erwerber"))
                {
                    string value = field.Wert ?? string.Empty;
                    if (value.Length < 4 || !Countries.Contains(value.Substring(0, 2)) || !Regex.IsMatch(value.Substring(2), "^[0-9A-Z+*]{2,12}$"))
                    {
                        findings.Add(Entry(field.FeldName, string.Format(RowPath, field.Zeile, "knre"), "Die USt-IdNr. des Erwerbers ist ungültig."));
                    }
                }
                foreach (RecapitulativeStatementFieldObject field in data.Fields.Where(f => f.FeldName == "umsatzart"))
                {
                    if (field.Wert != "L" && field.Wert != "D" && field.Wert != "S")
                    {
                        findings.Add(Entry(field.FeldName, string.Format(RowPath, field.Zeile, "umsatzart"), "Die Umsatzart muss L, D oder S sein."));
                    }
                }
                foreach (RecapitulativeStatementFieldObject field in data.Fields.Where(f => f.FeldName == "betrag"))
                {
                    if (!Regex.IsMatch(field.Wert ?? string.Empty, "^-?[0-9]+$"))
                    {
                        findings.Add(Entry(field.FeldName, string.Format(RowPath, field.Zeile, "betrag"), "Der Betrag muss in vollen Euro angegeben werden."));
                    }
                }
            }
            return findings;
        }

        private static PlausibilityEntryObject Entry(string fieldName, string path, string text)
        {
            return new PlausibilityEntryObject
            {
                FieldName = fieldName,
                ErrorMessage = string.Format("Fehler im Feld '${0}$': {1}: {2}", path, fieldName, text)
            };
        }
    }

    public static class Tools
    {
        private static readonly Regex Invalid = new Regex("[^0-9A-Za-zÄÖÜäöüß .,;:&'()/+\\-]");

        /// <summary>Removes the characters ELSTER does not accept.</summary>
        public static string RemoveInvalidCharacters(string text)
        {
            return text == null ? string.Empty : Invalid.Replace(text, string.Empty);
        }

        /// <summary>The name and postal address of the chosen source, or null if it has none.</summary>
        public static CommunicationData GetAddress(ref AddressSources addressSource, ref AddressTypes addressType, ClientCache clients,
            Employee defaultEmployee, ServiceCollection services, DocumentOptions options)
        {
            if (options != null)
            {
                addressSource = options.SenderSource;
            }
            Client client = clients.Client;
            if (client == null)
            {
                return null;
            }
            string name;
            Address address;
            switch (addressSource)
            {
                case AddressSources.Office:
                    if (client.Office == null)
                    {
                        return null;
                    }
                    name = client.Office.Name;
                    address = client.Office.Address;
                    break;
                case AddressSources.Employee:
                    name = defaultEmployee != null ? defaultEmployee.PersonalData.FullName : null;
                    address = client.Office != null ? client.Office.Address : null;
                    break;
                default:
                    name = addressType == AddressTypes.Company && clients.Company != null ? clients.Company.Name : client.PersonalData.FullName;
                    address = addressType == AddressTypes.Company ? client.CompanyAddress : client.PersonAddress;
                    break;
            }
            if (address == null || string.IsNullOrEmpty(address.Street) && string.IsNullOrEmpty(address.City))
            {
                return null;
            }
            return new CommunicationData
            {
                Fullname = name,
                Address = new PostalAddress { Street = address.Street, ZipCode = address.ZipCode, City = address.City }
            };
        }
    }
}
