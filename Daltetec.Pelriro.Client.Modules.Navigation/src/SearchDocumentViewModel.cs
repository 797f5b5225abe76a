/*
 * Search dialog view model that re-runs a navigation search whenever the search text or one of its
 * two options changes. DoSearch empties Results and then asks the NavigationSearchManager for
 * results one at a time until it returns null, wrapping each in a SearchResultViewModel. Choosing
 * a result stores that result's navigation item as SelectedObject, and saving is enabled only
 * while such an item is selected.
 */
using System;
using Daltetec.Framework.Client.Core.Infrastructure;
using System.Collections.ObjectModel;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class SearchDocumentViewModel : TitledViewModelBase, ISelectedObject
    {
        private NavigationSearchManager _SearchManager;

        private bool _IsFullNameSearch;
        private bool _IsCaseSensitive;
        private string _SearchString;
        private ObservableCollection<SearchResultViewModel> _Results;
        /// <summary>
        /// Holds the navigation item behind the chosen result, not the result itself.
        /// </summary>
        private NavigationItemViewModelBase _SelectedObject;

        public bool IsFullNameSearch
        {
            get
            {
                return _IsFullNameSearch;
            }
            set
            {
                if (_IsFullNameSearch != value)
                {
                    _IsFullNameSearch = value;
                    // The search runs before PropertyChanged is raised, so listeners already see
                    // Results refreshed for the new option.
                    this.DoSearch();
                    this.RaisePropertyChanged(() => this.IsFullNameSearch);
                }
            }
        }

        public bool IsCaseSensitive
        {
            get
            {
                return _IsCaseSensitive;
            }
            set
            {
                if (_IsCaseSensitive != value)
                {
                    _IsCaseSensitive = value;
                    this.DoSearch();
                    this.RaisePropertyChanged(() => this.IsCaseSensitive);
                }
            }
        }

        public String SearchString
        {
            get
            {
                return _SearchString;
            }
            set
            {
                // string != compares the text, so setting identical text again starts no new
                // search.
                if (_SearchString != value)
                {
                    _SearchString = value;
                    this.DoSearch();
                    this.RaisePropertyChanged(() => this.SearchString);
                }
            }
        }

        public ObservableCollection<SearchResultViewModel> Results
        {
            get
            {
                return _Results;
            }
            set
            {
                if (_Results != value)
                {
                    _Results = value;
                    this.RaisePropertyChanged(() => this.Results);
                }
            }
        }



        #region ISelectedObject
        public object SelectedObject
        {
            get
            {
                return _SelectedObject;
            }
            set
            {
                // Any non-null value must be a SearchResultViewModel or the cast throws. Reading
                // SelectedObject back returns that result's NavigationItemViewModel, not the value
                // that was set.
                _SelectedObject = (value != null) ? ((SearchResultViewModel)value).NavigationItemViewModel : null;
            }
        }
        #endregion



        public SearchDocumentViewModel(IServiceLocator serviceLocator)
            :base(serviceLocator)
        {
            _SearchManager = serviceLocator.GetInstance<NavigationSearchManager>();
            // Results must exist before any setter runs, because DoSearch clears it first.
            this.Results = new ObservableCollection<SearchResultViewModel>();
        }

        protected override bool InternalCanSave(object parameter)
        {
            // Also false when the chosen result carried no navigation item, because the setter
            // stores only that item.
            return (this.SelectedObject != null);
        }

        protected override void InternalSave(object parameter)
        {
            base.InternalSave(parameter);
        }

        private void DoSearch()
        {
            Results.Clear();
            // Every call passes the same three values, and the loop ends only when FindNextResult
            // returns null.
            var nextItem = _SearchManager.FindNextResult(_SearchString, _IsCaseSensitive, _IsFullNameSearch);

            while (nextItem != null)
            {
                // A new SearchResultViewModel is resolved from the service locator for each match.
                var rsvm = base.ServiceLocator.GetInstance<SearchResultViewModel>();
                rsvm.SetNavigationItem(nextItem);

                this.Results.Add(rsvm);

                nextItem = _SearchManager.FindNextResult(_SearchString, _IsCaseSensitive, _IsFullNameSearch);
            }

        }        

    }
}
