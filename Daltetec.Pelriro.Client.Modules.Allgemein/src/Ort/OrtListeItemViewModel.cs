/*
 * Holds the display values of one place row. Initialize copies dcPLZ and dcOrt from an OrtPoco and
 * flattens its Bundesland and Land references to their names. OrtPoco keeps the source for
 * OrtListeViewModel.SelectedObject.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;


namespace Daltetec.Pelriro.Client.Modules.Allgemein.Ort
{
    /// <summary>	   
    /// Schnittstelle:		OrtListeItemViewmodel.cs
    /// Beschreibung:		View zu den Listeneintraegen
    /// </summary>
    public class OrtListeItemViewModel : ViewModelBase
    {
        private string _PLZ;
        private string _Ort;
        private string _Bundesland;
        private string _Land;
       

        public OrtListeItemViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        /// <summary>
        /// Each setter raises PropertyChanged only when the new string differs from the stored one.
        /// </summary>
        public string PLZ
        {
            get
            {
                return _PLZ;
            }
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
            get
            {
                return _Ort;
            }
            set
            {
                if (_Ort != value)
                {
                    _Ort = value;
                    RaisePropertyChanged(() => Ort);
                }
            }
        }

        public string Bundesland
        {
            get
            {
                return _Bundesland;
            }
            set
            {
                if (_Bundesland != value)
                {
                    _Bundesland = value;
                    RaisePropertyChanged(() => Bundesland);
                }
            }
        }

        public string Land
        {
            get
            {
                return _Land;
            }
            set
            {
                if (_Land != value)
                {
                    _Land = value;
                    RaisePropertyChanged(() => Land);
                }
            }
        }

        internal OrtPoco OrtPoco
        {
            get;
            private set;
        }
        /// <summary>
        /// ortPoco is read without a null check, so it must not be null. This differs from
        /// LandListeItemViewModel.Initialize, which ignores null.
        /// </summary>
        internal void Initialize(OrtPoco ortPoco)
        {
            this.PLZ = ortPoco.dcPLZ;
            this.Ort = ortPoco.dcOrt;
            // A missing reference becomes an empty string, not null. For example, a poco with Land
            // set but Bundesland null shows Bundesland as "" and Land as its La_Name.
            this.Bundesland = (ortPoco.Bundesland == null) ? "" : ortPoco.Bundesland.Bul_Name;
            this.Land = (ortPoco.Land == null) ? "" : ortPoco.Land.La_Name;
            // Assigned after the display values; this auto property raises no PropertyChanged.
            this.OrtPoco = ortPoco;
        }
    }
}
