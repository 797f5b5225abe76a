// Stand-in for the booking machine's start data (Daltetec.Pelriro.Sys.Accounting.IAccountingMachineInfo,
// Daltetec.Pelriro.Sys.Accounting.Machine.AccountingMachineInfo, AccountingMonths, AccountingStates).
using System;

namespace Daltetec.Pelriro.Sys.Accounting
{
    /// <summary>What the booking machine is to open: client, fiscal year, month, state and booking areas.</summary>
    public interface IAccountingMachineInfo
    {
        int ClientId { get; set; }
        int EmployeeId { get; set; }
        int FiscalYearId { get; set; }
        /// <summary>Booking area new bookings go to (0 none).</summary>
        int AccountingAreaIn { get; set; }
        /// <summary>Booking areas shown, separated by '|'.</summary>
        string AccountingAreasOut { get; set; }
        Machine.AccountingMonths AccountingMonth { get; set; }
        DateTime AccountingCalendarDate { get; set; }
        Machine.AccountingStates AccountingState { get; set; }
        IntPtr ParentHandle { get; set; }
        /// <summary>1 opens an empty new booking.</summary>
        int NewEntry { get; set; }
        /// <summary>1 runs without showing the booking form (e.g. to delete).</summary>
        int StartWithoutForm { get; set; }
    }
}

namespace Daltetec.Pelriro.Sys.Accounting.Machine
{
    /// <summary>Month of the fiscal year (1-12) and the closing month after December.</summary>
    public enum AccountingMonths
    {
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12,
        Disclosure = 13
    }

    /// <summary>State of the bookings: preliminary (calculation) or final.</summary>
    public enum AccountingStates
    {
        StateCalculation = 0,
        StateFinished = 1
    }

    public class AccountingMachineInfo : IAccountingMachineInfo
    {
        public int ClientId { get; set; }
        public int EmployeeId { get; set; }
        public int FiscalYearId { get; set; }
        public int AccountingAreaIn { get; set; }
        public string AccountingAreasOut { get; set; }
        public AccountingMonths AccountingMonth { get; set; }
        public DateTime AccountingCalendarDate { get; set; }
        public AccountingStates AccountingState { get; set; }
        public IntPtr ParentHandle { get; set; }
        public int NewEntry { get; set; }
        public int StartWithoutForm { get; set; }
    }
}
