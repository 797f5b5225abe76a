// Stand-in for the VAT-return year overview module (Daltetec.Pelriro.Accounting.UstVaJahresuebersicht):
// the values of the filed VAT returns (UStVA) of one client and year, read from the table
//   RE_UStVA_Feldwert (PersonId INT, Jahr INT, Zeitraum INT  -- 1-12 month, 41-44 quarter,
//                      Berichtigung INT                      -- 0 first return, 1, 2, ... corrections,
//                      Kumuliert BIT                         -- 1 = values of the accumulation circle,
//                      Gruppe NVARCHAR(100)                  -- e.g. 121001_USt_LiefSonstLeist,
//                      Feld NVARCHAR(50)                     -- e.g. Kz41B,
//                      Wert DECIMAL(18,2))
// one row per field value. A period's selected correction is its latest one.
using System.Collections.Generic;
using System.Data;
using Basis.DataLayer;

namespace Daltetec.Pelriro.Accounting.UstVaJahresuebersicht.Data
{
    public class FieldValuesRepository
    {
        private readonly DataContext _DataContext;

        public FieldValuesRepository(DataContext dataContext, int jahr, int personId)
        {
            _DataContext = dataContext;
            Jahr = jahr;
            PersonId = personId;
        }

        public int Jahr { get; }

        public int PersonId { get; }

        /// <summary>Reads the year's values, of the client alone or of its accumulation circle.</summary>
        public TaxFieldValueBroker CreateTaxFieldValueBroker(bool kumuliert)
        {
            List<TaxFieldValue> values = new List<TaxFieldValue>();
            const string sql = "SELECT Zeitraum, Berichtigung, Gruppe, Feld, Wert FROM RE_UStVA_Feldwert " +
                               "WHERE PersonId = @PersonId AND Jahr = @Jahr AND Kumuliert = @Kumuliert";
            using (NullableDataReader reader = _DataContext.ExecuteReader(sql, CommandType.Text, CommandBehavior.CloseConnection,
                                                                         _DataContext.CreateParameter("@PersonId", PersonId),
                                                                         _DataContext.CreateParameter("@Jahr", Jahr),
                                                                         _DataContext.CreateParameter("@Kumuliert", kumuliert ? 1 : 0)))
            {
                while (reader.Read())
                {
                    values.Add(new TaxFieldValue(reader.GetInt32("Zeitraum"), reader.GetInt32("Berichtigung"),
                                                 reader.GetString("Gruppe"), reader.GetString("Feld"), reader.GetDecimal("Wert")));
                }
            }
            return new TaxFieldValueBroker(values);
        }
    }
}

namespace Daltetec.Pelriro.Accounting.UstVaJahresuebersicht
{
    using System.Linq;

    /// <summary>One value of a VAT-return field.</summary>
    public class TaxFieldValue
    {
        public TaxFieldValue(int zeitraum, int berichtigung, string gruppe, string feld, decimal value)
        {
            Zeitraum = zeitraum;
            Berichtigung = berichtigung;
            Gruppe = gruppe;
            Feld = feld;
            Value = value;
        }

        public int Zeitraum { get; }
        public int Berichtigung { get; }
        public string Gruppe { get; }
        public string Feld { get; }
        public decimal Value { get; }
    }

    /// <summary>A filed return of a period: 0 the first one, then the corrections.</summary>
    public class Berichtigung
    {
        public Berichtigung(int index)
        {
            Index = index;
        }

        public int Index { get; }

        public string Text => Index == 0 ? "Erstmeldung" : Index + ". Berichtigung";
    }

    /// <summary>The returns filed for a period and the one selected (the latest).</summary>
    public class BerichtigungAuswahl
    {
        public BerichtigungAuswahl(int zeitraum, IEnumerable<Berichtigung> berichtigungen)
        {
            Zeitraum = zeitraum;
            Berichtigungen = berichtigungen.OrderBy(b => b.Index).ToList();
            AusgewaehlteBerichtigung = Berichtigungen.Last();
        }

        public int Zeitraum { get; }
        public IList<Berichtigung> Berichtigungen { get; }
        public Berichtigung AusgewaehlteBerichtigung { get; set; }
    }

    public class TaxFieldValueBroker
    {
        private readonly List<TaxFieldValue> _Values;

        public TaxFieldValueBroker(IEnumerable<TaxFieldValue> values)
        {
            _Values = values.ToList();
        }

        /// <summary>The returns of the period (1-12 month, 41-44 quarter); null when none was filed.</summary>
        public BerichtigungAuswahl GetBerichtigungAuswahl(int zeitraum)
        {
            List<int> indexes = _Values.Where(v => v.Zeitraum == zeitraum).Select(v => v.Berichtigung).Distinct().ToList();
            return indexes.Count == 0 ? null : new BerichtigungAuswahl(zeitraum, indexes.Select(i => new Berichtigung(i)));
        }

        /// <summary>The field's value in the given return of the period; null when it has none.</summary>
        public TaxFieldValue GetValue(string feld, string gruppe, int berichtigung, int zeitraum)
        {
            return _Values.FirstOrDefault(v => v.Zeitraum == zeitraum && v.Berichtigung == berichtigung
                                               && string.Equals(v.Feld, feld, System.StringComparison.OrdinalIgnoreCase)
                                               && string.Equals(v.Gruppe, gruppe, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
