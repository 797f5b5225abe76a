// Stand-in for the booking machine (Daltetec.Pelriro.Sys.Accounting.Machine.AccountingMachine), the
// product's separate booking program. It books nothing: Show opens a window that shows the booking
// it is asked for (client, fiscal year, month, state, booking areas; new booking, correction or
// deletion of a booking number; started without form, as for deleting, it shows nothing); closing
// the window unloads the machine (Entladen). Each request is also announced through the static
// Requested event.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Daltetec.Pelriro.Sys.Accounting.Machine
{
    public class AccountingRequestEventArgs : EventArgs
    {
        public AccountingRequestEventArgs(string action, IAccountingMachineInfo info, int bookingId)
        {
            Action = action;
            Info = info;
            BookingId = bookingId;
        }

        /// <summary>"Neue Buchung", "Korrektur" or "Löschen".</summary>
        public string Action { get; }
        public IAccountingMachineInfo Info { get; }
        public int BookingId { get; }
    }

    public class AccountingMachine : IDisposable
    {
        private Form _Form;
        private ListView _List;
        private IAccountingMachineInfo _Info;
        private bool _Disposed;

        /// <summary>Raised for every booking the machine is asked for.</summary>
        public static event EventHandler<AccountingRequestEventArgs> Requested;

        /// <summary>The machine was closed by the user.</summary>
        public event EventHandler<EventArgs> Entladen;

        public IAccountingMachineInfo Info => _Info;

        /// <summary>Opens the machine for the given client, year and month (the form only unless StartWithoutForm = 1).</summary>
        public void Show(IAccountingMachineInfo info)
        {
            CheckDisposed();
            _Info = info ?? throw new ArgumentNullException(nameof(info));
            if (info.NewEntry == 1)
            {
                Request("Neue Buchung", 0);
            }
            else
            {
                ShowForm("Buchungsmaschine", 0);
            }
        }

        /// <summary>Opens booking number busId for correction.</summary>
        public void Korrektur(int busId)
        {
            CheckDisposed();
            Request("Korrektur", busId);
        }

        /// <summary>Asked to delete booking number busId.</summary>
        public void Delete(int busId)
        {
            CheckDisposed();
            Request("Löschen", busId);
        }

        public void WindowsBuSchieneHide()
        {
            if (_Form != null && !_Form.IsDisposed)
            {
                _Form.Hide();
            }
        }

        public void WindowsBuSchieneShow()
        {
            if (_Form != null && !_Form.IsDisposed)
            {
                _Form.Show();
            }
        }

        public void Dispose()
        {
            if (_Disposed)
            {
                return;
            }
            _Disposed = true;
            if (_Form != null && !_Form.IsDisposed)
            {
                _Form.FormClosed -= Form_FormClosed;
                _Form.Close();
                _Form.Dispose();
            }
            _Form = null;
        }

        private void Request(string action, int busId)
        {
            if (_Info == null)
            {
                throw new InvalidOperationException("Die Buchungsmaschine wurde nicht mit Show gestartet.");
            }
            Requested?.Invoke(this, new AccountingRequestEventArgs(action, _Info, busId));
            ShowForm(action, busId);
        }

        private static string Describe(string action, int busId)
        {
            return busId > 0 ? action + " der Buchung Nr. " + busId.ToString(CultureInfo.CurrentCulture) : action;
        }

        private void ShowForm(string action, int busId)
        {
            if (_Info.StartWithoutForm == 1)
            {
                return;
            }
            if (_Form == null || _Form.IsDisposed)
            {
                _Form = new Form
                {
                    Text = "Buchungsmaschine",
                    Size = new Size(420, 340),
                    StartPosition = FormStartPosition.CenterScreen,
                    ShowInTaskbar = false,
                    MinimizeBox = false
                };
                _List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
                _List.Columns.Add("Angabe", 170);
                _List.Columns.Add("Wert", 220);
                System.Windows.Forms.Button close = new System.Windows.Forms.Button { Text = "&Schließen", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
                close.Click += (s, e) => _Form.Close();
                _Form.Controls.Add(_List);
                _Form.Controls.Add(close);
                _Form.CancelButton = close;
                _Form.FormClosed += Form_FormClosed;
                Form owner = Control.FromHandle(_Info.ParentHandle) as Form;
                if (owner != null)
                {
                    _Form.Owner = owner;
                }
            }

            _List.Items.Clear();
            Add("Vorgang", Describe(action, busId));
            Add("Mandant (PersonId)", _Info.ClientId.ToString(CultureInfo.CurrentCulture));
            Add("Mitarbeiter", _Info.EmployeeId.ToString(CultureInfo.CurrentCulture));
            Add("Wirtschaftsjahr (Id)", _Info.FiscalYearId.ToString(CultureInfo.CurrentCulture));
            Add("Buchungsmonat", _Info.AccountingMonth == AccountingMonths.Disclosure ? "Abschluss" : ((int)_Info.AccountingMonth).ToString(CultureInfo.CurrentCulture));
            Add("Kalenderdatum", _Info.AccountingCalendarDate.ToString("d", CultureInfo.CurrentCulture));
            Add("Buchungszustand", _Info.AccountingState == AccountingStates.StateFinished ? "endgültig" : "vorläufig");
            Add("Buchungskreis (Erfassung)", _Info.AccountingAreaIn.ToString(CultureInfo.CurrentCulture));
            Add("Buchungskreise (Anzeige)", _Info.AccountingAreasOut ?? string.Empty);
            _Form.Text = "Buchungsmaschine - " + Describe(action, busId);
            _Form.Show();
            _Form.Activate();
        }

        private void Add(string name, string value)
        {
            _List.Items.Add(new ListViewItem(new[] { name, value }));
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            _Form = null;
            Entladen?.Invoke(this, EventArgs.Empty);
        }

        private void CheckDisposed()
        {
            if (_Disposed)
            {
                throw new ObjectDisposedException(nameof(AccountingMachine));
            }
        }
    }
}
