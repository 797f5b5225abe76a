using System;
using System.Collections.Generic;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Dienst des Anwendungsservers für die Ordnerstruktur (Navigation) eines Mandanten.
    /// </summary>
    [ServiceContract]
    public interface INavigationService
    {
        [OperationContract]
        string GetModuleNameByAppId(int applicationId);

        /// <summary>
        /// Die Einträge der Jahre (und die jahresunabhängigen) flach, jeder mit IdParentFolderStructure; die Wurzel hat die leere Id.
        /// </summary>
        [OperationContract]
        List<DocumentPoco> GetFolderStructure(Guid idCompany, List<int> years);

        /// <summary>
        /// Speichert einen Eintrag (IdParentFolderStructure ist der Vater) und gibt seine Id zurück; neue Einträge bekommen eine neue.
        /// </summary>
        [OperationContract]
        Guid PersistFolderStructureEntry(Guid idCompany, DocumentPoco entry, PersistAction action);

        [OperationContract]
        DocumentTemplatePoco GetDocumentTemplate(Guid applicationId, int documentTemplateKey);

        [OperationContract]
        List<FilterGroupPocoOld> GetFilterGroups(Guid idCompany);

        [OperationContract]
        Guid PersistFilterGroup(Guid idCompany, FilterGroupPocoOld filterGroup, PersistAction action);

        /// <summary>
        /// Löscht die benutzerdefinierten Filtergruppen des Mandanten und gibt die verbliebenen Standardgruppen zurück.
        /// </summary>
        [OperationContract]
        List<FilterGroupPocoOld> RestoreDefaultFilterGroups(Guid idCompany);

        [OperationContract]
        List<ReleasedDocumentPoco> GetReleasedDocuments(Guid idCompany, Guid idFolderStructure);

        /// <summary>
        /// Setzt die Freigabeart eines Eintrags. Das Zurücknehmen einer Freigabe scheitert, solange Benutzer darauf verknüpfen.
        /// </summary>
        [OperationContract]
        ReleaseDocumentResult ReleaseDocument(Guid idCompany, Guid idFolderStructure, ReleaseType releaseType, bool check);
    }
}
