/*
 * Presents one recently opened company in the recent list, with title, address subtitle, icon and
 * pin state taken from a RecentCompanySettingsPoco. Parameterize hands the poco to the base class,
 * which runs UpdateViewModel. A pin change is written back to the poco and then reported to the
 * recent-items service. Documents and SelectedDocument hold this company's RecentDocumentViewModel
 * rows, which refer back to this view model as their Owner.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using System.Collections.ObjectModel;
using System.Text;

namespace Daltetec.Pelriro.Client.Modules.Navigation.RecentDocuments
{
    public class RecentCompanyViewModel : RecentItemViewModelBase
    {
        private RecentDocumentViewModel _SelectedDocument;

        /// <summary>
        /// Casts Poco; a poco of any other type throws InvalidCastException.
        /// </summary>
        public RecentCompanySettingsPoco TypedPoco
        {
            get { return (RecentCompanySettingsPoco)Poco; }
        }

        private ObservableCollection<RecentDocumentViewModel> _Documents = new ObservableCollection<RecentDocumentViewModel>();

        public RecentCompanyViewModel(IServiceLocator serviceLocator, IRecentDocumentItemCmc recentDocumentItemCmc)
            : base(serviceLocator, recentDocumentItemCmc)
        { }

        public void Parameterize(RecentSettingsItemPocoBase poco)
        {
            base.Parametrize(poco);
        }

        /// <summary>
        /// component property for RecentDocumentViewModel
        /// </summary>
        /// <see cref="RecentDocumentViewModel"/>
        public RecentDocumentViewModel SelectedDocument
        {
            get { return _SelectedDocument; }
            set
            {
                if (_SelectedDocument != value)
                {
                    _SelectedDocument = value;
                    RaisePropertyChanged(() => SelectedDocument);
                }
            }
        }

        /// <summary>
        /// collection to get the RecentDocumentViewModels
        /// </summary>
        /// <see cref="RecentDocumentViewModel"/>
        public ObservableCollection<RecentDocumentViewModel> Documents
        {
            get { return _Documents; }
            set
            {
                if (_Documents != value)
                {
                    _Documents = value;
                    RaisePropertyChanged(() => Documents);
                }
            }
        }

        /// <summary>
        /// updates all the titles and icons
        /// </summary>
        public override void UpdateViewModel()
        {
            base.UpdateViewModel();

            // The base pin sync has already run before this guard, so a poco without a company
            // keeps its pin state but gets no title.
            if (TypedPoco == null || TypedPoco.Company == null) { return; }

            Date = TypedPoco.OpenedAt;

            // Company number 0 leaves out the bracketed number. Example: name "N" with number 42
            // gives "N (42) - " followed by Date in current-culture format; with number 0 it gives
            // "N - " followed by the date.
            if (TypedPoco.Company.CompanyNumber == 0)
            {
                LocalizedPropertyContainer.SetCustomValue(() => Title, TypedPoco.Company.Name + " - " + Date.ToString());
            }
            else
            {
                LocalizedPropertyContainer.SetCustomValue(
                    () => Title,
                    TypedPoco.Company.Name + " (" + TypedPoco.Company.CompanyNumber.ToString() + ") - " + Date.ToString());
            }

            // For person companies, or when no address is present, SubTitle is left unchanged.
            if (TypedPoco.Company.CompanyType != Daltetec.Framework.Shared.Core.BusinessEntities.CompanyType.Person && TypedPoco.AddressPoco != null)
            {
                StringBuilder sbAdress = new StringBuilder();
                Append(sbAdress, TypedPoco.AddressPoco.Street, false);

                // The comma is added only when a street exists and a postcode or village also
                // exists. Example: street "S", postcode "P", village "V" gives "S, P V"; postcode
                // "P" and village "V" alone give "P V".
                if (TypedPoco.AddressPoco.Postcode.IsNullOrEmpty() == false || TypedPoco.AddressPoco.Village.IsNullOrEmpty() == false)
                {
                    if (sbAdress.Length > 0)
                    {
                        sbAdress.Append(",");
                    }

                    Append(sbAdress, TypedPoco.AddressPoco.Postcode, sbAdress.Length > 0);
                    Append(sbAdress, TypedPoco.AddressPoco.Village, sbAdress.Length > 0);
                }

                LocalizedPropertyContainer.SetCustomValue(() => SubTitle, sbAdress.ToString());
            }

            LocalizedPropertyContainer.SetResourceKeys(() => Icon, "AkteOeffnen_Icon", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");
        }

        /// <summary>
        /// Skips null or empty values and adds a leading space only when asked, so separators never
        /// double up.
        /// </summary>
        private void Append(StringBuilder sbAdress, string value, bool appendPreSpace)
        {
            if (value.IsNullOrEmpty())
                return;

            if (appendPreSpace)
            {
                sbAdress.Append(" ");
            }

            sbAdress.Append(value);
        }

        /// <summary>
        /// This also fires during Parametrize when the poco is pinned, because the base setter sees
        /// a change from the default false.
        /// </summary>
        protected override void OnIsPinnedChanged()
        {
            base.OnIsPinnedChanged();
            if (TypedPoco != null)
            {
                RecentDocumentItemCmc.AddOrUpdateCompany(TypedPoco.Company, false);
            }
        }
    }
}
