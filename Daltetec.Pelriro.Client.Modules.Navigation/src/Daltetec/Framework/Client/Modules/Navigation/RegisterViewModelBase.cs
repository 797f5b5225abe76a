using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
    /// <summary>
    /// Knoten des Navigationsbaums, der weitere Knoten enthält (Jahr, Register, Ordner).
    /// </summary>
    public abstract class RegisterViewModelBase : NavigationItemViewModelBase
    {
        private readonly ObservableCollection<NavigationItemViewModelBase> _Items = new ObservableCollection<NavigationItemViewModelBase>();
        private bool _IsExpanded;

        protected RegisterViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public ObservableCollection<NavigationItemViewModelBase> Items
        {
            get { return _Items; }
        }

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    _IsExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                }
            }
        }

        /// <summary>
        /// True für Register der Aktenstruktur, in die Dokumente und Register angelegt werden können.
        /// </summary>
        public bool IsRegister
        {
            get
            {
                return DocumentPoco != null && DocumentPoco.FolderStructureType.EqualsAny(
                    FolderStructureType.Register, FolderStructureType.FolderStructureRegister, FolderStructureType.DocumentRegister,
                    FolderStructureType.Folder, FolderStructureType.SubFolder, FolderStructureType.Group);
            }
        }

        /// <summary>
        /// Ein neuer, leerer Knoten gleicher Art für denselben Eintrag (z.B. als Gruppenknoten einer Filtergruppe).
        /// </summary>
        public RegisterViewModelBase CreateCopy()
        {
            var copy = (RegisterViewModelBase)ServiceLocator.GetInstance(GetType());
            copy.InizializeDocumentProperties(CancellationToken.None, DocumentPoco, NavigationItemContainerViewModel);
            copy.Parent = Parent;
            return copy;
        }
    }
}
