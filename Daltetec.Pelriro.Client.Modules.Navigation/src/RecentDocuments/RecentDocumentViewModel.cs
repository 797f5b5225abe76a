/*
 * Presents one recently opened document under its company, with title, year subtitle, icon and pin
 * state read from a RecentDocumentSettingsPoco. Parameterize runs the base update first and sets
 * Owner only afterwards, and the pin handling depends on that order. A pin change goes to the poco
 * and, once an owner is known, to the recent-items service together with the owner's company.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using System;

namespace Daltetec.Pelriro.Client.Modules.Navigation.RecentDocuments
{
    public class RecentDocumentViewModel : RecentItemViewModelBase
    {
        private DocumentPoco _Document;

        private RecentCompanyViewModel _Owner;

        /// <summary>
        /// Throws InvalidCastException if Poco is of another type.
        /// </summary>
        public RecentDocumentSettingsPoco TypedPoco
        {
            get { return (RecentDocumentSettingsPoco)Poco; }
        }

        public RecentDocumentViewModel(IServiceLocator serviceLocator, IRecentDocumentItemCmc recentDocumentItemCmc)
            : base(serviceLocator, recentDocumentItemCmc)
        { }

        public void Parameterize(RecentSettingsItemPocoBase poco, RecentCompanyViewModel owner)
        {
            base.Parametrize(poco);
            Owner = owner;
        }

        /// <summary>
        /// component property DocumentPoco
        /// </summary>
        /// <see cref="DocumentPoco"/>
        public DocumentPoco Document
        {
            get { return _Document; }
            set
            {
                if (_Document != value)
                {
                    _Document = value;
                    RaisePropertyChanged(() => Document);
                }
            }
        }

        /// <summary>
        /// component property Owner
        /// </summary>
        /// <see cref="RecentCompanyViewModel"/>
        public RecentCompanyViewModel Owner
        {
            get { return _Owner; }
            set
            {
                if (_Owner != value)
                {
                    _Owner = value;
                    RaisePropertyChanged(() => Owner);
                }
            }
        }

        /// <summary>
        /// sets the titles and icons
        /// </summary>
        public override void UpdateViewModel()
        {
            base.UpdateViewModel();

            // Document is copied before the null check, so a poco without a document clears any
            // document shown before.
            Document = TypedPoco.Document;

            if (TypedPoco.Document == null) { return; }

            // The opening time is preferred; an OpenedAt that was never set (default) falls back
            // to ChangedAt.
            Date = Document.OpenedAt != default(DateTime) ? Document.OpenedAt : Document.ChangedAt;

            LocalizedPropertyContainer.SetCustomValue(() => Title, Document.DocumentName + " - " + Date.ToString());

            // Calendar year 0 marks a year-independent document, which shows a localized text
            // instead of a number.
            if (Document.CalendarYear == 0)
            {
                LocalizedPropertyContainer.SetResourceKeys(() => SubTitle, "Jahresunabhaengig", "Daltetec.Pelriro.Client.Modules.Startup.NavigationResources");
            }
            else
            {
                LocalizedPropertyContainer.SetCustomValue(() => SubTitle, Document.CalendarYear.ToString());
            }

            LocalizedPropertyContainer.SetResourceKeys(() => Icon, "DokumentOeffnen_Icon", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");
        }

        /// <summary>
        /// Owner is still null while Parametrize syncs the pin state from the poco, so loading a
        /// pinned poco does not call AddOrUpdateDocument; only later pin changes do.
        /// </summary>
        protected override void OnIsPinnedChanged()
        {
            base.OnIsPinnedChanged();
            if (Owner != null)
            {
                RecentDocumentItemCmc.AddOrUpdateDocument(Owner.TypedPoco.Company, TypedPoco.Document, true);
            }
        }
    }
}
