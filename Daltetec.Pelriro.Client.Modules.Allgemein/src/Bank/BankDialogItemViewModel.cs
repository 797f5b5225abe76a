/*
 * Holds one bank for a row of the bank dialog list. Initialize copies the name, short name, SWIFT
 * code, bank code, head-office flag and home address out of a BankPoco into bindable properties.
 * It also keeps the poco so the dialog can hand it back as its result. Each setter raises
 * PropertyChanged only when the new value differs from the stored one, so the grid refreshes once
 * per real change.
 */
using System;

using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Bank
{
    public class BankDialogItemViewModel : ViewModelBase
    {
        private string _BIC;
        private string _Bezeichnung;
        private string _Kurzbezeichnung;
        private string _BLZ;
        private bool _Hauptstelle;
        private string _PLZ;
        private string _Ort;
        private string _Strasse;

        public BankDialogItemViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        /// <summary>
        /// String setters compare with !=, which for strings is an ordinal value comparison, so
        /// assigning an equal string held in a different instance raises no notification.
        /// </summary>
        public string BIC
        {
            get { return _BIC; }
            set
            {
                if (_BIC != value)
                {
                    _BIC = value;
                    RaisePropertyChanged(() => BIC);
                }
            }
        }

        public string Bezeichnung
        {
            get { return _Bezeichnung; }
            set
            {
                if (_Bezeichnung != value)
                {
                    _Bezeichnung = value;
                    RaisePropertyChanged(() => Bezeichnung);
                }
            }
        }

        public string Kurzbezeichnung
        {
            get { return _Kurzbezeichnung; }
            set
            {
                if (_Kurzbezeichnung != value)
                {
                    _Kurzbezeichnung = value;
                    RaisePropertyChanged(() => Kurzbezeichnung);
                }
            }
        }

        public string BLZ
        {
            get { return _BLZ; }
            set
            {
                if (_BLZ != value)
                {
                    _BLZ = value;
                    RaisePropertyChanged(() => BLZ);
                }
            }
        }

        public bool Hauptstelle
        {
            get { return _Hauptstelle; }
            set
            {
                if (_Hauptstelle != value)
                {
                    _Hauptstelle = value;
                    RaisePropertyChanged(() => Hauptstelle);
                }
            }
        }


        public string PLZ
        {
            get { return _PLZ; }
            set
            {
                if (_PLZ != value)
                {
                    _PLZ = value;
                    RaisePropertyChanged(() => PLZ);
                }
            }
        }

        public string Ort
        {
            get { return _Ort; }
            set
            {
                if (_Ort != value)
                {
                    _Ort = value;
                    RaisePropertyChanged(() => Ort);
                }
            }
        }
        public string Strasse
        {
            get { return _Strasse; }
            set
            {
                if (_Strasse != value)
                {
                    _Strasse = value;
                    RaisePropertyChanged(() => Strasse);
                }
            }
        }

        /// <summary>
        /// A null poco leaves every property and BankPoco untouched. An item built from null
        /// therefore keeps BankPoco null, and the dialog's save stays disabled while such an item
        /// is selected.
        /// </summary>
        internal void Initialize(BankPoco bankPoco)
        {
            if (bankPoco != null)
            {
                this.Bezeichnung = bankPoco.dcBezeichnung;
                this.Kurzbezeichnung = bankPoco.dcKurzbezeichnung;
                this.BIC = bankPoco.dcSWIFTCode;
                this.BLZ = bankPoco.dcBLZ;
                this.Hauptstelle = Convert.ToBoolean(bankPoco.dbIstHauptstelle);
                // The address fields are filled only when both the address wrapper and its inner
                // address exist; otherwise PLZ, Ort and Strasse keep their previous values.
                FillHausAdresse(bankPoco.HausAddresse);
                // BankPoco is set last, after all display properties. It is the object that
                // BankDialogViewModel.SelectedObject returns for the chosen row.
                this.BankPoco = bankPoco;
            }
        }

        /// <summary>
        /// Only Initialize assigns this, because the setter is private.
        /// </summary>
        internal BankPoco BankPoco { get; private set; }

        private void FillHausAdresse(BankAdressePoco bankAdresse)
        {
            // Returning early here is why a bank without a stored address shows empty address
            // columns on a freshly created item.
            if (bankAdresse == null || bankAdresse.Adresse == null)
            {
                return;
            }
            this.PLZ = bankAdresse.Adresse.Adr_PLZ;
            this.Ort = bankAdresse.Adresse.Adr_Ort;
            this.Strasse = bankAdresse.Adresse.Adr_StrNr;
        }
    }
}
