/*
 * Edits the name of a link entry in a properties dialog. SetupAsync takes the link's
 * DocumentViewModel from SetupParameter and copies its document and title. Saving is possible once
 * setup has run and the name is not blank. A changed name is sent through the link's own
 * navigation cache before the tree title is updated.
 */
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Dialog "NavigationModuleLinkProperiesView" des ShowPropertiesCommand für eine Verknüpfung in der Freigabe: zeigt
    /// den Eintrag (Name, Originaldokument, Besitzer) der DocumentViewModel des SetupParameters; OK speichert einen
    /// geänderten Namen im Baum und beim Server.
    /// </summary>
    public class LinkPropertiesViewModel : TitledViewModelBase, ISetupTeardown
    {
        private DocumentViewModel _Link;
        private DocumentPoco _DocumentPoco;
        private string _Name;

        public LinkPropertiesViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            this.SetTitleResourceKeys("ContextMenu_Properties", typeof(NavigationResourceStrings).FullName);
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// Der Eintrag der Verknüpfung (Originaldokument und Besitzer der Freigabe).
        /// </summary>
        public DocumentPoco DocumentPoco
        {
            get { return _DocumentPoco; }
            private set
            {
                if (_DocumentPoco != value)
                {
                    _DocumentPoco = value;
                    RaisePropertyChanged(() => DocumentPoco);
                }
            }
        }

        #region ISetupTeardown

        public object SetupParameter { get; set; }

        public Task SetupAsync()
        {
            // SetupParameter must hold a DocumentViewModel before SetupAsync runs, because any
            // other type throws here. Name starts from the tree title, not from DocumentName.
            _Link = (DocumentViewModel)SetupParameter;
            DocumentPoco = _Link.DocumentPoco;
            Name = _Link.Title;
            return Task.FromResult(true);
        }

        public Task TeardownAsync()
        {
            return Task.FromResult(true);
        }

        #endregion

        protected override bool InternalCanSave(object parameter)
        {
            // True only after SetupAsync has set the link and while Name has non-blank text.
            return _Link != null && !string.IsNullOrWhiteSpace(Name);
        }

        protected override void InternalSave(object parameter)
        {
            // The trimmed name is compared with the stored DocumentName. Added spaces alone or an
            // unchanged name cause no server call: " Report" against "Report" changes nothing.
            var name = Name.Trim();
            if (name != _Link.DocumentPoco.DocumentName)
            {
                // Der Cache des Fensters, zu dem die Verknüpfung gehört.
                _Link.ServiceLocator.GetInstance<INavigationCmc>().ChangeDocumentTitle(_Link.DocumentPoco, name);
                // The tree title is set only after ChangeDocumentTitle returns, so if that call
                // throws, the title stays as it was.
                _Link.Title = name;
            }

            base.InternalSave(parameter);
        }
    }
}
