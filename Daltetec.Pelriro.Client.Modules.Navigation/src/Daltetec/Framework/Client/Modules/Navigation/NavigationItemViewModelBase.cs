/*
 * Wraps one DocumentPoco as a tree node. InizializeDocumentProperties stores the poco and the
 * owning container and derives Title and the icon resource keys. OrderId, IdFilterGroup and
 * ReleaseType read and write the poco directly, so they need a poco to be set. IsSelectedInTree
 * keeps the container's SelectedItem in step. Leaving edit mode with a changed title renames the
 * entry through INavigationCmc, and derived classes supply the fallback icon.
 */
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
    /// <summary>
    /// Basis eines Knotens im Navigationsbaum (Register oder Dokument). Der Knoten zeigt einen DocumentPoco,
    /// hängt unter einem Register (Parent) und gehört zu einem Navigationscontainer.
    /// </summary>
    public abstract class NavigationItemViewModelBase : TitledViewModelBase
    {
        private DocumentPoco _DocumentPoco;
        private RegisterViewModelBase _Parent;
        private bool _IsSelectedInTree;
        private bool _IsInEditMode;
        private object _OverlayIcon1;
        private object _OverlayIcon2;
        private object _OverlayIcon3;

        protected NavigationItemViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        /// <summary>
        /// Key tolerates a null poco, but OrderId, IdFilterGroup and ReleaseType dereference it
        /// without a check.
        /// </summary>
        public DocumentPoco DocumentPoco
        {
            get { return _DocumentPoco; }
            set
            {
                if (_DocumentPoco != value)
                {
                    _DocumentPoco = value;
                    RaisePropertyChanged(() => DocumentPoco);
                }
            }
        }

        public RegisterViewModelBase Parent
        {
            get { return _Parent; }
            set
            {
                if (_Parent != value)
                {
                    _Parent = value;
                    RaisePropertyChanged(() => Parent);
                }
            }
        }

        public NavigationContainerViewModelBase NavigationItemContainerViewModel { get; set; }

        /// <summary>
        /// Schlüssel des Knotens für gespeicherte Einstellungen: die Id des Eintrags der Ordnerstruktur.
        /// </summary>
        public string Key
        {
            // For example, an entry whose IdFolderStructure is a Guid yields that Guid's string
            // form, and a node without a poco yields null.
            get { return DocumentPoco == null ? null : DocumentPoco.IdFolderStructure.ToString(); }
        }

        public int OrderId
        {
            get { return DocumentPoco.OrderId; }
            set
            {
                // Writes into the shared poco, so every node built for the same poco, such as one
                // made by RegisterViewModelBase.CreateCopy, sees the new value.
                if (DocumentPoco.OrderId != value)
                {
                    DocumentPoco.OrderId = value;
                    RaisePropertyChanged(() => OrderId);
                }
            }
        }

        public System.Guid IdFilterGroup
        {
            get { return DocumentPoco.IdFilterGroup; }
        }

        public ReleaseType ReleaseType
        {
            get { return DocumentPoco.ReleaseType; }
            set
            {
                if (DocumentPoco.ReleaseType != value)
                {
                    DocumentPoco.ReleaseType = value;
                    RaisePropertyChanged(() => ReleaseType);
                }
            }
        }

        /// <summary>
        /// Der im Baum ausgewählte Knoten ist zugleich das SelectedItem des Containers.
        /// </summary>
        public bool IsSelectedInTree
        {
            get { return _IsSelectedInTree; }
            set
            {
                // Deselecting clears the container's SelectedItem only if it still points at this
                // node. This way, unselecting the old node after a new one was chosen does not
                // wipe the new selection.
                if (_IsSelectedInTree != value)
                {
                    _IsSelectedInTree = value;
                    if (NavigationItemContainerViewModel != null)
                    {
                        if (value)
                        {
                            NavigationItemContainerViewModel.SelectedItem = this;
                        }
                        else if (NavigationItemContainerViewModel.SelectedItem == this)
                        {
                            NavigationItemContainerViewModel.SelectedItem = null;
                        }
                    }

                    RaisePropertyChanged(() => IsSelectedInTree);
                }
            }
        }

        /// <summary>
        /// Beim Verlassen des Bearbeitungsmodus wird ein geänderter Titel als neuer Name gespeichert.
        /// </summary>
        public bool IsInEditMode
        {
            get { return _IsInEditMode; }
            set
            {
                if (_IsInEditMode != value)
                {
                    _IsInEditMode = value;
                    // Saves only when edit mode is left, the title is not empty, and it differs
                    // from DocumentName; an emptied title is not saved.
                    if (!value && DocumentPoco != null && !string.IsNullOrEmpty(Title) && Title != DocumentPoco.DocumentName)
                    {
                        // Renames through the INavigationCmc resolved from the ServiceLocator, not
                        // through the container's NavigationCmc property.
                        ServiceLocator.GetInstance<INavigationCmc>().ChangeDocumentTitle(DocumentPoco, Title);
                    }

                    RaisePropertyChanged(() => IsInEditMode);
                }
            }
        }

        public object OverlayIcon1
        {
            get { return _OverlayIcon1; }
            // All three overlay setters raise the notification even when the value is unchanged.
            set { _OverlayIcon1 = value; RaisePropertyChanged(() => OverlayIcon1); }
        }

        public object OverlayIcon2
        {
            get { return _OverlayIcon2; }
            set { _OverlayIcon2 = value; RaisePropertyChanged(() => OverlayIcon2); }
        }

        public object OverlayIcon3
        {
            get { return _OverlayIcon3; }
            set { _OverlayIcon3 = value; RaisePropertyChanged(() => OverlayIcon3); }
        }

        /// <summary>
        /// Übernimmt den Eintrag: Titel (Name oder lokalisierter Vorlagentitel) und Symbol (der Vorlage oder das Standardsymbol).
        /// </summary>
        public virtual void InizializeDocumentProperties(CancellationToken token, IDocument document, NavigationContainerViewModelBase navigationItemContainerViewModel)
        {
            // The document must be a DocumentPoco or the cast throws. The poco and container are
            // stored before the cancellation check, so a cancelled node has them but no title or
            // icon.
            DocumentPoco = (DocumentPoco)document;
            NavigationItemContainerViewModel = navigationItemContainerViewModel;
            if (token.IsCancellationRequested)
            {
                return;
            }

            // The template title is used only when the name is empty and a template exists. For
            // example, an empty name with a template yields GetTitle of that template, while an
            // empty name without a template yields that empty name.
            Title = !string.IsNullOrEmpty(DocumentPoco.DocumentName) || DocumentPoco.DocumentTemplate == null
                ? DocumentPoco.DocumentName
                : DocumentPoco.DocumentTemplate.GetTitle(ServiceLocator);

            DocumentTemplatePoco template = DocumentPoco.DocumentTemplate;
            // An icon from the template needs both its resource key and resource name; otherwise
            // the derived class sets the default keys.
            if (template != null && !string.IsNullOrEmpty(template.ResxKeyImage) && !string.IsNullOrEmpty(template.ResxNameImage))
            {
                LocalizedPropertyContainer.SetResourceKeys(() => Icon, template.ResxKeyImage, template.ResxNameImage);
            }
            else
            {
                SetDefaultIconKeys();
            }
        }

        protected abstract void SetDefaultIconKeys();
    }
}
