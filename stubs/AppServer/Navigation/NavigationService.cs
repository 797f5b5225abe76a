// Stand-in for the application server: INavigationService over the sections "FolderStructure", "DocumentTemplates",
// "FilterGroups", "ReleasedDocuments" and "ApplicationModules" of the data file, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace AppServer.Navigation
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class NavigationService : INavigationService
    {
        private readonly SeedData _Data;

        public NavigationService(SeedData data)
        {
            _Data = data;
        }

        private List<FolderStructureEntry> Entries
        {
            get { return _Data.List<FolderStructureEntry>("FolderStructure"); }
        }

        private List<FilterGroupEntry> FilterGroups
        {
            get { return _Data.List<FilterGroupEntry>("FilterGroups"); }
        }

        public string GetModuleNameByAppId(int applicationId)
        {
            ApplicationModuleEntry module = _Data.List<ApplicationModuleEntry>("ApplicationModules").FirstOrDefault(m => m.ApplicationId == applicationId);
            if (module == null)
            {
                throw new FaultException("Keine Anwendung mit der Nummer " + applicationId + ".");
            }

            return module.ModuleName;
        }

        /// <summary>
        /// Die Wurzel, die Jahresordner der Jahre mit allem darunter und die jahresunabhängigen Einträge (Jahr 0).
        /// </summary>
        public List<DocumentPoco> GetFolderStructure(Guid idCompany, List<int> years)
        {
            lock (_Data)
            {
                List<FolderStructureEntry> entries = Entries.Where(e => e.IdCompany == idCompany).ToList();
                var included = new HashSet<Guid>();
                foreach (FolderStructureEntry entry in entries.Where(e => e.IdParent == Guid.Empty || e.Id == Guid.Empty))
                {
                    Include(entry, entries, years, included);
                }

                return entries.Where(e => included.Contains(e.Id)).Select(ToPoco).ToList();
            }
        }

        private static void Include(FolderStructureEntry entry, List<FolderStructureEntry> entries, List<int> years, HashSet<Guid> included)
        {
            if (entry.Type == FolderStructureType.Year && entry.Year != 0 && !years.Contains(entry.Year))
            {
                return;
            }

            if (!included.Add(entry.Id))
            {
                return;
            }

            foreach (FolderStructureEntry child in entries.Where(e => e.IdParent == entry.Id && e.Id != entry.Id))
            {
                Include(child, entries, years, included);
            }
        }

        public Guid PersistFolderStructureEntry(Guid idCompany, DocumentPoco entry, PersistAction action)
        {
            lock (_Data)
            {
                FolderStructureEntry stored = Entries.FirstOrDefault(e => e.IdCompany == idCompany && e.Id == entry.IdFolderStructure && entry.IdFolderStructure != Guid.Empty);
                switch (action)
                {
                    case PersistAction.Create:
                    case PersistAction.Add:
                    case PersistAction.Copy:
                        stored = new FolderStructureEntry { IdCompany = idCompany, Id = Guid.NewGuid() };
                        Entries.Add(stored);
                        break;

                    case PersistAction.Delete:
                        if (stored != null)
                        {
                            Delete(stored);
                            Renumber(idCompany, stored.IdParent, null);
                        }

                        return entry.IdFolderStructure;

                    default:
                        if (stored == null)
                        {
                            throw new FaultException("Den Eintrag " + entry.DocumentName + " gibt es nicht.");
                        }

                        break;
                }

                stored.IdParent = entry.IdParentFolderStructure;
                stored.Name = entry.DocumentName;
                stored.Year = entry.CalendarYear;
                stored.Type = entry.FolderStructureType;
                stored.IdTemplate = entry.DocumentTemplate == null ? Guid.Empty : entry.DocumentTemplate.Id;
                stored.OrderId = entry.OrderId;
                stored.IdFilterGroup = entry.IdFilterGroup;
                stored.IdRegister = entry.IdRegister;
                stored.ReleaseType = entry.ReleaseType;
                stored.LinkSourceId = entry.LinkSourceId;
                stored.DocumentSettings = entry.DocumentSettings;
                Renumber(idCompany, stored.IdParent, stored);
                return stored.Id;
            }
        }

        /// <summary>
        /// Numbers the entries under the parent 0, 1, 2 ... in their order; the stored entry takes the place of its OrderId.
        /// </summary>
        private void Renumber(Guid idCompany, Guid idParent, FolderStructureEntry stored)
        {
            List<FolderStructureEntry> siblings = Entries
                .Where(e => e.IdCompany == idCompany && e.IdParent == idParent && e != stored && e.Id != Guid.Empty)
                .OrderBy(e => e.OrderId).ToList();
            if (stored != null)
            {
                siblings.Insert(Math.Min(Math.Max(stored.OrderId, 0), siblings.Count), stored);
            }

            for (int i = 0; i < siblings.Count; i++)
            {
                siblings[i].OrderId = i;
            }
        }

        private void Delete(FolderStructureEntry entry)
        {
            foreach (FolderStructureEntry child in Entries.Where(e => e.IdCompany == entry.IdCompany && e.IdParent == entry.Id).ToList())
            {
                Delete(child);
            }

            Entries.Remove(entry);
        }

        public DocumentTemplatePoco GetDocumentTemplate(Guid applicationId, int documentTemplateKey)
        {
            return _Data.List<DocumentTemplatePoco>("DocumentTemplates").FirstOrDefault(t => t.ApplicationId == applicationId && t.DocumentTemplateKey == documentTemplateKey);
        }

        public List<FilterGroupPocoOld> GetFilterGroups(Guid idCompany)
        {
            lock (_Data)
            {
                return FilterGroups.Where(f => f.IdCompany == Guid.Empty || f.IdCompany == idCompany).Select(ToPoco).ToList();
            }
        }

        public Guid PersistFilterGroup(Guid idCompany, FilterGroupPocoOld filterGroup, PersistAction action)
        {
            lock (_Data)
            {
                FilterGroupEntry stored = FilterGroups.FirstOrDefault(f => f.Id == filterGroup.IdFilterGroup && filterGroup.IdFilterGroup != Guid.Empty);
                if (action == PersistAction.Delete)
                {
                    if (stored != null)
                    {
                        FilterGroups.Remove(stored);
                    }

                    return filterGroup.IdFilterGroup;
                }

                if (stored == null)
                {
                    stored = new FilterGroupEntry { IdCompany = idCompany, Id = Guid.NewGuid() };
                    FilterGroups.Add(stored);
                }

                stored.IdDefaultRegister = filterGroup.IdDefaultRegister;
                stored.DisplayName = filterGroup.DisplayName;
                stored.IsUserDefined = filterGroup.IsUserDefined;
                stored.OrderId = filterGroup.OrderId;
                stored.ResxKeyTitle = filterGroup.ResxKeyTitle;
                stored.ResxNameTitle = filterGroup.ResxNameTitle;
                stored.ResxKeyImage = filterGroup.ResxKeyImage;
                stored.ResxNameImage = filterGroup.ResxNameImage;
                return stored.Id;
            }
        }

        public List<FilterGroupPocoOld> RestoreDefaultFilterGroups(Guid idCompany)
        {
            lock (_Data)
            {
                FilterGroups.RemoveAll(f => f.IdCompany == idCompany && f.IsUserDefined);
                var remaining = new HashSet<Guid>(FilterGroups.Select(f => f.Id));
                foreach (FolderStructureEntry entry in Entries.Where(e => e.IdCompany == idCompany && e.IdFilterGroup != Guid.Empty && !remaining.Contains(e.IdFilterGroup)))
                {
                    entry.IdFilterGroup = Guid.Empty;
                }

                return GetFilterGroups(idCompany);
            }
        }

        public List<ReleasedDocumentPoco> GetReleasedDocuments(Guid idCompany, Guid idFolderStructure)
        {
            lock (_Data)
            {
                return _Data.List<ReleasedDocumentEntry>("ReleasedDocuments")
                    .Where(r => r.IdCompany == idCompany && r.IdFolderStructure == idFolderStructure)
                    .Select(r => new ReleasedDocumentPoco { IdFolderStructure = r.IdFolderStructure, IdReleasedDocument = r.Id, UserName = r.UserName, DisplayName = r.DisplayName })
                    .ToList();
            }
        }

        /// <summary>
        /// Setzt die Freigabeart. Zurück auf lokalen Zugriff geht es nur, solange kein Benutzer auf das Dokument verknüpft;
        /// sonst nennt das Ergebnis diese Benutzer.
        /// </summary>
        public ReleaseDocumentResult ReleaseDocument(Guid idCompany, Guid idFolderStructure, ReleaseType releaseType, bool check)
        {
            lock (_Data)
            {
                var result = new ReleaseDocumentResult();
                FolderStructureEntry entry = Entries.FirstOrDefault(e => e.IdCompany == idCompany && e.Id == idFolderStructure);
                if (entry == null)
                {
                    return result;
                }

                if (releaseType == ReleaseType.LocalAccess)
                {
                    result.UsersWithLinkToDocument = GetReleasedDocuments(idCompany, idFolderStructure);
                }

                result.Successful = result.UsersWithLinkToDocument.Count == 0;
                if (result.Successful && !check)
                {
                    entry.ReleaseType = releaseType;
                }

                return result;
            }
        }

        private DocumentPoco ToPoco(FolderStructureEntry entry)
        {
            return new DocumentPoco
            {
                IdFolderStructure = entry.Id,
                IdParentFolderStructure = entry.IdParent,
                IdDocumentInfo = entry.Id,
                DocumentName = entry.Name,
                CalendarYear = entry.Year,
                FolderStructureType = entry.Type,
                DocumentTemplate = _Data.List<DocumentTemplatePoco>("DocumentTemplates").FirstOrDefault(t => t.Id == entry.IdTemplate),
                OrderId = entry.OrderId,
                IdFilterGroup = entry.IdFilterGroup,
                IdRegister = entry.IdRegister,
                ReleaseType = entry.ReleaseType,
                LinkSourceId = entry.LinkSourceId,
                DocumentSettings = entry.DocumentSettings
            };
        }

        private static FilterGroupPocoOld ToPoco(FilterGroupEntry entry)
        {
            return new FilterGroupPocoOld
            {
                IdFilterGroup = entry.Id,
                IdDefaultRegister = entry.IdDefaultRegister,
                DisplayName = entry.DisplayName,
                IsUserDefined = entry.IsUserDefined,
                OrderId = entry.OrderId,
                ResxKeyTitle = entry.ResxKeyTitle,
                ResxNameTitle = entry.ResxNameTitle,
                ResxKeyImage = entry.ResxKeyImage,
                ResxNameImage = entry.ResxNameImage
            };
        }
    }
}
