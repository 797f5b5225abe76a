/*
 * Edits one communication entry (KommunikationPoco): number text, remark, main flag and the chosen
 * Kommunikationsmittel. The selectable Kommunikationsmittel are fetched from IBasisStammdatenCmc
 * into a static collection shared by all instances. Choosing an item runs DefineKommunikationType,
 * which switches the localized captions for the number and main-flag fields by the item's
 * KommunikationsTyp. Initialize copies a poco into the properties and then clears IsDirty, which
 * every editable setter sets. UpdatePoco writes the values back, creating the poco if needed.
 */
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;
using System.ComponentModel;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Kommunikation
{
    public class KommunikationViewModel : ListeItemControlViewModelBase<KommunikationPoco>
    {
        #region private fields

        private KommunikationsmittelViewModel _SelectedKommunikationsmittel;
        /// <summary>
        /// This is filled only while it is null, so GetAllKommunikationsmittel is queried on the
        /// first construction and its items are reused afterwards.
        /// </summary>
        private static BulkObservableCollection<KommunikationsmittelViewModel> _StaticKommunikationsmittelItems;
        private BulkObservableCollection<KommunikationsmittelViewModel> _KommunikationsmittelItems;
        private string _Nummer;
        private string _NummerLabel;
        private string _Bemerkung;
        private bool _Hn;
        private string _HnLabel;

        #endregion private fields

        public KommunikationViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            FillKommunikationsmittels();
            // Selecting the first item also sets NummerLabel and HauptnummerLabel through the
            // setter. With an empty list the selection stays null and the captions stay unset.
            SelectedKommunikationsmittel = KommunikationsmittelItems.FirstOrDefault();

            AddValidationRule(() => Nummer, IsNotEmptyValidate);
            // Gives a new item a validation result for Nummer before any input.
            ValidateAsync(string.Empty, () => Nummer);
        }

        #region public properties

        public KommunikationsmittelViewModel SelectedKommunikationsmittel
        {
            get
            {
                return _SelectedKommunikationsmittel;
            }
            set
            {
                if (_SelectedKommunikationsmittel != value)
                {
                    _SelectedKommunikationsmittel = value;
                    RaisePropertyChanged(() => SelectedKommunikationsmittel);
                    // The captions follow the selection. A null value leaves the previous captions
                    // in place.
                    DefineKommunikationType(value);
                    IsDirty = true;
                }
            }
        }

        public BulkObservableCollection<KommunikationsmittelViewModel> KommunikationsmittelItems
        {
            get
            {
                return _KommunikationsmittelItems;
            }
            set
            {
                if (_KommunikationsmittelItems != value)
                {
                    _KommunikationsmittelItems = value;
                    RaisePropertyChanged(() => KommunikationsmittelItems);
                }
            }
        }

        public string Nummer
        {
            get
            {
                return _Nummer;
            }
            set
            {
                if (_Nummer != value)
                {
                    _Nummer = value;
                    RaisePropertyChanged(() => Nummer);
                    ValidateAsync(value, "Nummer");
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// This caption text is set only by DefineKommunikationType and is not written to the poco.
        /// </summary>
        [Browsable(false)]
        public string NummerLabel
        {
            get
            {
                return _NummerLabel;
            }
            set
            {
                if (_NummerLabel != value)
                {
                    _NummerLabel = value;
                    RaisePropertyChanged(() => NummerLabel);
                }
            }
        }

        public string Bemerkung
        {
            get
            {
                return _Bemerkung;
            }
            set
            {
                if (_Bemerkung != value)
                {
                    _Bemerkung = value;
                    RaisePropertyChanged(() => Bemerkung);
                    IsDirty = true;
                }
            }
        }

        public bool Hn
        {
            get
            {
                return _Hn;
            }
            set
            {
                if (_Hn != value)
                {
                    _Hn = value;
                    RaisePropertyChanged(() => Hn);
                    IsDirty = true;
                }
            }
        }

        [Browsable(false)]
        public string HauptnummerLabel
        {
            get
            {
                return _HnLabel;
            }
            set
            {
                if (_HnLabel != value)
                {
                    _HnLabel = value;
                    RaisePropertyChanged(() => HauptnummerLabel);
                }
            }
        }

        #endregion public properties

        #region public methods

        public override void Initialize()
        {
            this.Initialize(null);
        }

        public override void Initialize(KommunikationPoco kommunikationPoco)
        {
            base.Initialize(kommunikationPoco);
            Nummer = kommunikationPoco != null ? kommunikationPoco.Km_Nummer : null;
            Bemerkung = kommunikationPoco != null ? kommunikationPoco.Km_Bemerkung : null;
            // The flag counts as set only for -1, so 0, 1 or any other value loads as false.
            // UpdatePoco writes back either -1 or 0.
            Hn = kommunikationPoco != null && kommunikationPoco.Km_Hauptflag == -1;
            // The item is matched by Kom_Mitt_Id. If no item carries that id, the selection
            // becomes null and the captions keep their last values. Its setter also marks IsDirty,
            // which the next line clears.
            SelectedKommunikationsmittel = Poco != null ? KommunikationsmittelItems.FirstOrDefault(v => v.Poco.Kom_Mitt_Id == kommunikationPoco.Kom_Mitt_Id) : KommunikationsmittelItems.FirstOrDefault();
            IsDirty = false;
        }

        /// <summary>
        /// Writes the current values without consulting the validation state.
        /// </summary>
        public override void UpdatePoco()
        {
            if (Poco == null)
            {
                Poco = new KommunikationPoco();
            }

            Poco.Km_Nummer = Nummer;
            Poco.Km_Bemerkung = Bemerkung;
            Poco.Km_Hauptflag = Hn ? (short)-1 : (short)0;
            // The id is read from the selected item's Poco, so a selection must exist when this
            // runs.
            Poco.Kom_Mitt_Id = SelectedKommunikationsmittel.Poco.Kom_Mitt_Id;
        }

        #endregion public methods

        #region private methods

        private void FillKommunikationsmittels()
        {
            if (_StaticKommunikationsmittelItems == null)
            {
                _StaticKommunikationsmittelItems = new BulkObservableCollection<KommunikationsmittelViewModel>();
                // The service is resolved and queried only on this first fill. Items are appended
                // in the order GetAllKommunikationsmittel returns them.
                IBasisStammdatenCmc basisStammdatenCmc = ServiceLocator.GetInstance<IBasisStammdatenCmc>();

                foreach (var kommunikationsmittelPoco in basisStammdatenCmc.GetAllKommunikationsmittel())
                {
                    var kommunikationsmittelViewModel = new KommunikationsmittelViewModel(ServiceLocator, kommunikationsmittelPoco);
                    _StaticKommunikationsmittelItems.Add(kommunikationsmittelViewModel);
                }
            }

            KommunikationsmittelItems = _StaticKommunikationsmittelItems;
        }

        private void DefineKommunikationType(KommunikationsmittelViewModel komMittel)
        {
            if (komMittel == null)
            {
                return;
            }

            // EMail and HomePage each get their own caption pair. Every other type gets the
            // generic number captions.
            switch (komMittel.KommunikationsTyp)
            {
                case KommunikationsTypen.EMail:
                    NummerLabel = LocalizedResourceProvider.GetString("EMailAdresseLabel", typeof(AllgemeinResources).FullName);
                    HauptnummerLabel = LocalizedResourceProvider.GetString("HauptadresseLabel", typeof(AllgemeinResources).FullName);
                    break;

                case KommunikationsTypen.HomePage:
                    NummerLabel = LocalizedResourceProvider.GetString("UrlLabel", typeof(AllgemeinResources).FullName);
                    HauptnummerLabel = LocalizedResourceProvider.GetString("HauptUrlLabel", typeof(AllgemeinResources).FullName);
                    break;

                default:
                    NummerLabel = LocalizedResourceProvider.GetString("NummerLabel", typeof(AllgemeinResources).FullName);
                    HauptnummerLabel = LocalizedResourceProvider.GetString("HauptnummerLabel", typeof(AllgemeinResources).FullName);
                    break;
            }
        }

        #endregion private methods
    }
}
