// Stand-in for Tampa.Kernel.Services.DocumentCache: what the host knows about the open document's
// client, read from the database (client browser, personalia, financial years, tax offices); the
// default employee is the user running the program.
using System;
using System.Data;
using Microsoft.Practices.CompositeUI;
using Tampa.Data.Cache;
using Tampa.Data.Cache.DataObjects;
using Tampa.Framework.Library.Services;

namespace Tampa.Kernel.Services
{
    public class DocumentCache
    {
        private readonly Database _Database;
        private readonly ContextData _Context;
        private ClientCache _Clients;
        private EmployeeCache _Employees;

        public DocumentCache(Database database, ContextData context, ServiceCollection services)
        {
            _Database = database;
            _Context = context;
            Services = services;
        }

        public ServiceCollection Services { get; private set; }

        public EmployeeCache Employees
        {
            get
            {
                if (_Employees == null)
                {
                    _Employees = new EmployeeCache
                    {
                        DefaultEmployee = new Employee
                        {
                            Id = _Context.MitId,
                            PersonalData = new PersonalData { FullName = Environment.UserName, Number = _Context.MitId }
                        }
                    };
                }
                return _Employees;
            }
        }

        public ClientCache Clients
        {
            get
            {
                if (_Clients == null)
                {
                    _Clients = LoadClients();
                }
                return _Clients;
            }
        }

        public TaxOfficeCollection TaxOffices
        {
            get { return Clients.Client != null ? Clients.Client.TaxOffices : new TaxOfficeCollection(); }
        }

        private ClientCache LoadClients()
        {
            ClientCache cache = new ClientCache
            {
                FinancialYears = new YearCollection(),
                DocumentYears = new YearCollection()
            };
            cache.DocumentYears.Add(new YearObject { TimeFrom = new DateTime(_Context.Jahr, 1, 1), TimeTo = new DateTime(_Context.Jahr, 12, 31) });

            DataTable client = _Database.Select(
                "SELECT dlNr, dsKurzname, dsRechtsform, dlZustKanzleiNr, dsHAStrasse, dsHAPlz, dsHAOrt, dsPAStrasse, dsPAPlz, dsPAOrt " +
                "FROM tTempMandantenBrowser WHERE idPerson = @PersonId", "@PersonId", _Context.PersonId);
            if (client.Rows.Count > 0)
            {
                DataRow row = client.Rows[0];
                string shortName = Text(row["dsKurzname"]);
                string legalForm = Text(row["dsRechtsform"]);
                cache.Company = new Company { Name = legalForm.Length > 0 ? shortName + " " + legalForm : shortName };

                object personalie = _Database.SelectValue(
                    "SELECT PL_Bezeichnung FROM Personalie, Mandant_Zeit WHERE Personalie.Pl_Id = Mandant_Zeit.Pl_Id " +
                    "AND Mandant_Zeit.diYear = @Jahr AND Personalie.Ps_Id = @PersonId", "@Jahr", _Context.Jahr, "@PersonId", _Context.PersonId);
                cache.Client = new Client
                {
                    PersonalData = new PersonalData { FullName = Text(personalie).Length > 0 ? Text(personalie) : shortName, Number = Number(row["dlNr"]) },
                    CompanyAddress = new Address { Street = Text(row["dsHAStrasse"]), ZipCode = Text(row["dsHAPlz"]), City = Text(row["dsHAOrt"]) },
                    PersonAddress = new Address { Street = Text(row["dsPAStrasse"]), ZipCode = Text(row["dsPAPlz"]), City = Text(row["dsPAOrt"]) },
                    Office = LoadOffice(Number(row["dlZustKanzleiNr"])),
                    TaxOffices = LoadTaxOffices()
                };
            }

            DataTable years = _Database.Select(
                "SELECT Person_Wirtschaftsjahr.WJ_Id, Zeitraum.Zt_Von, Zeitraum.Zt_Bis FROM Person_Wirtschaftsjahr " +
                "INNER JOIN Zeitraum ON Person_Wirtschaftsjahr.Zt_Id = Zeitraum.Zt_Id " +
                "WHERE Person_Wirtschaftsjahr.PS_Id = @PersonId AND Person_Wirtschaftsjahr.dlWJTyp = 1 " +
                "AND (YEAR(Zeitraum.Zt_Von) = @Jahr OR YEAR(Zeitraum.Zt_Bis) = @Jahr) ORDER BY Zeitraum.Zt_Bis DESC",
                "@PersonId", _Context.PersonId, "@Jahr", _Context.Jahr);
            foreach (DataRow row in years.Rows)
            {
                cache.FinancialYears.Add(new YearObject { Id = Number(row["WJ_Id"]), TimeFrom = Convert.ToDateTime(row["Zt_Von"]), TimeTo = Convert.ToDateTime(row["Zt_Bis"]) });
            }
            return cache;
        }

        private Office LoadOffice(int officeNumber)
        {
            if (officeNumber == 0)
            {
                return null;
            }
            DataTable office = _Database.Select(
                "SELECT dsKurzname, dsHAStrasse, dsHAPlz, dsHAOrt FROM tTempMandantenBrowser WHERE dbKanzlei <> 0 AND dlNr = @Nr", "@Nr", officeNumber);
            if (office.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = office.Rows[0];
            return new Office
            {
                Name = Text(row["dsKurzname"]),
                PersonalData = new PersonalData { FullName = Text(row["dsKurzname"]), Number = officeNumber },
                Address = new Address { Street = Text(row["dsHAStrasse"]), ZipCode = Text(row["dsHAPlz"]), City = Text(row["dsHAOrt"]) }
            };
        }

        private TaxOfficeCollection LoadTaxOffices()
        {
            TaxOfficeCollection offices = new TaxOfficeCollection();
            DataTable table = _Database.Select(
                "SELECT IDFinanzamt, Finanzamtsname FROM V_WAC_STEUERN_STAMMDATEN_STEUERNUMMER WHERE IDPerson = @PersonId", "@PersonId", _Context.PersonId);
            foreach (DataRow row in table.Rows)
            {
                int number = Number(row["IDFinanzamt"]);
                if (offices.Find(number.ToString("0000")) == null)
                {
                    offices.Add(new TaxOffice { Number = number.ToString("0000"), Name = Text(row["Finanzamtsname"]), TaxDistrictNumber = number / 100 });
                }
            }
            return offices;
        }

        private static string Text(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString().Trim();
        }

        private static int Number(object value)
        {
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }
    }
}
