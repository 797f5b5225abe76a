/*
 * Builds one search-result row from a navigation item. SetNavigationItem stores the item, then
 * fills Title, DocumentTemplateName and DocumentPath from the item's document data and its chain
 * of parents. Each of the three string properties raises change notification only when its value
 * actually differs. SetNavigationItem must run before the path helper, because GetDocumentPath
 * reads the stored item.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class SearchResultViewModel : ViewModelBase
    {
        private string _Title;
        private string _DocumentTemplateName;
        private string _DocumentPath;

        /// <summary>
        /// Set only through SetNavigationItem; stays null until that is called.
        /// </summary>
        internal NavigationItemViewModelBase NavigationItemViewModel { get; private set; }

        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public string DocumentTemplateName
        {
            get { return _DocumentTemplateName; }
            set
            {
                if (_DocumentTemplateName != value)
                {
                    _DocumentTemplateName = value;
                    RaisePropertyChanged(() => DocumentTemplateName);
                }
            }
        }

        public string DocumentPath
        {
            get { return _DocumentPath; }
            set
            {
                if (_DocumentPath != value)
                {
                    _DocumentPath = value;
                    RaisePropertyChanged(() => DocumentPath);
                }
            }
        }

        public SearchResultViewModel(IServiceLocator sl)
            : base(sl)
        { }

        /// <summary>
        /// The item's DocumentPoco and its DocumentTemplate are dereferenced without checks, so
        /// both must be present.
        /// </summary>
        public void SetNavigationItem(NavigationItemViewModelBase navigationItem)
        {
            NavigationItemViewModel = navigationItem;
            this.Title = NavigationItemViewModel.DocumentPoco.DocumentName;
            var templateName = String.Empty;

            // With a resource key the localized template title is shown; without one the document
            // name doubles as the template name.
            if (NavigationItemViewModel.DocumentPoco.DocumentTemplate.ResxKeyTitle != null)
            { templateName = LocalizedResourceProvider.GetString(NavigationItemViewModel.DocumentPoco.DocumentTemplate.ResxKeyTitle, NavigationItemViewModel.DocumentPoco.DocumentTemplate.ResxNameTitle); }
            else
            { templateName = NavigationItemViewModel.DocumentPoco.DocumentName; }

            // A lookup result containing ¿ is discarded, and the document name is shown instead.
            if (templateName.Contains("¿"))
            {
                templateName = NavigationItemViewModel.DocumentPoco.DocumentName;
            }

            this.DocumentTemplateName = templateName;
            this.DocumentPath = this.GetDocumentPath();
        }

        /// <summary>
        /// Walks up from the item's parent, prepending "\name" for each ancestor, and stops before
        /// the topmost node (the one without a parent). Example: root → A → B → item gives "\A"
        /// inserted before "\B", so "\A\B"; an item directly below the root gives an empty string.
        /// </summary>
        private string GetDocumentPath()
        {
            StringBuilder sb = new StringBuilder();
            for (RegisterViewModelBase parent = this.NavigationItemViewModel.Parent; parent.Parent != null; parent = parent.Parent)
            {
                sb.Insert(0, String.Format(@"\{0}", parent.DocumentPoco.DocumentName));
            }
            return sb.ToString();
        }
    }
}
