// Stand-in for the host's accumulation sources (Tampa.Accounting.Data.Data): the clients whose
// figures can be accumulated with the open client's (the other clients of the same office), for
// the bookkeeping and, limited to clients with a VAT id, for turnover tax.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Tampa.Framework.Library.Services;

namespace Tampa.Accounting.Data.Data
{
    public class AccumulationEntry
    {
        public int PersonId { get; set; }

        public int Number { get; set; }

        public string Name { get; set; }
    }

    public abstract class AccumulationSourceBase
    {
        private List<AccumulationEntry> _Entries;

        protected AccumulationSourceBase(int personId, int year, Database database)
        {
            PersonId = personId;
            Year = year;
            Database = database;
        }

        public int PersonId { get; private set; }

        public int Year { get; private set; }

        protected Database Database { get; private set; }

        /// <summary>Caption of the accumulation kind.</summary>
        public abstract string Name { get; }

        /// <summary>The clients that may be accumulated with this one.</summary>
        public IList<AccumulationEntry> Entries
        {
            get
            {
                if (_Entries == null)
                {
                    _Entries = Load().Where(e => e.PersonId != PersonId).ToList();
                }
                return _Entries;
            }
        }

        protected virtual IEnumerable<AccumulationEntry> Load()
        {
            return Read("");
        }

        protected IEnumerable<AccumulationEntry> Read(string condition)
        {
            DataTable table = Database.Select(
                "SELECT idPerson, dlNr, dsKurzname FROM tTempMandantenBrowser WHERE dbKanzlei = 0 AND ISNULL(dlZustKanzleiNr, 0) = " +
                "(SELECT ISNULL(dlZustKanzleiNr, 0) FROM tTempMandantenBrowser WHERE idPerson = @PersonId)" + condition + " ORDER BY dlNr",
                "@PersonId", PersonId);
            return table.Rows.Cast<DataRow>().Select(r => new AccumulationEntry
            {
                PersonId = Convert.ToInt32(r["idPerson"]),
                Number = Convert.ToInt32(r["dlNr"]),
                Name = Convert.ToString(r["dsKurzname"])
            });
        }
    }

    public class AccountingAccumulationSource : AccumulationSourceBase
    {
        public AccountingAccumulationSource(int personId, int year, Database database)
            : base(personId, year, database)
        {
        }

        public override string Name
        {
            get { return "Kumulierung Finanzbuchhaltung"; }
        }
    }

    /// <summary>The clients an employee may choose for turnover-tax accumulation.</summary>
    public class TurnoverTaxAccumulationMandatorSelectionDataSource
    {
        public TurnoverTaxAccumulationMandatorSelectionDataSource(Database database, int employeeId, int personId)
        {
            Database = database;
            EmployeeId = employeeId;
            PersonId = personId;
        }

        public Database Database { get; private set; }

        public int EmployeeId { get; private set; }

        public int PersonId { get; private set; }
    }

    public class TurnoverTaxAccumulationSource : AccumulationSourceBase
    {
        public TurnoverTaxAccumulationSource(int personId, int year, int kind, Database database,
            TurnoverTaxAccumulationMandatorSelectionDataSource selection, bool onlyWithVatId)
            : base(personId, year, database)
        {
            Kind = kind;
            OnlyWithVatId = onlyWithVatId;
        }

        public int Kind { get; private set; }

        public bool OnlyWithVatId { get; private set; }

        public override string Name
        {
            get { return "Kumulierung Umsatzsteuer"; }
        }

        protected override IEnumerable<AccumulationEntry> Load()
        {
            return Read(OnlyWithVatId ? " AND ISNULL(dsUStID, '') <> ''" : "");
        }
    }
}
