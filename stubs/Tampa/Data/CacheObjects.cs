// Stand-in for the host's document cache objects (Tampa.Data.Cache / Tampa.Data.Cache.DataObjects):
// client, company, office, tax offices, years and employee of the open document.
using System;
using System.Collections.Generic;

namespace Tampa.Data.Cache.DataObjects
{
    public class PersonalData
    {
        public string FullName { get; set; }

        public int Number { get; set; }
    }

    public class Address
    {
        public string Street { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }
    }

    public class Office
    {
        public string Name { get; set; }

        public PersonalData PersonalData { get; set; }

        public Address Address { get; set; }
    }

    public class TaxOffice
    {
        /// <summary>The tax office's four-digit number (BUFA).</summary>
        public string Number { get; set; }

        public string Name { get; set; }

        /// <summary>The state part of the number (its first two digits).</summary>
        public int TaxDistrictNumber { get; set; }
    }

    public class TaxOfficeCollection : List<TaxOffice>
    {
        /// <summary>The tax office with that name or number, or null.</summary>
        public TaxOffice Find(string nameOrNumber)
        {
            return base.Find(t => string.Equals(t.Name, nameOrNumber, StringComparison.OrdinalIgnoreCase) || t.Number == nameOrNumber);
        }
    }

    public class Client
    {
        public PersonalData PersonalData { get; set; }

        /// <summary>Kind of client; 1 and 2 are shown under the company's name.</summary>
        public int Mandantentyp { get; set; }

        public Office Office { get; set; }

        public TaxOfficeCollection TaxOffices { get; set; }

        /// <summary>Business address (HA).</summary>
        public Address CompanyAddress { get; set; }

        /// <summary>Private address (PA).</summary>
        public Address PersonAddress { get; set; }
    }

    public class Company
    {
        public string Name { get; set; }
    }

    public class Employee
    {
        public int Id { get; set; }

        public PersonalData PersonalData { get; set; }
    }

    public class YearObject
    {
        public int Id { get; set; }

        public DateTime TimeFrom { get; set; }

        public DateTime TimeTo { get; set; }
    }
}

namespace Tampa.Data.Cache
{
    using Tampa.Data.Cache.DataObjects;

    public class YearCollection : List<YearObject>
    {
        /// <summary>The year of the document, or null when there is none.</summary>
        public YearObject GetDefault
        {
            get { return Count > 0 ? this[0] : null; }
        }
    }

    public class ClientCache
    {
        public Client Client { get; set; }

        public Company Company { get; set; }

        public YearCollection FinancialYears { get; set; }

        public YearCollection DocumentYears { get; set; }
    }

    public class EmployeeCache
    {
        public Employee DefaultEmployee { get; set; }
    }
}
