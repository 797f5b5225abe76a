/*
 * Edits one contact person. The constructor fills the gender choices and adds the Nachname rule,
 * Initialize copies an AnsprechpartnerPoco into bindable properties, and UpdatePoco writes them
 * back, creating the poco and its communication entries when they are missing. Every editable
 * setter raises change notification and sets IsDirty, so Initialize clears IsDirty at its end.
 * Telefon and Email are not a list: Initialize keeps the first entry with Kom_Mitt_Id 1 in
 * TelefonPoco and the first with 3 in EmailPoco, and UpdatePoco reuses those same objects so a
 * round trip edits them in place. The gender choices live in one static collection shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daltetec.Framework.Client.Core.Infrastructure;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;
using System.ComponentModel;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Ansprechpartner
{
	public class AnsprechspartnerViewModel : ListeItemControlViewModelBase<AnsprechpartnerPoco>
	{
        #region private fields

        private GeschlechtViewModel _SelectedGeschlecht;
        private BulkObservableCollection<GeschlechtViewModel> _GeschlechtItems;
        /// <summary>
        /// FillGeschlechts builds this on the first construction and then hands it to every
        /// instance, so all instances bind to the same GeschlechtViewModel objects.
        /// </summary>
        private static BulkObservableCollection<GeschlechtViewModel> _StaticGeschlechtItems;

        private string _Vorname;
        private string _Nachname;
        private bool _IsStandartAnsprechspartner;
        private string _Telefon;
        private string _Email;
                
        #endregion private fields
        
        public AnsprechspartnerViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
		{			
            FillGeschlechts();

            // Selects the first choice (code 1) as the default for a new item. Initialize may
            // replace it later.
            SelectedGeschlecht = GeschlechtItems.FirstOrDefault();

            AddValidationRule(() => Nachname, IsNotEmptyValidate);
            // Runs the Nachname rule once on an empty string during construction, so the item has
            // a validation result before any input.
            ValidateAsync(string.Empty, () => Nachname);
        }


        #region public properties

        public GeschlechtViewModel SelectedGeschlecht
        {
            get
            {
                return _SelectedGeschlecht;
            }
            set
            {
                if (_SelectedGeschlecht != value)
                {
                    _SelectedGeschlecht = value;
                    RaisePropertyChanged(() => SelectedGeschlecht);
                    // Anrede is computed from SelectedGeschlecht and has no setter, so its change
                    // must be announced here for bindings to refresh.
                    RaisePropertyChanged(() => Anrede); 
                    IsDirty = true;
                }
            }
        }

        [Browsable(false)]
        public BulkObservableCollection<GeschlechtViewModel> GeschlechtItems
        {
            get
            {
                return _GeschlechtItems;
            }
            set
            {
                if (_GeschlechtItems != value)
                {
                    _GeschlechtItems = value;
                    RaisePropertyChanged(() => GeschlechtItems);
                }
            }
        }

        [Browsable(false)]
        public PersonKommunikationPoco TelefonPoco { get; private set; }

        [Browsable(false)]
        public PersonKommunikationPoco EmailPoco { get; private set; }

        /// <summary>
        /// Code 1 gives "Herr" and code 2 gives "Frau". No selection, or any other code, gives
        /// null.
        /// </summary>
        public string Anrede
        {
            get
            {
                switch (SelectedGeschlecht?.Geschlecht)
                { 
                    case 1:
                        return "Herr";
                    case 2:
                        return "Frau";
                    default:
                        return null;
                }
            }
        }

        public string Vorname
        {
            get
            {
                return _Vorname;
            }
            set
            {
                if (_Vorname != value)
                {
                    _Vorname = value;
                    RaisePropertyChanged(() => Vorname);
                    IsDirty = true;
                }
            }
        }

        public string Nachname
        {
            get
            {
                return _Nachname;
            }
            set
            {
                if (_Nachname != value)
                {
                    _Nachname = value;
                    RaisePropertyChanged(() => Nachname);
                    ValidateAsync(value, "Nachname");
                    IsDirty = true;
                }
            }
        }

        public bool IsStandartAnsprechspartner
        {
            get
            {
                return _IsStandartAnsprechspartner;
            }
            set
            {
                if (_IsStandartAnsprechspartner != value)
                {
                    _IsStandartAnsprechspartner = value;
                    RaisePropertyChanged(() => IsStandartAnsprechspartner);
                    IsDirty = true;
                }
            }
        }

        public string Telefon
        {
            get
            {
                return _Telefon;
            }
            set
            {
                if (_Telefon != value)
                {
                    _Telefon = value;
                    RaisePropertyChanged(() => Telefon);
                    IsDirty = true;
                }
            }
        }

        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                if (_Email != value)
                {
                    _Email = value;
                    RaisePropertyChanged(() => Email);
                    IsDirty = true;
                }
            }
        }

        #endregion public properties

        #region public methods

        public override void Initialize()
        {
            // Loads as if for a null poco: gender falls back to the first choice, the names become
            // null and the standard flag becomes false.
            this.Initialize(null);
        }

        public override void Initialize(AnsprechpartnerPoco ansprechpartnerPoco)
        {
            base.Initialize(ansprechpartnerPoco);
            // Poco is read after base.Initialize. If the stored diGeschlecht matches no choice,
            // the selection becomes null and Anrede returns null.
            this.SelectedGeschlecht = Poco != null ? GeschlechtItems.FirstOrDefault(v => v.Geschlecht == Poco.Person.diGeschlecht) : GeschlechtItems.FirstOrDefault();
            this.Vorname = ansprechpartnerPoco != null ? ansprechpartnerPoco.Personalie.Pl_Vorname : null;
            this.Nachname = ansprechpartnerPoco != null ? ansprechpartnerPoco.Personalie.Pl_Name : null;
            // A null poco yields false rather than keeping the previous value.
            this.IsStandartAnsprechspartner = ansprechpartnerPoco != null && ansprechpartnerPoco.IsStandartAnsprechspartner;
            // When the poco or its list is null, TelefonPoco, EmailPoco, Telefon and Email keep
            // whatever they held before this call.
            if (ansprechpartnerPoco != null && ansprechpartnerPoco.PersonKommunikations != null)
            {
                // Only the first entry with Kom_Mitt_Id 1 is used. For entries with ids 1, 1, 3,
                // the second id-1 entry is neither shown nor changed by UpdatePoco.
                TelefonPoco = ansprechpartnerPoco.PersonKommunikations.Where(persKommunikation => persKommunikation.Kommunikation.Kom_Mitt_Id == 1).FirstOrDefault();
                this.Telefon = TelefonPoco == null ? null : TelefonPoco.Kommunikation.Km_Nummer;
                EmailPoco = ansprechpartnerPoco.PersonKommunikations.Where(persKommunikation => persKommunikation.Kommunikation.Kom_Mitt_Id == 3).FirstOrDefault();
                this.Email = EmailPoco == null ? null : EmailPoco.Kommunikation.Km_Nummer;
            }

            // Each setter above sets IsDirty to true, so it is cleared last. Moving this line
            // earlier would leave a freshly loaded item marked as changed.
            IsDirty = false;
        }

        public override void UpdatePoco()
        {
            if (Poco == null)
            {
                // A new poco gets empty Person and Personalie objects so the assignments below
                // have targets.
                this.Poco = new AnsprechpartnerPoco() { Person = new PersonPoco(), Personalie = new PersonaliePoco() };
            }
            if (Poco.PersonKommunikations == null)
            {
                Poco.PersonKommunikations = new System.Collections.Generic.List<PersonKommunikationPoco>();
            }
            // With no gender selected, the stored diGeschlecht is left as it was.
            if (SelectedGeschlecht != null && Poco.Person != null)
            {
                Poco.Person.diGeschlecht = (short)SelectedGeschlecht.Geschlecht;
            }
            Poco.Personalie.Pl_Vorname = Vorname;
            Poco.Personalie.Pl_Name = Nachname;
            Poco.IsStandartAnsprechspartner = IsStandartAnsprechspartner;

            // The entry is created even when Telefon is null. After UpdatePoco the list therefore
            // always holds this id-1 entry, possibly with a null Km_Nummer.
            if (TelefonPoco == null)
            {
                TelefonPoco = new PersonKommunikationPoco()
                {
                    Kommunikation = new KommunikationPoco()
                };              
            }
            TelefonPoco.Kommunikation.Kom_Mitt_Id = 1;
            TelefonPoco.Kommunikation.Km_Nummer = Telefon;

            // Contains keeps repeated UpdatePoco calls from appending the same object twice. On
            // the first save of a new item it adds the entry.
            if (!Poco.PersonKommunikations.Contains(TelefonPoco))
            {
                Poco.PersonKommunikations.Add(TelefonPoco);
            }

            if (EmailPoco == null)
            {
                EmailPoco = new PersonKommunikationPoco()
                {
                    Kommunikation = new KommunikationPoco()
                };
            }
            // Follows the same pattern as TelefonPoco: reuse or create the entry, stamp
            // Kom_Mitt_Id 3, then add it only if it is not already in the list.
            EmailPoco.Kommunikation.Kom_Mitt_Id = 3;
            EmailPoco.Kommunikation.Km_Nummer = Email;
            if (!Poco.PersonKommunikations.Contains(EmailPoco))
            {
                Poco.PersonKommunikations.Add(EmailPoco);
            }
        }

        #endregion public methods

        #region private methods

        private void FillGeschlechts()
        {
            // The static list is created only while it is still null, holding codes 1 and 2. Later
            // instances skip straight to the assignment.
            if (_StaticGeschlechtItems == null)
            {
                _StaticGeschlechtItems = new BulkObservableCollection<GeschlechtViewModel>();

                var geschlechtMm = new GeschlechtViewModel(ServiceLocator, 1);
                _StaticGeschlechtItems.Add(geschlechtMm);

                var geschlechtMw = new GeschlechtViewModel(ServiceLocator, 2);
                _StaticGeschlechtItems.Add(geschlechtMw);
            }

            GeschlechtItems = _StaticGeschlechtItems;
        }

        #endregion private methods
    }
}
