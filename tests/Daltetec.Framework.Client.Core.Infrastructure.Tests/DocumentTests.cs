/*
 * Checks two parts of the document framework against a Host container: how
 * TextDocumentPropertyViewModel validates and stores its value, and how
 * DocumentPoco.GetFullDocumentTitle builds a title from the document, its template, the current
 * company and the selected years. The Title helper builds a new Host, document and Navigation on
 * each call, so no assertion shares state with another. Navigation answers only CurrentCompany and
 * SelectedYears. Every other member throws NotSupportedException, so a title call that reached for
 * anything else would fail the test instead of quietly reading a default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Xunit;

namespace Daltetec.Framework.Client.Core.Infrastructure.Tests
{
    public class DocumentTests
    {
        /// <summary>
        /// A template that is also an INavigationItem, so it can carry a title resource key and
        /// resource set. With ResxKeyTitle null the tests expect the document name in the title;
        /// with a key they expect the localized text in its place.
        /// </summary>
        private sealed class Vorlage : DocumentTemplatePoco, INavigationItem
        {
            public string ResxKeyTitle { get; set; }

            public string ResxNameTitle { get; set; }
        }

        /// <summary>
        /// A fixed company: only Name and CompanyNumber vary, and the undocked title shows them as
        /// "Name (Number)". Each read of the year lists returns a new empty list, and PersonId and
        /// CompanyTemplateId are empty Guids.
        /// </summary>
        private sealed class Firma : ICompany
        {
            public CompanyType CompanyType { get { return CompanyType.Company; } }

            public int CompanyNumber { get; set; }

            public string Name { get; set; }

            public Guid PersonId { get { return Guid.Empty; } }

            public bool IsDummyCompany { get { return false; } }

            public List<int> CompanyYears { get { return new List<int>(); } }

            public List<int> StructureYears { get { return new List<int>(); } }

            public Guid CompanyTemplateId { get { return Guid.Empty; } }
        }

        [Fact]
        public void TextProperty_RequiredAndEmptyIsAnError()
        {
            var property = new TextDocumentPropertyViewModel(new Host().Locator, null) { IsRequired = true };

            property.CurrentValue = string.Empty;
            // Single throws if the property reports no error or more than one, so this also
            // asserts that exactly one error exists for CurrentValue.
            object error = property.GetErrors("CurrentValue").Cast<object>().Single();

            Assert.True(property.HasErrors);
            // The error comes back typed as object, so its Text is read by reflection.
            Assert.Equal("Dies ist ein Pflichtfeld.", error.GetType().GetProperty("Text").GetValue(error, null));

            property.CurrentValue = "Müller";
            // Once the value is non-empty the required-field error is gone, and UpdatePoco copies
            // CurrentValue into Poco.Wert.
            property.UpdatePoco();

            Assert.False(property.HasErrors);
            Assert.Equal("Müller", property.Poco.Wert);
        }

        [Fact]
        public void TextProperty_WithoutValueHasNoFilterValue()
        {
            var property = new TextDocumentPropertyViewModel(new Host().Locator, null);

            // Without a value, GetFilterValue returns null rather than an empty string.
            property.CurrentValue = null;

            Assert.Null(property.GetFilterValue());
        }

        /// <summary>
        /// Builds the title of a document named "Bilanz" for calendar year 2025 under company 12.
        /// The params years become the navigation's SelectedYears, and isDocked is passed straight
        /// through to GetFullDocumentTitle.
        /// </summary>
        private static string Title(string resxKeyTitle, bool isDocked, params int[] years)
        {
            var host = new Host();
            var document = new DocumentPoco
            {
                DocumentName = "Bilanz",
                CalendarYear = 2025,
                DocumentTemplate = new Vorlage { ResxKeyTitle = resxKeyTitle, ResxNameTitle = "Daltetec.Framework.Client.Core.Infrastructure.DialogResources" },
            };
            // Registers the document in the Unity container, so the locator handed to
            // GetFullDocumentTitle can resolve a DocumentPoco.
            host.Container.RegisterInstance(document);
            var navigation = new Navigation(new Firma { Name = "Nord", CompanyNumber = 12 }, years);

            return document.GetFullDocumentTitle(host.Locator, navigation, host.Resources, isDocked);
        }

        [Fact]
        public void FullDocumentTitle_NamesCompanyAndYearWhereNeeded()
        {
            // Trace: docked with one selected year gives the bare name. Docked with 2024 and 2025
            // selected puts the document's own CalendarYear, 2025, in front. Undocked with one
            // year puts "Nord (12)" in front and shows no year.
            Assert.Equal("Bilanz", Title(null, true, 2025));
            Assert.Equal("2025 - Bilanz", Title(null, true, 2024, 2025));
            Assert.Equal("Nord (12) - Bilanz", Title(null, false, 2025));
        }

        [Fact]
        public void FullDocumentTitle_UsesTheLocalizedTemplateTitle()
        {
            // The key DeleteDialog_Title is looked up in DialogResources, and its text replaces
            // the document name instead of being added to it.
            Assert.Equal("Löschen", Title("DeleteDialog_Title", true, 2025));
        }

        /// <summary>
        /// The navigation cache with the current company and the selected years.
        /// </summary>
        private sealed class Navigation : INavigationCmc
        {
            public Navigation(ICompany company, int[] years)
            {
                CurrentCompany = company;
                // ReadOnlyCollection wraps the array without copying it, so SelectedYears reads
                // exactly the years the test passed.
                SelectedYears = new ReadOnlyCollection<int>(years);
            }

            public ICompany CurrentCompany { get; private set; }

            public ReadOnlyCollection<int> SelectedYears { get; private set; }

            /// <summary>
            /// Members the title code is not expected to touch: each one throws, and the event
            /// accepts and drops handlers, so the fake needs no backing state.
            /// </summary>
            public IServiceLocator ServiceLocator { get { throw new NotSupportedException(); } }
            public event EventHandler CurrentCompanyChanged { add { } remove { } }
            public NavigationSettingsPoco CurrentSettings { get { throw new NotSupportedException(); } }
            public void UpdateSelectedYears(bool saveSettings, CancellationToken token) { throw new NotSupportedException(); }
            public bool ReloadFolderStructure(int personId) { throw new NotSupportedException(); }
            public CompanyStructureNameTemplatePoco CurrentCompanyTemplate { get { throw new NotSupportedException(); } }
            public IEnumerable<IBusinessApplicationViewModel> OpenApplicationViewModels { get { throw new NotSupportedException(); } }
            public IEnumerable<FilterGroupPocoOld> AllFilterGroups { get { throw new NotSupportedException(); } }
            public void ChangeDocumentTitle(IDocument document, string newTitle) { throw new NotSupportedException(); }
            public void ChangeApp(int docId) { throw new NotSupportedException(); }
            public DocumentPoco CreateNewFolderStructureEntry(IDocument referencedDocument, CreateDocumentParameters parameters) { throw new NotSupportedException(); }
            public IDocument FindDocument(Predicate<IDocument> match) { throw new NotSupportedException(); }
            public ReadOnlyCollection<IDocument> FindAllDocuments(Predicate<IDocument> match) { throw new NotSupportedException(); }
            public IViewModel FindViewModel(Predicate<IDocument> document) { throw new NotSupportedException(); }
            public ReadOnlyCollection<IViewModel> FindAllViewModels(Predicate<IDocument> match) { throw new NotSupportedException(); }
            public IBusinessApplicationViewModel FindStartedBusinessApplication(Predicate<IDocument> match) { throw new NotSupportedException(); }
            public void PersistDocumentPoco(IDocument newParent, IDocument oldParent, IDocument documentToPersist, PersistAction action) { throw new NotSupportedException(); }
            public void PersistDocumentPoco(IDocument newParent, IDocument oldParent, IDocument documentToPersist, IDocument originalItem, PersistAction action) { throw new NotSupportedException(); }
            public void PersistDocumentPoco(IDocument newParent, IDocument documentToPersist, PersistAction action) { throw new NotSupportedException(); }
            public ReleaseDocumentResult TryReleaseDocument(ReleaseType newReleaseType, IDocument document, bool check) { throw new NotSupportedException(); }
            public bool PersistFilterGroupPoco(FilterGroupPocoOld poco, PersistAction action) { throw new NotSupportedException(); }
            public FilterGroupPocoOld FindFilterGroup(Predicate<FilterGroupPocoOld> match) { throw new NotSupportedException(); }
            public List<FilterGroupPocoOld> FindAllFilterGroups(Predicate<FilterGroupPocoOld> match) { throw new NotSupportedException(); }
            public void RestoreDefaultFilterGroups() { throw new NotSupportedException(); }
            public void InvalidateFilterGroups() { throw new NotSupportedException(); }
            public void RebindFilterGroups(CancellationToken token) { throw new NotSupportedException(); }
            public void StartDocument(IDocument document) { throw new NotSupportedException(); }
            public bool StartDocument(Predicate<IDocument> predicate) { throw new NotSupportedException(); }
            public DocumentPoco ConvertDocumentTemplate(DocumentPoco documentPoco) { throw new NotSupportedException(); }
            public void LoadByCompanyTemplateStructure(Guid idCompanyTemplateStructure, int year) { throw new NotSupportedException(); }
            public void LoadByCompanyTemplateStructure(UseCurrentCompanyTemplatePoco companyTemplatePoco, int sourceYear, int targetYear) { throw new NotSupportedException(); }
            public Guid CreateCompany(Guid idCompanyPerson, Guid idStructureTemplate) { throw new NotSupportedException(); }
            public void CreateFolderStructure(Guid idCompany, Guid idStructureTemplate, Guid idTime) { throw new NotSupportedException(); }
            public void CreateFolderStructure(Guid idCompany, Guid idSourceCompany, int sourceYear, Guid idTime) { throw new NotSupportedException(); }
            public void InvalidateFolderStructure() { throw new NotSupportedException(); }
            public void UpdateReleasedDocuments(DocumentPoco releasedDocument) { throw new NotSupportedException(); }
            public void UpdateViewModel(IDocument document) { throw new NotSupportedException(); }
            public List<ReleasedDocumentPoco> GetReleasedDocumentByDocument(IDocument document) { throw new NotSupportedException(); }
            public bool TryChangeCurrentFilterGroups(FilterGroupPocoOld poco, ChangeKind changeKind) { throw new NotSupportedException(); }
            public bool NavigationReady() { throw new NotSupportedException(); }
        }
    }
}
