/*
 * Holds the display values of one country row. LandListeViewModel creates one instance per
 * LandPoco and calls Initialize to copy the poco's values into six bindable string properties. It
 * later reads LandPoco back as the selected object. Each setter raises PropertyChanged only when
 * the value actually changes.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;


namespace Daltetec.Pelriro.Client.Modules.Allgemein.Land
{
    /// <summary>	   
    /// Schnittstelle:		LandListeItemViewmodel.cs
    /// Beschreibung:		View zu den Listeneintraegen
    /// </summary>
    public class LandListeItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the bindable properties; they stay null until Initialize is called
        /// with a non-null poco.
        /// </summary>
        private string _Bezeichnung;
        private string _Kuerzel;
        private string _Kurzbezeichnung;
        private string _ISOKz;
        private string _WaehrungBezeichnung;
        private string _WaehrungKz;

        public LandListeItemViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        /// <summary>
        /// All six properties follow the same pattern: compare with the backing field and raise
        /// PropertyChanged only on a real change, so assigning an equal string causes no binding
        /// update.
        /// </summary>
        public string Bezeichnung
        {
            get
            {
                return _Bezeichnung;
            }
            set
            {
                if (_Bezeichnung != value)
                {
                    _Bezeichnung = value;
                    RaisePropertyChanged(() => Bezeichnung);
                }
            }
        }

        public string Kuerzel
        {
            get
            {
                return _Kuerzel;
            }
            set
            {
                if (_Kuerzel != value)
                {
                    _Kuerzel = value;
                    RaisePropertyChanged(() => Kuerzel);
                }
            }
        }

        public string Kurzbezeichnung
        {
            get
            {
                return _Kurzbezeichnung;
            }
            set
            {
                if (_Kurzbezeichnung != value)
                {
                    _Kurzbezeichnung = value;
                    RaisePropertyChanged(() => Kurzbezeichnung);
                }
            }
        }

        public string ISOKz
        {
            get
            {
                return _ISOKz;
            }
            set
            {
                if (_ISOKz != value)
                {
                    _ISOKz = value;
                    RaisePropertyChanged(() => ISOKz);
                }
            }
        }

        public string WaehrungBezeichnung
        {
            get
            {
                return _WaehrungBezeichnung;
            }
            set
            {
                if (_WaehrungBezeichnung != value)
                {
                    _WaehrungBezeichnung = value;
                    RaisePropertyChanged(() => WaehrungBezeichnung);
                }
            }
        }

        public string WaehrungKz
        {
            get
            {
                return _WaehrungKz;
            }
            set
            {
                if (_WaehrungKz != value)
                {
                    _WaehrungKz = value;
                    RaisePropertyChanged(() => WaehrungKz);
                }
            }
        }

        /// <summary>
        /// The poco the row was built from. It is set only by Initialize and returned by
        /// LandListeViewModel.SelectedObject, so it stays null for a row whose Initialize got null.
        /// </summary>
        internal LandPoco LandPoco
        {
            get;
            private set;
        }

        /// <summary>
        /// Maps La_Kurz to Kuerzel, dcKurzbez to Kurzbezeichnung, La_Name to Bezeichnung, dcISO2 to
        /// ISOKz, and La_WaehrungBez and La_WaehrungKz to the two Waehrung properties.
        /// </summary>
        internal void Initialize(LandPoco landPoco)
        {
            // A null poco is ignored entirely, which leaves earlier values and LandPoco untouched.
            if (landPoco != null)
            {
                Kuerzel = landPoco.La_Kurz;
                Kurzbezeichnung = landPoco.dcKurzbez;
                Bezeichnung = landPoco.La_Name;
                ISOKz = landPoco.dcISO2;
                WaehrungBezeichnung = landPoco.La_WaehrungBez;
                WaehrungKz = landPoco.La_WaehrungKz;
                LandPoco = landPoco; 

            }

        } 
    }
}
