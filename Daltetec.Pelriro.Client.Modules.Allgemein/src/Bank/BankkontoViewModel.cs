/*
 * One bank account in the bank-account list (BankkontoListeViewModel): owner, preferred flag,
 * account number, IBAN and the bank, which is chosen in the bank look-up dialog.
 */
using System.Windows.Input;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Bank
{
    /// <summary>
    /// Life cycle: Initialize copies a BankkontoPoco into the properties and clears IsDirty. User
    /// edits set IsDirty again, and UpdatePoco writes the properties back into the same poco or a
    /// new one.
    /// </summary>
    public class BankkontoViewModel : ListeItemControlViewModelBase<BankkontoPoco>
    {
        private string _Inhaber;
        private bool _IsVorzugskonto;
        private string _KontoNummer;
        private string _IBAN;
        private BankPoco _Bank;
        private ICommand _SelectBankCommand;

        public BankkontoViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            // Ties the IBAN property to IsNotEmptyValidate and runs the rule once with an empty
            // value, so its result for a missing IBAN is in place before the user types anything.
            AddValidationRule(() => IBAN, IsNotEmptyValidate);
            ValidateAsync(string.Empty, () => IBAN);
        }

        public string Inhaber
        {
            get { return _Inhaber; }
            set
            {
                if (_Inhaber != value)
                {
                    _Inhaber = value;
                    RaisePropertyChanged(() => Inhaber);
                    IsDirty = true;
                }
            }
        }

        public bool IsVorzugskonto
        {
            get { return _IsVorzugskonto; }
            set
            {
                if (_IsVorzugskonto != value)
                {
                    _IsVorzugskonto = value;
                    RaisePropertyChanged(() => IsVorzugskonto);
                    IsDirty = true;
                }
            }
        }

        public string KontoNummer
        {
            get { return _KontoNummer; }
            set
            {
                if (_KontoNummer != value)
                {
                    _KontoNummer = value;
                    RaisePropertyChanged(() => KontoNummer);
                    IsDirty = true;
                }
            }
        }

        public string IBAN
        {
            get { return _IBAN; }
            set
            {
                if (_IBAN != value)
                {
                    _IBAN = value;
                    RaisePropertyChanged(() => IBAN);
                    // Validates by the literal name "IBAN" rather than by an expression, so
                    // renaming the property means changing this string too.
                    ValidateAsync(value, "IBAN");
                    IsDirty = true;
                }
            }
        }

        public BankPoco Bank
        {
            get { return _Bank; }
            set
            {
                if (_Bank != value)
                {
                    _Bank = value;
                    RaisePropertyChanged(() => Bank);
                    // BankBezeichnung and BIC have no fields of their own and read from Bank, so
                    // their change notices are raised here.
                    RaisePropertyChanged(() => BankBezeichnung);
                    RaisePropertyChanged(() => BIC);
                    IsDirty = true;
                }
            }
        }

        public string BankBezeichnung
        {
            get { return Bank == null ? null : Bank.dcBezeichnung; }
        }

        public string BIC
        {
            get { return Bank == null ? null : Bank.dcSWIFTCode; }
        }

        /// <summary>
        /// Öffnet die Bankauswahl; mit OK wird die gewählte Bank übernommen.
        /// </summary>
        public ICommand SelectBankCommand
        {
            // The command parameter is ignored, and the command is unavailable while the item is
            // read-only.
            get { return _SelectBankCommand ?? (_SelectBankCommand = new RelayCommand(ServiceLocator, ignore => SelectBank(), ignore => !IsReadOnly)); }
        }

        public override void Initialize(BankkontoPoco bankkontoPoco)
        {
            base.Initialize(bankkontoPoco);
            Inhaber = bankkontoPoco.Bk_Abw_Inhaber;
            // Any non-zero flag reads as preferred. UpdatePoco writes -1 for true and 0 for false,
            // so a stored 1 comes back as -1 after a save.
            IsVorzugskonto = bankkontoPoco.Bk_VorzugKz != 0;
            KontoNummer = bankkontoPoco.Bk_KtoNr;
            IBAN = bankkontoPoco.dcIBAN;
            Bank = bankkontoPoco.Bank;
            // Each setter above sets IsDirty, so this reset must stay after all of them for a
            // freshly loaded item to count as unchanged.
            IsDirty = false;
        }

        public override void UpdatePoco()
        {
            // A new item without a poco gets one here. Otherwise the existing poco is changed in
            // place, and its other fields keep their values.
            if (Poco == null)
            {
                Poco = new BankkontoPoco();
            }

            Poco.Bk_Abw_Inhaber = Inhaber;
            Poco.Bk_VorzugKz = IsVorzugskonto ? (short)-1 : (short)0;
            Poco.Bk_KtoNr = KontoNummer;
            Poco.dcIBAN = IBAN;
            Poco.Bank = Bank;
        }

        private void SelectBank()
        {
            ISelectedObject dialogViewModel = null;
            // The callback receives the dialog's view model, which is kept so that its selection
            // can be read once the call returns with the dialog result.
            var result = ViewManager.ActivateViewAsDialog(AllgemeinViewNames.Bank, DialogButtonsKind.OKCancel, (DialogImageInfo)null, (view, viewModel) =>
            {
                dialogViewModel = viewModel as ISelectedObject;
            });

            // Cancel, a view model without ISelectedObject, or an empty selection leaves Bank as
            // it was. The cast below expects the Bank dialog to deliver a BankPoco.
            if (result == DialogResult.Ok && dialogViewModel != null && dialogViewModel.SelectedObject != null)
            {
                Bank = (BankPoco)dialogViewModel.SelectedObject;
            }
        }
    }
}
