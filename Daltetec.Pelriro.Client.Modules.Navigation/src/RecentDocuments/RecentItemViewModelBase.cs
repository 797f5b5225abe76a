/*
 * Common base of the recent-company and recent-document rows. It holds the settings poco, the
 * recent-items service and the shared bindable state: subtitle, pin, date and selection.
 * Parametrize stores the poco and calls the overridable UpdateViewModel, whose base part copies
 * the poco's pin flag into IsPinned. Setting IsPinned calls OnIsPinnedChanged before the change
 * notification, and the base hook writes the flag back to the poco, so poco and view model stay in
 * step.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using System;
using System.Linq.Expressions;

namespace Daltetec.Pelriro.Client.Modules.Navigation.RecentDocuments
{
    public abstract class RecentItemViewModelBase : LocalizedViewModel, ISelectableItem
    {
        public RecentSettingsItemPocoBase Poco { get; set; }

        protected IRecentDocumentItemCmc RecentDocumentItemCmc { get; private set; }

        protected RecentItemViewModelBase(IServiceLocator serviceLocator, IRecentDocumentItemCmc recentDocumentItemCmc)
            : base(serviceLocator.GetInstance<Daltetec.Framework.Shared.Core.SharedFunctions.ILocalizedResourceProvider>())
        {
            RecentDocumentItemCmc = recentDocumentItemCmc;
        }

        protected void Parametrize(RecentSettingsItemPocoBase poco)
        {
            Poco = poco;
            UpdateViewModel();
        }

        public string SubTitle
        {
            get { return LocalizedPropertyContainer.GetValue(() => SubTitle); }
            set
            {
                // Empty strings are stored as null, so a blank subtitle and a missing one look the
                // same to the container.
                LocalizedPropertyContainer.SetValue(() => SubTitle, (string.IsNullOrEmpty(value) ? null : value));
            }
        }

        private bool _IsPinned;
        public bool IsPinned
        {
            get { return _IsPinned; }
            // Poco must be set before IsPinned changes, because OnIsPinnedChanged writes to it
            // without a check.
            set
            {
                if (_IsPinned != value)
                {
                    _IsPinned = value;
                    // Subclass hooks run before listeners hear of the change, so bindings see a
                    // poco that is already updated.
                    OnIsPinnedChanged();
                    RaisePropertyChanged(() => IsPinned);
                }
            }
        }

        private DateTime _Date;
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                {
                    _Date = value;
                    RaisePropertyChanged(() => Date);
                }
            }
        }

        /// <summary>
        /// Rows are selectable unless a caller turns this off.
        /// </summary>
        private bool _IsSelectable = true;
        public bool IsSelectable
        {
            get { return _IsSelectable; }
            set
            {
                if (_IsSelectable != value)
                {
                    _IsSelectable = value;
                    RaisePropertyChanged(() => IsSelectable);
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        public virtual void UpdateViewModel()
        {
            // Without a poco the pin state keeps its current value.
            if (Poco != null)
            {
                IsPinned = Poco.IsPinned;
            }
        }

        protected virtual void OnIsPinnedChanged()
        {
            Poco.IsPinned = _IsPinned;
        }
    }
}
