/*
 * Wraps one CompanyStructureNameTemplatePoco for display in the template selection list.
 * Initialize copies the poco's text, template type, original code, delete flag and id into
 * change-notifying properties, then calls Convert, which derives a localized GroupingName from the
 * template type and its original/deleted state. Setting IsDeleted or GroupingName runs Convert
 * again, so the group label follows the deleted state. IsAssign comes from the poco, or is forced
 * on when the current company uses this template's id. Initialize must be called first, because
 * Convert and GetPoco read the stored poco and the values it set.
 */
namespace Daltetec.Pelriro.Client.Modules.Allgemein.CompanyTemplateSelection
{
    using System;
    using System.Linq;
    using Microsoft.Practices.ServiceLocation;
    using Daltetec.Framework.Client.Core.Infrastructure;
    using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
    using Daltetec.Framework.Shared.Core;
    using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
    using Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection;

    /// <summary>
    /// Provides a view model for the CompanyTemplateSelectionViewModel.
    /// </summary>
    public class CompanyTemplateViewModel :
        TitledViewModelBase,
        ICompanyTemplateViewModel
    {
        private CompanyStructureNameTemplatePoco _Poco;
        private ICompanyTemplateSelectionViewModel _CompanyTemplateSelectionViewModel;
        private CompanyTemplateType _TemplateStructureType;
        private bool _IsOriginal;
        private bool _IsDeleted;
        private Guid _Id;
        private string _GroupingName;
        /// <summary>
        /// Raw original code from the poco; Convert tests it for 3 to choose the "Muster" resource
        /// keys.
        /// </summary>
        private int _Original;
        private bool _IsAssign;
        private bool _IsOldTemplate;

        #region ICompanyTemplateViewModel Properties

        public CompanyTemplateType TemplateStructureType
        {
            get => _TemplateStructureType;
            set
            {
                if (_TemplateStructureType != value)
                {
                    _TemplateStructureType = value;
                    RaisePropertyChanged(() => TemplateStructureType);
                }
            }
        }

        public bool IsOriginal
        {
            get => _IsOriginal;
            set
            {
                if (_IsOriginal != value)
                {
                    _IsOriginal = value;
                    RaisePropertyChanged(() => IsOriginal);
                }
            }
        }

        public int Original
        {
            get => _Original;
            set
            {
                if (_Original != value)
                {
                    _Original = value;
                    RaisePropertyChanged(() => Original);
                }
            }
        }

        public bool IsDeleted
        {
            get => _IsDeleted;
            set
            {
                if (_IsDeleted != value)
                {
                    _IsDeleted = value;
                    // Convert reads _IsDeleted, so the field is assigned before this call and the
                    // group label matches the new state.
                    Convert();
                    RaisePropertyChanged(() => IsDeleted);
                }
            }
        }

        public bool IsAssign
        {
            get => _IsAssign;
            set
            {
                if (_IsAssign != value)
                {
                    _IsAssign = value;
                    RaisePropertyChanged(() => IsAssign);
                }
            }
        }

        public bool IsOldTemplate
        {
            get => _IsOldTemplate;
            set
            {
                if (_IsOldTemplate != value)
                {
                    _IsOldTemplate = value;
                    RaisePropertyChanged(() => IsOldTemplate);
                }
            }
        }

        public Guid Id
        {
            get => _Id;
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    RaisePropertyChanged(() => Id);
                }
            }
        }

        public string GroupingName
        {
            get => _GroupingName;
            set
            {
                if (_GroupingName != value)
                {
                    _GroupingName = value;
                    // Convert assigns GroupingName, which calls Convert once more; that repeat
                    // builds the same resource key, so the setter's equality check normally sees
                    // no change and stops.
                    Convert();
                    RaisePropertyChanged(() => GroupingName);
                }
            }
        }
        #endregion

        #region ctor

        /// <summary>
        /// Creates the view model with the given service locator.
        /// </summary>
        public CompanyTemplateViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        #endregion

        /// <summary>
        /// Initializes the ViewModel, must be called before using.
        /// Sets the correct instance poco and converts it to the display viewmodel
        /// </summary>
        /// <param name="poco">Model CompanyStructureNameTemplatePoco</param>
        public void Initialize(CompanyStructureNameTemplatePoco poco)
        {
            this._Poco = poco;

            // An empty poco text leaves the current Title in place rather than blanking it.
            if (!_Poco.Text.IsNullOrEmpty())
            {
                Title = _Poco.Text;
            }

            // These three are set before IsDeleted because the IsDeleted setter runs Convert,
            // which reads them.
            TemplateStructureType = _Poco.Aktentyp;
            // Example: Original 1 gives IsOriginal true; 0 and 3 give false, and 3 is handled by
            // Convert as a "Muster" entry.
            IsOriginal = _Poco.Original != 0 && _Poco.Original != 3;
            Original = _Poco.Original;
            IsDeleted = _Poco.DeleteFlag != 0;
            Id = _Poco.Id;

            //---- Original Entry Title -------------------------------
            if (!_Poco.ResxKeyTitle.IsNullOrEmpty() && !_Poco.ResxBaseKeyTitle.IsNullOrEmpty())
            {
                // When both resource keys are present, the localized title replaces the poco text.
                Title = LocalizedResourceProvider.GetString(_Poco.ResxKeyTitle, _Poco.ResxBaseKeyTitle);
            }

            if (poco is UseCurrentCompanyTemplatePoco useCurrentCompanyTemplatePoco)
            {
                var currentCompany = ServiceLocator.GetInstance<INavigationCmc>();
                // Uses the selected year when exactly one is selected; with none or several it
                // falls back to the latest structure year of the current company. The year is
                // written into the poco, so GetPoco later returns it filled in.
                useCurrentCompanyTemplatePoco.SourceYear = currentCompany.SelectedYears.Count() == 1 ? currentCompany.SelectedYears.First() : currentCompany.CurrentCompany.StructureYears.Max();
                // The year fills the {0} placeholder of the title.
                Title = Title.FormatWith(useCurrentCompanyTemplatePoco.SourceYear);
            }

            // Needed because the setters run Convert only on a change; with DeleteFlag 0 IsDeleted
            // stays false and no Convert has run yet.
            Convert();

            IsAssign = poco.IsAssigned;
            var curComp = ServiceLocator.GetInstance<INavigationCmc>().CurrentCompany;
            // A null current company skips the check and keeps the poco's IsAssigned value.
            if (curComp != null && curComp.CompanyTemplateId == Id)
            {
                IsAssign = true;
            }

            // Only switches the flag on; a false poco value never clears it.
            if (poco.IsOldTemplate)
            {
                IsOldTemplate = true;
            }
        }

        /// <summary>
        /// Returns the associated poco to interact with the intrnal properties
        /// </summary>
        /// <returns>CompanyStructureNameTemplatePoco</returns>
        public CompanyStructureNameTemplatePoco GetPoco()
        {
            // Returns the same poco given to Initialize, including any SourceYear written there.
            return _Poco;
        }

        /// <summary>
        /// Method to create GroupingName from enum and localization
        /// </summary>
        public void Convert()
        {
            string fNameRes = string.Empty;
            string sEnumType = string.Empty;

            if (_IsDeleted)
            {
                // A deleted state wins over the original/user-defined choice; code 3 picks the
                // "Muster" variant.
                sEnumType = Original == 3 ? "DeletedMuster" : "Deleted";
            }
            else
            {
                sEnumType = Original == 3 ? "Muster" : IsOriginal ? "Original" : "UserDefined";
            }

            // Example: type Office, deleted, Original 3 gives
            // "CompanyTemplateType_Office_DeletedMuster_Text", looked up in
            // CompanyTemplateSelectionResource.
            fNameRes = "{0}_{1}_{2}_Text".FormatWith(TemplateStructureType.GetType().Name, TemplateStructureType.ToString(), sEnumType);
            this.GroupingName = LocalizedResourceProvider.GetString(fNameRes, typeof(CompanyTemplateSelectionResource).FullName);
        }
    }
}
