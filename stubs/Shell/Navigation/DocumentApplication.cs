// Stand-in for the host's document applications: the business-application modules that document templates name
// (Bilanz, Kontenblatt, Umsatzsteuer, Freigabe, Datenschutz, the legacy VB applications). Each module of the shell's
// catalog registers its view model under its module name. The view model opens the document it is handed (the
// DocumentPoco of its container) and records what the navigation asks of it: print, preview, send, properties,
// delete, close.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class DocumentApplicationModule : IModule
    {
        private readonly IUnityContainer _Container;
        private readonly string _ModuleName;

        public DocumentApplicationModule(IUnityContainer container, string moduleName)
        {
            _Container = container;
            _ModuleName = moduleName;
        }

        public void Initialize()
        {
            _Container.RegisterType<IViewModel, DocumentApplicationViewModel>(_ModuleName);
        }
    }

    public class DocumentApplicationViewModel : BusinessApplicationViewModelBase
    {
        public DocumentApplicationViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            Actions = new List<string>();
            PrintCommand = Record("Drucken");
            PrintPreviewCommand = Record("Druckvorschau");
        }

        /// <summary>Was die Navigation von der Anwendung verlangt hat.</summary>
        public List<string> Actions { get; private set; }

        public override bool CanOpen()
        {
            OpenDocument();
            return true;
        }

        /// <summary>Öffnet das Dokument, das der Kontainer der Anwendung hält.</summary>
        protected void OpenDocument()
        {
            DocumentPoco = ServiceLocator.GetInstance<DocumentPoco>();
            Title = DocumentPoco.DocumentName;
        }

        protected override void Teardown()
        {
            Actions.Add("Schließen");
            base.Teardown();
        }

        protected ICommand Record(string action)
        {
            return new RelayCommand(ServiceLocator, parameter => Actions.Add(parameter == null ? action : action + " " + parameter));
        }
    }

    public class LegacyDocumentApplicationViewModel : DocumentApplicationViewModel, ILegacyBusinessApplicationViewModel
    {
        public LegacyDocumentApplicationViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            PrintDocumentCommand = Record("Drucken");
            SendToArchiveCommand = Record("Archiv");
            SendToPdfCommand = Record("PDF");
            SendToAocDocsCommand = Record("AOC-Dokumente");
            SendToEMailCommand = Record("E-Mail");
        }

        public ICommand PrintDocumentCommand { get; private set; }

        public ICommand SendToArchiveCommand { get; private set; }

        public ICommand SendToPdfCommand { get; private set; }

        public ICommand SendToAocDocsCommand { get; private set; }

        public ICommand SendToEMailCommand { get; private set; }

        public bool BuildUp()
        {
            return CanOpen();
        }

        public void ViewReady()
        {
        }

        public void ShowProperties()
        {
            Actions.Add("Eigenschaften");
        }

        public bool Delete()
        {
            OpenDocument();
            Actions.Add("Löschen");
            return true;
        }

        public ReadOnlyCollection<string> GetWindowlessMessages()
        {
            return new ReadOnlyCollection<string>(new List<string>());
        }

        public void SetWindowless()
        {
        }
    }
}
