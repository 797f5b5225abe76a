/*
 * Holds the navigation state of one company window and answers queries against it.
 * SetCurrentCompany selects the company and clears the cached filter groups and structure.
 * FilterGroups and CompleteCompanyStructure then load lazily from INavigationService, and the
 * structure reloads whenever the sorted selected years differ from those last loaded. Per-company
 * settings are kept as XML in a system-scope setting whose key ends with the company id. Persist,
 * create and release calls go to the server first and then patch the cached DocumentPoco tree;
 * searches walk that tree or the NavigationContainerViewModel's item tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Der Cache der Navigation eines Mandantenfensters: Mandant, gewählte Jahre, Ordnerstruktur, Filtergruppen,
    /// Einstellungen und geöffnete Dokumente. Daten kommen vom Anwendungsserver (INavigationService), die
    /// Einstellungen über ISettingCmc.
    /// </summary>
    public class NavigationCmc : INavigationCmc
    {
        /// <summary>
        /// ReadCompanySettings and WriteCompanySettings append the company id to this prefix, so
        /// each company has its own setting.
        /// </summary>
        private const string SETTINGS_KEY = "Database_Daltetec.Pelriro.Client.Core.GlobalCmcs.NavigationCmc.Settings_";

        /// <summary>
        /// Every access locks the list itself, and readers get a ToList snapshot through
        /// OpenApplicationViewModels.
        /// </summary>
        private readonly List<IBusinessApplicationViewModel> _OpenApplicationViewModels = new List<IBusinessApplicationViewModel>();
        private CompanyPoco _CurrentCompany;
        private List<FilterGroupPocoOld> _FilterGroups;
        private DocumentPoco _CompleteCompanyStructure;
        /// <summary>
        /// Sorted years for which the cached structure was loaded. They are compared with the
        /// current selection to decide whether to reload.
        /// </summary>
        private List<int> _StructureLoadedForYears;
        private StructureYearManager _StructureYearManager;
        /// <summary>
        /// Set on the first UpdateSelectedYears call, so the subscription and the year manager
        /// setup happen once per instance.
        /// </summary>
        private bool _IsStructureYearManagerSetup;

        public NavigationCmc(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
            // Starts with no selected years and default settings, so the getters work before a
            // company is loaded.
            SelectedYears = new ReadOnlyCollection<int>(new List<int>());
            CurrentSettings = new NavigationSettingsPoco();
        }

        public IServiceLocator ServiceLocator { get; private set; }

        public event EventHandler CurrentCompanyChanged;

        /// <summary>Ein Eintrag wurde neben, vor oder in einem Bezugseintrag angelegt (CreateNewFolderStructureEntry).</summary>
        public event EventHandler<AddDocumentToFolderStructureEventArgs> AddDocumentToFolderStructure;

        public ICompany CurrentCompany
        {
            get { return _CurrentCompany; }
        }

        public NavigationSettingsPoco CurrentSettings { get; private set; }

        /// <summary>
        /// Set from outside. CompleteCompanyStructure reads it on each access and reloads when its
        /// sorted content has changed.
        /// </summary>
        public ReadOnlyCollection<int> SelectedYears { get; set; }

        public CompanyStructureNameTemplatePoco CurrentCompanyTemplate
        {
            // Reading this property always throws. This cache provides no structure templates.
            get { throw new NotSupportedException("Strukturvorlagen werden von diesem Client nicht verwaltet."); }
        }

        /// <summary>Der Navigationsbereich dieses Fensters.</summary>
        public NavigationContainerViewModel NavigationContainer
        {
            // Resolved from this window's service locator on every access rather than kept in a
            // field.
            get { return ServiceLocator.GetInstance<NavigationContainerViewModel>(); }
        }

        public IEnumerable<IBusinessApplicationViewModel> OpenApplicationViewModels
        {
            // The copy is taken under the lock, so callers can enumerate it while applications are
            // added or removed.
            get { lock (_OpenApplicationViewModels) { return _OpenApplicationViewModels.ToList(); } }
        }

        public IEnumerable<FilterGroupPocoOld> AllFilterGroups
        {
            // A copy of the lazily loaded list. The FilterGroupPocoOld objects in it are shared
            // with the cache.
            get { return FilterGroups.ToList(); }
        }

        private List<FilterGroupPocoOld> FilterGroups
        {
            get
            {
                // Loaded once per company. A null company gives an empty list without a server
                // call, and a null server result is replaced with an empty list.
                // SetCurrentCompany, LoadCompany and InvalidateFilterGroups reset the field to
                // force a reload.
                if (_FilterGroups == null)
                {
                    _FilterGroups = CurrentCompany == null
                        ? new List<FilterGroupPocoOld>()
                        : ServiceLocator.ExecuteChannelFunc<INavigationService, List<FilterGroupPocoOld>>(s => s.GetFilterGroups(_CurrentCompany.Id)) ?? new List<FilterGroupPocoOld>();
                }

                return _FilterGroups;
            }
        }

        /// <summary>
        /// Die Ordnerstruktur der gewählten Jahre als Baum (Wurzel mit Kindern); sie wird geladen, wenn sich die Jahre geändert haben.
        /// </summary>
        public DocumentPoco CompleteCompanyStructure
        {
            get
            {
                if (_CurrentCompany == null)
                {
                    return null;
                }

                // Years are sorted before the comparison, so selecting 2021 then 2020 matches a
                // structure loaded for [2020, 2021] and causes no reload; selecting [2020, 2022]
                // reloads.
                List<int> years = SelectedYears.OrderBy(y => y).ToList();
                if (_CompleteCompanyStructure == null || _StructureLoadedForYears == null || !_StructureLoadedForYears.SequenceEqual(years))
                {
                    // The server returns the entries flat, and BuildTree links them. If BuildTree
                    // returns null, the null check above reloads on the next access.
                    List<DocumentPoco> entries = ServiceLocator.ExecuteChannelFunc<INavigationService, List<DocumentPoco>>(s => s.GetFolderStructure(_CurrentCompany.Id, years));
                    _CompleteCompanyStructure = BuildTree(entries);
                    _StructureLoadedForYears = years;
                }

                return _CompleteCompanyStructure;
            }
        }

        #region Mandant und Jahre

        /// <summary>
        /// A company switch drops the cached filter groups and structure but keeps SelectedYears
        /// and CurrentSettings, which LoadCompany and UpdateSelectedYears refresh. A non-null
        /// company is recorded as recently used before CurrentCompanyChanged fires.
        /// </summary>
        public void SetCurrentCompany(CompanyPoco company)
        {
            _CurrentCompany = company;
            _FilterGroups = null;
            _CompleteCompanyStructure = null;
            if (company != null)
            {
                ServiceLocator.GetInstance<IRecentDocumentItemCmc>().AddOrUpdateCompany(company, false);
            }

            CurrentCompanyChanged.SafeInvoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lädt den Mandanten neu (Jahre und Strukturjahre), seine Einstellungen und Filtergruppen.
        /// </summary>
        public void LoadCompany(CancellationToken token)
        {
            // The token is checked only here, so once this check passes, the steps below run to
            // the end.
            if (_CurrentCompany == null || token.IsCancellationRequested)
            {
                return;
            }

            // Only the two year lists are copied into the existing company instance, so every
            // holder of _CurrentCompany sees them. A null result leaves the years unchanged.
            CompanyPoco company = ServiceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(s => s.GetCompanyByPerson(_CurrentCompany.PersonId));
            if (company != null)
            {
                _CurrentCompany.CompanyYears = company.CompanyYears;
                _CurrentCompany.StructureYears = company.StructureYears;
            }

            // Settings are re-read and both caches cleared, so the next structure access reloads
            // even when the years are the same.
            CurrentSettings = ReadCompanySettings();
            _FilterGroups = null;
            _CompleteCompanyStructure = null;
        }

        /// <summary>
        /// Beim ersten Aufruf füllt der Jahresmanager die Jahresauswahl des Ribbons und baut den Baum auf; danach
        /// übernimmt er die im Ribbon gewählten Jahre. Jeder Aufbau (FolderStructureChangedEvent) stellt die Einstellungen wieder her.
        /// </summary>
        public void UpdateSelectedYears(bool saveSettings, CancellationToken token)
        {
            // The subscription is made before Setup, so the first tree build already reaches
            // OnFolderStructureChanged.
            if (!_IsStructureYearManagerSetup)
            {
                _IsStructureYearManagerSetup = true;
                ServiceLocator.GetInstance<FolderStructureChangedEvent>().Subscribe(OnFolderStructureChanged, true);
                StructureYearManager.Setup(token);
            }
            else
            {
                // Later calls hand saveSettings on to the year manager.
                StructureYearManager.UpdateFolderStructure(saveSettings, token);
            }
        }

        /// <summary>
        /// Nach jedem Aufbau der Ordnerstruktur stellt der Navigationsbereich die gespeicherten Einstellungen der Jahre wieder her.
        /// </summary>
        private void OnFolderStructureChanged(ICompany company)
        {
            // The event supplies no token, so CancellationToken.None is used. The company argument
            // is not read.
            NavigationContainerViewModel container = NavigationContainer;
            if (container != null)
            {
                container.ApplyNavigationSettings(CancellationToken.None);
            }
        }

        private StructureYearManager StructureYearManager
        {
            // Created on first use. ReloadFolderStructure and WriteCompanySettings read the field
            // directly and treat null as not yet created.
            get { return _StructureYearManager ?? (_StructureYearManager = new StructureYearManager(ServiceLocator, this)); }
        }

        public bool ReloadFolderStructure(int personId)
        {
            // Returns false without reloading when no company is open or the company's first
            // primary-key value, converted with ToInteger, differs from personId. Otherwise it
            // returns true.
            if (_CurrentCompany == null || ((Daltetec.Framework.Shared.Core.SharedFunctions.IPrimaryKeyInfo<Guid>)_CurrentCompany)[0].ToInteger() != personId)
            {
                return false;
            }

            // Der Jahresmanager erkennt gelöschte Jahre an den Jahren des Mandanten, die der Server nicht mehr nennt:
            // er bekommt die neuen Jahre, bevor LoadCompany sie übernimmt.
            CompanyPoco company = ServiceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(s => s.GetCompanyByPerson(_CurrentCompany.PersonId));
            // Before the year manager exists, or when the server returns null, only LoadCompany
            // runs.
            if (_StructureYearManager != null && company != null)
            {
                _StructureYearManager.ReloadFolderStructure(company.CompanyYears, CancellationToken.None);
            }

            LoadCompany(CancellationToken.None);
            return true;
        }

        public bool NavigationReady()
        {
            // True only after a structure has actually been loaded. SetCurrentCompany, LoadCompany
            // and InvalidateFolderStructure make it false until the next CompleteCompanyStructure
            // access.
            return _CurrentCompany != null && _CompleteCompanyStructure != null;
        }

        #endregion

        #region Einstellungen

        private NavigationSettingsPoco ReadCompanySettings()
        {
            // Needs a current company for the key, and LoadCompany calls it only after checking
            // for one. An empty value gives default settings, and malformed XML throws.
            string value = ServiceLocator.GetInstance<ISettingCmc>().GetOrCreateSetting(SETTINGS_KEY + _CurrentCompany.Id, SettingScopes.System).SettingValue;
            if (string.IsNullOrEmpty(value))
            {
                return new NavigationSettingsPoco();
            }

            using (var reader = new StringReader(value))
            using (var xml = System.Xml.XmlReader.Create(reader))
            {
                return (NavigationSettingsPoco)new DataContractSerializer(typeof(NavigationSettingsPoco)).ReadObject(xml);
            }
        }

        /// <summary>
        /// Speichert die gewählten Jahre und die Einstellungen des Navigationsbereichs für den bisherigen Jahresschlüssel.
        /// </summary>
        public void WriteCompanySettings()
        {
            if (_CurrentCompany == null)
            {
                return;
            }

            // SelectedYear holds the single selected year, or 0 when none or several are selected:
            // [2021] gives 2021, and [2020, 2021] gives 0.
            CurrentSettings.SelectedYears = SelectedYears.ToList();
            CurrentSettings.SelectedYear = SelectedYears.Count == 1 ? SelectedYears[0] : 0;
            NavigationContainerViewModel container = NavigationContainer;
            if (container != null && container.Root != null)
            {
                // The tree state is stored under the year manager's CurrentSettingsKey when a
                // manager exists. Otherwise the same single-year-or-0 rule as above picks the key.
                int key = _StructureYearManager != null ? _StructureYearManager.CurrentSettingsKey : (SelectedYears.Count == 1 ? SelectedYears[0] : 0);
                CurrentSettings.YearDependentSettings[key] = container.GetYearDependentSettings();
            }

            // The whole settings object is serialized and written under the company's key,
            // replacing the previous value.
            var builder = new StringBuilder();
            using (var xml = System.Xml.XmlWriter.Create(builder))
            {
                new DataContractSerializer(typeof(NavigationSettingsPoco)).WriteObject(xml, CurrentSettings);
            }

            ISettingCmc settingCmc = ServiceLocator.GetInstance<ISettingCmc>();
            ISetting setting = settingCmc.GetOrCreateSetting(SETTINGS_KEY + _CurrentCompany.Id, SettingScopes.System);
            setting.SettingValue = builder.ToString();
            settingCmc.WriteSetting(setting);
        }

        #endregion

        #region Suche

        public IDocument FindDocument(Predicate<IDocument> match)
        {
            // Searches only the cached DocumentPoco tree and makes no server call, so before the
            // structure has loaded the result is null.
            return AllDocuments().FirstOrDefault(d => match(d));
        }

        public ReadOnlyCollection<IDocument> FindAllDocuments(Predicate<IDocument> match)
        {
            return AllDocuments().Where(d => match(d)).Cast<IDocument>().ToList().AsReadOnly();
        }

        public IViewModel FindViewModel(Predicate<IDocument> document)
        {
            // Finds only items reachable from the container's Root through register Items, so an
            // entry without such an item is not found even if it is in the DocumentPoco tree.
            return AllViewModels().FirstOrDefault(vm => document(vm.DocumentPoco));
        }

        public ReadOnlyCollection<IViewModel> FindAllViewModels(Predicate<IDocument> match)
        {
            return AllViewModels().Where(vm => match(vm.DocumentPoco)).Cast<IViewModel>().ToList().AsReadOnly();
        }

        public IBusinessApplicationViewModel FindStartedBusinessApplication(Predicate<IDocument> match)
        {
            // Applications without a DocumentPoco are skipped before match is called.
            return OpenApplicationViewModels.FirstOrDefault(a => a.DocumentPoco != null && match(a.DocumentPoco));
        }

        private IEnumerable<DocumentPoco> AllDocuments()
        {
            if (_CompleteCompanyStructure == null)
            {
                return Enumerable.Empty<DocumentPoco>();
            }

            // Starts at the root and follows Children. ToList takes a snapshot, so callers may
            // change the tree while using the result.
            return new[] { _CompleteCompanyStructure }.Traverse(d => d.Children).ToList();
        }

        private IEnumerable<NavigationItemViewModelBase> AllViewModels()
        {
            NavigationContainerViewModel container = NavigationContainer;
            if (container == null || container.Root == null)
            {
                return Enumerable.Empty<NavigationItemViewModelBase>();
            }

            // Only RegisterViewModelBase items have children to follow. Every other item is
            // treated as a leaf.
            return new NavigationItemViewModelBase[] { container.Root }.Traverse(i => i is RegisterViewModelBase ? ((RegisterViewModelBase)i).Items : null).ToList();
        }

        #endregion

        #region Speichern

        public void PersistDocumentPoco(IDocument newParent, IDocument oldParent, IDocument documentToPersist, PersistAction action)
        {
            // The shorter overloads pass null for the old parent and for the original item.
            PersistDocumentPoco(newParent, oldParent, documentToPersist, null, action);
        }

        public void PersistDocumentPoco(IDocument newParent, IDocument documentToPersist, PersistAction action)
        {
            PersistDocumentPoco(newParent, null, documentToPersist, null, action);
        }

        /// <summary>
        /// Speichert den Eintrag beim Server und führt den Baum der Pocos nach: Create/Add/Copy hängen ihn ein,
        /// Delete nimmt ihn heraus, alle übrigen verschieben ihn an die Stelle seiner OrderId.
        /// </summary>
        public void PersistDocumentPoco(IDocument newParent, IDocument oldParent, IDocument documentToPersist, IDocument originalItem, PersistAction action)
        {
            var entry = (DocumentPoco)documentToPersist;
            var parent = (DocumentPoco)newParent;
            var previousParent = oldParent as DocumentPoco;
            // The casts require DocumentPoco instances. The entry gets the new parent's id before
            // it is sent, so the server stores that parent.
            entry.IdParentFolderStructure = parent.IdFolderStructure;
            // The server call comes first, so if it throws, the cached tree is left unchanged. The
            // returned id is used only for created, added or copied entries.
            Guid id = ServiceLocator.ExecuteChannelFunc<INavigationService, Guid>(s => s.PersistFolderStructureEntry(_CurrentCompany.Id, entry, action));

            switch (action)
            {
                case PersistAction.Create:
                case PersistAction.Add:
                case PersistAction.Copy:
                    entry.IdFolderStructure = id;
                    PlaceEntry(parent, entry);
                    break;

                case PersistAction.Delete:
                    // Delete removes the entry from both the new and the old parent. Only the new
                    // parent's remaining children are renumbered.
                    parent.Children.Remove(entry);
                    if (previousParent != null)
                    {
                        previousParent.Children.Remove(entry);
                    }

                    ResetOrderIds(parent);
                    break;

                default:
                    // On a move between parents, the old parent is renumbered after the removal.
                    // The entry is also removed from the new parent before placing, so a reorder
                    // within one parent does not leave it in the list twice.
                    if (previousParent != null && previousParent != parent)
                    {
                        previousParent.Children.Remove(entry);
                        ResetOrderIds(previousParent);
                    }

                    parent.Children.Remove(entry);
                    PlaceEntry(parent, entry);
                    break;
            }
        }

        private static void PlaceEntry(DocumentPoco parent, DocumentPoco entry)
        {
            entry.Parent = parent;
            // AddOrInsert positions the entry by its OrderId, and the renumbering that follows
            // makes the OrderIds match the list positions again.
            parent.Children.AddOrInsert(entry.OrderId, entry);
            ResetOrderIds(parent);
        }

        /// <summary>
        /// Renumbers the children 0..n-1 by list position. After B is removed from [A0, B1, C2], C
        /// becomes 1.
        /// </summary>
        private static void ResetOrderIds(DocumentPoco parent)
        {
            for (int i = 0; i < parent.Children.Count; i++)
            {
                parent.Children[i].OrderId = i;
            }
        }

        public void ChangeDocumentTitle(IDocument document, string newTitle)
        {
            var entry = (DocumentPoco)document;
            entry.DocumentName = newTitle;
            if (entry.Parent != null)
            {
                // The parent id is refreshed from the in-memory parent, so the Update carries the
                // parent that the entry currently hangs under. The returned id is ignored.
                entry.IdParentFolderStructure = ((DocumentPoco)entry.Parent).IdFolderStructure;
            }

            ServiceLocator.ExecuteChannelFunc<INavigationService, Guid>(s => s.PersistFolderStructureEntry(_CurrentCompany.Id, entry, PersistAction.Update));
        }

        /// <summary>
        /// Legt einen Eintrag nach den Angaben an (in oder neben dem Bezugseintrag) und meldet ihn dem Navigationsbereich.
        /// </summary>
        public DocumentPoco CreateNewFolderStructureEntry(IDocument referencedDocument, CreateDocumentParameters parameters)
        {
            var reference = (DocumentPoco)referencedDocument;
            // Inside makes the reference itself the parent. Any other location puts the new entry
            // beside it, under the reference's parent.
            var parent = parameters.DocumentLocation == DocumentLocation.Inside ? reference : (DocumentPoco)reference.Parent;
            // The template is fetched by application id and template key before the entry is
            // built.
            DocumentTemplatePoco template = ServiceLocator.ExecuteChannelFunc<INavigationService, DocumentTemplatePoco>(s => s.GetDocumentTemplate(parameters.ApplicationId, parameters.DocumentTemplateKey));
            // IdDocumentInfo is generated here. IdFolderStructure comes from the server in the
            // Create persist below.
            var entry = new DocumentPoco
            {
                IdDocumentInfo = Guid.NewGuid(),
                DocumentName = parameters.DocumentName,
                CalendarYear = parameters.CalendarYear,
                DocumentSettings = parameters.DocumentSettings,
                DocumentTemplate = template,
                FolderStructureType = parameters.FolderStructureType,
                OrderId = parameters.OrderId,
                ChangedAt = DateTime.Now
            };
            // Create sets IdFolderStructure and places the entry in the parent's Children at its
            // OrderId.
            PersistDocumentPoco(parent, null, entry, null, PersistAction.Create);

            // The navigation pane places the node and then sets the entry's parent (a parent already set would have
            // to be a register there); without a pane the entry keeps its place in the structure.
            entry.Parent = null;
            // The event is raised synchronously, so handlers have run before the check below.
            AddDocumentToFolderStructure?.Invoke(this, new AddDocumentToFolderStructureEventArgs(entry, parameters.DocumentLocation, reference, parameters.SelectDocumentInTree));
            // Null here means no handler set a parent, so the structure parent from above is put
            // back.
            if (entry.Parent == null)
            {
                entry.Parent = parent;
            }

            return entry;
        }

        #endregion

        #region Freigaben

        public ReleaseDocumentResult TryReleaseDocument(ReleaseType newReleaseType, IDocument document, bool check)
        {
            var entry = (DocumentPoco)document;
            // check is passed to the server as given. The result does not change the cached tree.
            return ServiceLocator.ExecuteChannelFunc<INavigationService, ReleaseDocumentResult>(s => s.ReleaseDocument(_CurrentCompany.Id, entry.IdFolderStructure, newReleaseType, check));
        }

        public List<ReleasedDocumentPoco> GetReleasedDocumentByDocument(IDocument document)
        {
            var entry = (DocumentPoco)document;
            // A null server result becomes an empty list.
            return ServiceLocator.ExecuteChannelFunc<INavigationService, List<ReleasedDocumentPoco>>(s => s.GetReleasedDocuments(_CurrentCompany.Id, entry.IdFolderStructure)) ?? new List<ReleasedDocumentPoco>();
        }

        public void UpdateReleasedDocuments(DocumentPoco releasedDocument)
        {
            // Matches by Equals against the cached tree. Only ReleaseType and ReleaseId are copied
            // before the item is refreshed, and an entry that is not in the tree is ignored.
            DocumentPoco entry = AllDocuments().FirstOrDefault(d => d.Equals(releasedDocument));
            if (entry != null)
            {
                entry.ReleaseType = releasedDocument.ReleaseType;
                entry.ReleaseId = releasedDocument.ReleaseId;
                UpdateViewModel(entry);
            }
        }

        public void UpdateViewModel(IDocument document)
        {
            // Only items derived from NavigationItemViewModelBase are refreshed, and they receive
            // the passed document rather than their own DocumentPoco.
            var viewModel = FindViewModel(d => d.Equals(document)) as NavigationItemViewModelBase;
            if (viewModel != null)
            {
                viewModel.InizializeDocumentProperties(CancellationToken.None, document, viewModel.NavigationItemContainerViewModel);
            }
        }

        #endregion

        #region Filtergruppen

        public bool PersistFilterGroupPoco(FilterGroupPocoOld poco, PersistAction action)
        {
            // Server first, then the cache: the poco is removed and, unless deleted, added again
            // at the end with the id the server returned, so its position moves on every save. The
            // method always returns true.
            Guid id = ServiceLocator.ExecuteChannelFunc<INavigationService, Guid>(s => s.PersistFilterGroup(_CurrentCompany.Id, poco, action));
            FilterGroups.Remove(poco);
            if (action != PersistAction.Delete)
            {
                poco.IdFilterGroup = id;
                FilterGroups.Add(poco);
            }

            return true;
        }

        public FilterGroupPocoOld FindFilterGroup(Predicate<FilterGroupPocoOld> match)
        {
            return FilterGroups.FirstOrDefault(f => match(f));
        }

        public List<FilterGroupPocoOld> FindAllFilterGroups(Predicate<FilterGroupPocoOld> match)
        {
            return FilterGroups.Where(f => match(f)).ToList();
        }

        /// <summary>
        /// Entfernt die benutzerdefinierten Gruppen; Einträge, die eine davon trugen, verlieren ihre Gruppe.
        /// </summary>
        public void RestoreDefaultFilterGroups()
        {
            _FilterGroups = ServiceLocator.ExecuteChannelFunc<INavigationService, List<FilterGroupPocoOld>>(s => s.RestoreDefaultFilterGroups(_CurrentCompany.Id));
            // The server's default groups replace the cache. Each cached entry whose IdFilterGroup
            // is no longer among them is set to Guid.Empty, and then all group items are
            // refreshed.
            foreach (DocumentPoco entry in AllDocuments().Where(d => d.IdFilterGroup != Guid.Empty && _FilterGroups.All(f => f.IdFilterGroup != d.IdFilterGroup)))
            {
                entry.IdFilterGroup = Guid.Empty;
            }

            RebindFilterGroups(CancellationToken.None);
        }

        public void InvalidateFilterGroups()
        {
            _FilterGroups = null;
        }

        public void RebindFilterGroups(CancellationToken token)
        {
            NavigationContainerViewModel container = NavigationContainer;
            if (container == null || token.IsCancellationRequested)
            {
                return;
            }

            // Ids come from both the groups shown in the container and the cached groups, without
            // duplicates, so groups only shown and groups only cached are both refreshed.
            foreach (Guid id in container.Groups.Select(g => g.IdFilterGroup).Concat(FilterGroups.Select(f => f.IdFilterGroup)).Distinct().ToList())
            {
                container.TryChangeFilterGroupViewModels(id, Guid.Empty, ChangeKind.Changed);
            }
        }

        public bool TryChangeCurrentFilterGroups(FilterGroupPocoOld poco, ChangeKind changeKind)
        {
            NavigationContainerViewModel container = NavigationContainer;
            // False when there is no navigation container; otherwise it returns what the container
            // reports.
            return container != null && container.TryChangeFilterGroupViewModels(poco.IdFilterGroup, Guid.Empty, changeKind);
        }

        #endregion

        #region Dokumente starten

        public void StartDocument(IDocument document)
        {
            // Opening runs through the tree item's OpenCommand, so a document without a
            // DocumentViewModelBase item is not started, and no error is raised.
            var viewModel = FindViewModel(d => d.Equals(document)) as DocumentViewModelBase;
            if (viewModel != null)
            {
                viewModel.OpenCommand.Execute(null);
            }
        }

        /// <summary>
        /// Returns false only when no cached document matches. A match without a tree item still
        /// returns true, although nothing opens.
        /// </summary>
        public bool StartDocument(Predicate<IDocument> predicate)
        {
            IDocument document = FindDocument(predicate);
            if (document == null)
            {
                return false;
            }

            StartDocument(document);
            return true;
        }

        public void ChangeApp(int docId)
        {
            // Open applications are matched by IdDocumentInfo, converted with ToInteger, against
            // docId. The first match has its view activated in DocumentRegion by module name and
            // IdFolderStructure, and no match does nothing.
            IBusinessApplicationViewModel app = OpenApplicationViewModels.FirstOrDefault(a => a.DocumentPoco != null && a.DocumentPoco.IdDocumentInfo.ToInteger() == docId);
            if (app != null)
            {
                IViewManager viewManager = ServiceLocator.GetInstance<IViewManager>();
                viewManager.ActivateView("DocumentRegion", app.DocumentPoco.DocumentTemplate.ModuleName, app.DocumentPoco.IdFolderStructure);
            }
        }

        /// <summary>
        /// Nimmt eine gestartete Fachanwendung in die Liste der geöffneten Dokumente und in die zuletzt verwendeten auf;
        /// beim Schließen ihrer Ansicht wird sie entfernt und DocumentClosedEvent veröffentlicht.
        /// </summary>
        public void AddBusinessApplication(IView view, IBusinessApplicationViewModel businessApplicationViewModel)
        {
            // A null view model is ignored. Otherwise it is tracked until its view finishes
            // teardown.
            if (businessApplicationViewModel == null)
            {
                return;
            }

            lock (_OpenApplicationViewModels)
            {
                _OpenApplicationViewModels.Add(businessApplicationViewModel);
            }

            // Recording as recent needs both a document and an open company. OpenedAt is set on
            // the application's own DocumentPoco before that document is handed to the recent
            // list.
            if (businessApplicationViewModel.DocumentPoco != null && _CurrentCompany != null)
            {
                businessApplicationViewModel.DocumentPoco.OpenedAt = DateTime.Now;
                ServiceLocator.GetInstance<IRecentDocumentItemCmc>().AddOrUpdateDocument(_CurrentCompany, businessApplicationViewModel.DocumentPoco, false);
            }

            // Declared before assignment so the handler can unsubscribe itself, which makes it run
            // once. It reads _CurrentCompany when it runs, so DocumentClosedEvent carries the
            // company current at teardown, not at start.
            EventHandler teardownDone = null;
            teardownDone = (s, e) =>
            {
                view.TeardownDone -= teardownDone;
                lock (_OpenApplicationViewModels)
                {
                    _OpenApplicationViewModels.Remove(businessApplicationViewModel);
                }

                ServiceLocator.GetInstance<DocumentClosedEvent>().Publish(new CompanyDocumentPair(_CurrentCompany, businessApplicationViewModel.DocumentPoco));
            };
            view.TeardownDone += teardownDone;
        }

        #endregion

        #region Nicht von diesem Client verwaltet (Anlage von Mandanten und Strukturen aus Vorlagen)

        public DocumentPoco ConvertDocumentTemplate(DocumentPoco documentPoco)
        {
            // Any call to this member, or to the five members below it except
            // InvalidateFolderStructure, throws NotSupportedException.
            throw new NotSupportedException("Strukturvorlagen werden von diesem Client nicht verwaltet.");
        }

        public void LoadByCompanyTemplateStructure(Guid idCompanyTemplateStructure, int year)
        {
            throw new NotSupportedException("Strukturvorlagen werden von diesem Client nicht verwaltet.");
        }

        public void LoadByCompanyTemplateStructure(UseCurrentCompanyTemplatePoco companyTemplatePoco, int sourceYear, int targetYear)
        {
            throw new NotSupportedException("Strukturvorlagen werden von diesem Client nicht verwaltet.");
        }

        public Guid CreateCompany(Guid idCompanyPerson, Guid idStructureTemplate)
        {
            throw new NotSupportedException("Mandanten werden von diesem Client nicht angelegt.");
        }

        public void CreateFolderStructure(Guid idCompany, Guid idStructureTemplate, Guid idTime)
        {
            throw new NotSupportedException("Strukturvorlagen werden von diesem Client nicht verwaltet.");
        }

        public void CreateFolderStructure(Guid idCompany, Guid idSourceCompany, int sourceYear, Guid idTime)
        {
            throw new NotSupportedException("Strukturvorlagen werden von diesem Client nicht verwaltet.");
        }

        public void InvalidateFolderStructure()
        {
            // The next CompleteCompanyStructure access reloads from the server, and
            // NavigationReady is false until then.
            _CompleteCompanyStructure = null;
        }

        #endregion

        /// <summary>
        /// Knüpft die flach geladenen Einträge zum Baum: die Wurzel hat die leere Id, jeder andere hängt unter seinem Vater.
        /// </summary>
        private static DocumentPoco BuildTree(List<DocumentPoco> entries)
        {
            // Returns null for a null list, and also when no entry has the empty id.
            if (entries == null)
            {
                return null;
            }

            // ToDictionary throws on a duplicate IdFolderStructure, so each id may appear only
            // once in the server list.
            Dictionary<Guid, DocumentPoco> byId = entries.ToDictionary(e => e.IdFolderStructure);
            DocumentPoco root = null;
            // Every entry first gets a fresh Children list, so the second loop can attach children
            // to a parent that comes later in the order.
            foreach (DocumentPoco entry in entries.OrderBy(e => e.OrderId))
            {
                entry.Children = new List<DocumentPoco>();
            }

            // Entries are attached in OrderId order, so each Children list ends up sorted by
            // OrderId, and an entry whose parent id is missing stays out of the tree. For root, A
            // (parent root, OrderId 2) and B (parent root, OrderId 1), the root's Children become
            // [B, A].
            foreach (DocumentPoco entry in entries.OrderBy(e => e.OrderId))
            {
                DocumentPoco parent;
                if (entry.IdFolderStructure == Guid.Empty)
                {
                    root = entry;
                }
                else if (byId.TryGetValue(entry.IdParentFolderStructure, out parent))
                {
                    entry.Parent = parent;
                    parent.Children.Add(entry);
                }
            }

            return root;
        }
    }
}
