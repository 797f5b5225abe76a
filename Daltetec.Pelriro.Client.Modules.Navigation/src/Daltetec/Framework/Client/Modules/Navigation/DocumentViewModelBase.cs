using System;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
    /// <summary>
    /// Knoten des Navigationsbaums für ein Dokument, das eine Fachanwendung (Modul der Vorlage) öffnet.
    /// </summary>
    public abstract class DocumentViewModelBase : NavigationItemViewModelBase
    {
        protected DocumentViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public string ModuleName
        {
            get { return DocumentPoco.DocumentTemplate == null ? null : DocumentPoco.DocumentTemplate.ModuleName; }
        }

        /// <summary>
        /// Id der Ansicht des Dokuments: die Id des Eintrags der Ordnerstruktur.
        /// </summary>
        public Guid IdDocument
        {
            get { return DocumentPoco.IdFolderStructure; }
        }

        public abstract ICommand OpenCommand { get; }
    }
}
