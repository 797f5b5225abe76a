/*
 * Opens one accounting machine, keeps it for reuse, and uses it to post a new booking or to
 * correct or delete an existing one. Buchen first compares the new call context with the stored
 * one and disposes the cached machine when month, client id, fiscal year, year or state differ. It
 * then stores the context in fields and builds an info object from those fields, the property
 * broker and the kernel context. Next it shows the machine and, for a booking id above zero, hands
 * that id to Delete or Korrektur. The machine is released when it raises Entladen or when Dispose
 * is called.
 */
using System;
using System.Windows.Forms;
using Basis.Tools;

using Daltetec.Pelriro.Sys.Accounting;
using Daltetec.Pelriro.Sys.Accounting.Machine;

namespace Daltetec.Pelriro.Fibu.ZM.Data
{
    public class ZMBuchen
    {
        // BuMa
        private AccountingMachine _BuMa;
   
        private ZMDataBase _DataSource;
        private ZMPropertyBroker _PropertyBroker;
        private Tampa.Kernel.ContextData _Context;

     
        /// <summary>
        /// Values of the previous Buchen call, compared on the next call to decide whether the
        /// cached machine can be reused.
        /// </summary>
        private AccountingMonths _Monat;
        private int _KalMonat;
        private int _Jahr;
        private int _BusId;
        private int _WJId;
        private int _PsId;
        private AccountingStates _Zustand;
        private IntPtr _HWND;
      
        public bool Buchen(ZMDataBase DataSource, ZMPropertyBroker PropertyBroker, Tampa.Kernel.ContextData Context, AccountingMonths Monat, int PsId, int KalMonat, int Jahr, int BusId, int WJId, AccountingStates Zustand, IntPtr HWND, bool Loeschen)
        {
            this._DataSource = DataSource;
            this._PropertyBroker = PropertyBroker;
            this._Context = Context;

            // The comparison must run before the fields are overwritten below. Changes to only the
            // calendar month, booking id or window handle keep the existing machine.
            if (_BuMa != null)
            {
                if (_Monat != Monat || _PsId != PsId || _WJId != WJId || _Jahr != Jahr || _Zustand != Zustand)
                {
                    _BuMa.Dispose();
                    _BuMa = null;
                }
            }

            _PsId = PsId;
            _KalMonat = KalMonat;
            _Monat = Monat;
            _Jahr = Jahr;
            _WJId = WJId;
            _BusId = BusId;
            _Zustand = Zustand;
            _HWND = HWND;

            if (_BuMa == null)
            {
                _BuMa = new AccountingMachine();
                // When the machine raises Entladen, the handler disposes it and clears the field,
                // so the next Buchen builds a new one.
                _BuMa.Entladen += new EventHandler<EventArgs>(Entladen);
            }

            IAccountingMachineInfo Info = new AccountingMachineInfo();

            
            // A client id of zero or less falls back to the person id of the kernel context.
            if (_PsId > 0)
            {
                Info.ClientId = _PsId;
            }
            else
            {
                Info.ClientId = Context.PersonId;
            }
            Info.EmployeeId = Context.MitId;
            Info.FiscalYearId = _WJId;

            // An empty booking area gives 0. Any other text must be numeric, or Convert.ToInt32
            // throws a FormatException.
            if (StringExtensions.IsNullOrEmpty(_PropertyBroker.BuchungsKreisBuchen))
            {
                Info.AccountingAreaIn = 0;
            }
            else
            {
                Info.AccountingAreaIn = Convert.ToInt32(_PropertyBroker.BuchungsKreisBuchen);
            }
            // The comma-separated area list becomes pipe-separated, e.g. "1,2,5" -> "1|2|5".
            Info.AccountingAreasOut = _PropertyBroker.BuchungsKreiseSQL.Replace(",", "|");

            Info.AccountingMonth = _Monat;

            // Always the first day of the calendar month. KalMonat outside 1..12 makes the
            // DateTime constructor throw ArgumentOutOfRangeException.
            Info.AccountingCalendarDate = new DateTime(_Jahr, _KalMonat, 1,0,0,0);

            Info.AccountingState = _Zustand;
            Info.ParentHandle = HWND;

            // Booking id 0 marks a new entry. Any other id is treated as an existing booking.
            if (_BusId == 0)
            {
                Info.NewEntry = 1;
            }
            else
            {
                Info.NewEntry = 0;
            }

            Info.StartWithoutForm = 0;
            // In delete mode the machine is started without its form.
            if (Loeschen)
            {
                Info.StartWithoutForm = 1;
            }

            // The booking id is acted on only after the machine has been shown with the info built
            // above.
            _BuMa.Show(Info);

            if (_BusId > 0)
            {
                if (Loeschen)
                {
                    // BusId here is the same value just stored in _BusId.
                    _BuMa.Delete(BusId);
                }
                else
                {
                    _BuMa.Korrektur(_BusId);
                }
            }

            // The result is true on every path that returns normally.
            return true;
        }
        private void Entladen(object sender, EventArgs e)
        {
            if (_BuMa != null)
            {
                _BuMa.Dispose();
                _BuMa = null;
            }
        }

        private void Update(ref int[] lSkId, object vntBusatz, int lVorgang)
        {
            MessageBox.Show("Event Update" + lVorgang.ToString());
        }
		
        internal void dispose()
        {
            if (_BuMa != null)
            {
                _BuMa.Dispose();
            }
        }

        /// <summary>
        /// Clears the field after disposing, so a later Buchen starts with a new machine.
        /// </summary>
        public void Dispose()
        {
            if (_BuMa != null)
            {
                _BuMa.Dispose();
                _BuMa = null;
            }
        }

        /// <summary>
        /// HideForm and ShowForm do nothing while no machine exists.
        /// </summary>
        internal void HideForm()
        {
            if (_BuMa != null)
            {
                _BuMa.WindowsBuSchieneHide();
            }
        }

        internal void ShowForm()
        {
            if (_BuMa != null)
            {
                _BuMa.WindowsBuSchieneShow();
            }
        }
    }
}
