// Stand-in for the legacy VB business-application module of the host (Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB):
// the module registers its initializer and its document application (see DocumentApplication.cs) under its name; the
// initializer turns dropped files into correspondence entries (template key 1 of application 2005, one document per
// file with the file as its settings) and records the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class LegacyVbModule : IModule
    {
        public const string ModuleName = "Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB";

        private readonly IUnityContainer _Container;

        public LegacyVbModule(IUnityContainer container)
        {
            _Container = container;
        }

        public void Initialize()
        {
            _Container.RegisterType<IBusinessApplicationInitializer, LegacyBusinessApplicationInitializer>(ModuleName, new ContainerControlledLifetimeManager());
            _Container.RegisterType<IViewModel, LegacyDocumentApplicationViewModel>(ModuleName);
        }
    }

    public class LegacyBusinessApplicationInitializer : ILegacyBusinessApplicationInitializer
    {
        /// <summary>Anwendung und Vorlage des Schriftverkehrs.</summary>
        public static readonly Guid CorrespondenceApplicationId = new Guid(2005, 0, 0, new byte[8]);

        public LegacyBusinessApplicationInitializer()
        {
            Actions = new List<string>();
        }

        /// <summary>Was die Fachanwendung getan hätte (Recherchen, Aktionen, Jahresvorträge).</summary>
        public List<string> Actions { get; private set; }

        public IEnumerable<CreateDocumentParameters> GetDocumentParametersForCorrespondance(IEnumerable<string> files, DocumentPoco parentRegister)
        {
            return GetDocumentParametersForCorrespondance(files, parentRegister, true);
        }

        public IEnumerable<CreateDocumentParameters> GetDocumentParametersForCorrespondance(IEnumerable<string> files, DocumentPoco parentRegister, bool copyFiles)
        {
            return files.Select(file => new CreateDocumentParameters
            {
                ApplicationId = CorrespondenceApplicationId,
                DocumentTemplateKey = 1,
                DocumentName = Path.GetFileName(file),
                CalendarYear = parentRegister.CalendarYear,
                DocumentLocation = DocumentLocation.Inside,
                FolderStructureType = copyFiles ? FolderStructureType.Document : FolderStructureType.ExternallyLinked,
                DocumentSettings = file
            }).ToList();
        }

        public void InformDocumentOfYearForward(DocumentPoco documentPoco, int oldDocumentId, int oldYear)
        {
            Actions.Add("Jahresvortrag " + documentPoco.DocumentName + " aus " + oldYear);
        }

        public void DoArchivRecherche(IBusinessApplicationViewModel docuwareInstance, DocumentPoco recherchePoco)
        {
            Actions.Add("Archivrecherche " + recherchePoco.DocumentName);
        }

        public string DoCustomAction(IBusinessApplicationViewModel documentInstance, string action, string properties)
        {
            Actions.Add(action);
            return string.Empty;
        }

        public void Initialize(IDocument document, int calendarYear, object payload)
        {
        }

        public bool Copy(IDocument sourceDocument, IDocument newDocument)
        {
            return true;
        }
    }
}
