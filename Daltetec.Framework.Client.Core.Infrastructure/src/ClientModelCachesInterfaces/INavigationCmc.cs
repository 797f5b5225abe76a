using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces
{
    public interface INavigationCmc
    {
        IServiceLocator ServiceLocator { get; }

        event EventHandler CurrentCompanyChanged;
        ICompany CurrentCompany { get; }
        NavigationSettingsPoco CurrentSettings { get; }
        ReadOnlyCollection<int> SelectedYears { get; }

        void UpdateSelectedYears(bool saveSettings, CancellationToken token);

        /// <summary>
        /// Aktualisiert die Ordnerstruktur des aktuellen Mandanten und reicht das Ergebnis als Rückgabewert durch.
        /// </summary>
        bool ReloadFolderStructure(int personId);

        CompanyStructureNameTemplatePoco CurrentCompanyTemplate { get; }

        IEnumerable<IBusinessApplicationViewModel> OpenApplicationViewModels { get; }
        IEnumerable<FilterGroupPocoOld> AllFilterGroups { get; }

        void ChangeDocumentTitle(IDocument document, string newTitle);
        void ChangeApp(int docId);

        /// <summary>
        /// Erstellt hierarchie des zu navigierenden ordners passend auf dessen Vater der übergebene Eintrag geschrieben wird (z.B. wenn im Navigator ein Verteilter Ordner verteilt wird,
        /// wird für das Ergebnis dieser verteilung innerhalb des empfängers des Ordners quelle folders hierarchie erstellt)
        /// </summary>
        DocumentPoco CreateNewFolderStructureEntry(IDocument referencedDocument, CreateDocumentParameters parameters);

        # region Search

        IDocument FindDocument(Predicate<IDocument> match);
        ReadOnlyCollection<IDocument> FindAllDocuments(Predicate<IDocument> match);
        IViewModel FindViewModel(Predicate<IDocument> document);
        ReadOnlyCollection<IViewModel> FindAllViewModels(Predicate<IDocument> match);
        IBusinessApplicationViewModel FindStartedBusinessApplication(Predicate<IDocument> match);

        # endregion

        # region Persist

        void PersistDocumentPoco(IDocument newParent, IDocument oldParent, IDocument documentToPersist, PersistAction action);
        void PersistDocumentPoco(IDocument newParent, IDocument oldParent, IDocument documentToPersist, IDocument originalItem, PersistAction action);
        void PersistDocumentPoco(IDocument newParent, IDocument documentToPersist, PersistAction action);

        #endregion

        #region Release
        ReleaseDocumentResult TryReleaseDocument(ReleaseType newReleaseType, IDocument document, bool check);
        #endregion

        # region Verwaltung des Filtergruppenbaums

        bool PersistFilterGroupPoco(FilterGroupPocoOld poco, PersistAction action);

        FilterGroupPocoOld FindFilterGroup(Predicate<FilterGroupPocoOld> match);
        List<FilterGroupPocoOld> FindAllFilterGroups(Predicate<FilterGroupPocoOld> match);
        void RestoreDefaultFilterGroups();

        void InvalidateFilterGroups();
        void RebindFilterGroups(CancellationToken token);
        
        #endregion

        #region Anstarten von Objekten, z.B Portal Seiten

        void StartDocument(IDocument document);
        bool StartDocument(Predicate<IDocument> predicate);

        #endregion


        #region Vorlagen überschreiben bzw. umwandeln
        /// <summary>
        /// die übergebene DocumentPoco des Typs FolderTemplate wird in einen Activity oder PagePoco umgawendelt.
        /// </summary>
        /// <param name="documentPoco">DocumentPoco des Typs FolderTemplate</param>
        /// <returns>DocumentPoco des Typs Activity oder PagePoco, falls documentPoco == null oder die ChildConfiguration des übergebenen pocos errorfrei erzeugt werden konnte. sonst: null</returns>
        DocumentPoco ConvertDocumentTemplate(DocumentPoco documentPoco);
        #endregion

        #region Mandantenübergreifendes

        /// <summary>
        /// Lädt eine Ordnerstruktur von einem bestimmten Mandanten vom Geschäftsjahr anhand einer aktiven Vorlage.
        /// </summary>
        void LoadByCompanyTemplateStructure(Guid idCompanyTemplateStructure, int year);

        /// <summary>
        /// Lädt eine Ordnerstruktur von den aktiven Mandanten anhand einer Vorlage von einem Mandanten der aktiv werden soll.
        /// </summary>
        void LoadByCompanyTemplateStructure(UseCurrentCompanyTemplatePoco companyTemplatePoco, int sourceYear, int targetYear);

        Guid CreateCompany(Guid idCompanyPerson, Guid idStructureTemplate);
        void CreateFolderStructure(Guid idCompany, Guid idStructureTemplate, Guid idTime);
        void CreateFolderStructure(Guid idCompany, Guid idSourceCompany, int sourceYear, Guid idTime);
        void InvalidateFolderStructure();

        #endregion

        void UpdateReleasedDocuments(DocumentPoco releasedDocument);
        void UpdateViewModel(IDocument document);
        List<ReleasedDocumentPoco> GetReleasedDocumentByDocument(IDocument document);

        /// <summary>
        /// versucht die aktuellen Filtergruppen von denen die aktiven Daten im Portal gestellt werden auszuwechseln
        /// </summary>
        /// <param name="poco">die neuen Filterdaten die aktiv gestellt werden sollen</param>
        /// <param name="changeKind">Die KindOfChange, die bei allen FilterchangedHandlern geschickt werden soll.</param>
        /// <returns>false, falls der Filter nicht zugelassen ist (Zeitintervall ungueltig), sonst true</returns>
        bool TryChangeCurrentFilterGroups(FilterGroupPocoOld poco, ChangeKind changeKind);

        bool NavigationReady();
    }
}
