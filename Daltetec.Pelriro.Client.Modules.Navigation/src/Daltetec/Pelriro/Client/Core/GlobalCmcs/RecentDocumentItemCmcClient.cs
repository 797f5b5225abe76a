/*
 * Keeps a list of recently used companies, each with its own list of recent documents, and stores
 * the whole list as one XML string in a system-scope setting. The list is read lazily on the first
 * access to Companies and then held in memory. Each change edits that in-memory list, raises the
 * matching Added, Updated or Removed event, and ends with Save, which serializes the full list
 * again and writes it back through ISettingCmc. New entries go to the front, and Trim drops
 * unpinned entries from the back once a list grows past MaxRecentItems. Adding a document for an
 * unknown company first adds the company.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Führt die zuletzt verwendeten Mandanten und Dokumente und speichert sie als Einstellung des Benutzers.
    /// Neue Einträge kommen nach vorn; über MaxRecentItems hinaus fallen die ältesten nicht angehefteten heraus.
    /// </summary>
    public class RecentDocumentItemCmcClient : IRecentDocumentItemCmc
    {
        /// <summary>
        /// Companies and Save both use this key with SettingScopes.System, so the value that is
        /// read and the value that is written are the same setting.
        /// </summary>
        private const string SETTINGS_KEY = "Database_Daltetec.Pelriro.Client.Core.GlobalCmcs.RecentDocumentItemCmc.RecentItems";

        private readonly ISettingCmc _SettingCmc;
        /// <summary>
        /// Null until the first read through Companies. After that it is the only copy that gets
        /// edited, and Save writes it out whole.
        /// </summary>
        private List<RecentCompanySettingsPoco> _Companies;

        public RecentDocumentItemCmcClient(ISettingCmc settingCmc)
        {
            _SettingCmc = settingCmc;
        }

        public event EventHandler<RecentCompanyEventArgs> CompanyAdded;
        public event EventHandler<RecentCompanyEventArgs> CompanyUpdated;
        public event EventHandler<RecentCompanyEventArgs> CompanyRemoved;
        public event EventHandler<RecentDocumentEventArgs> DocumentAdded;
        public event EventHandler<RecentDocumentEventArgs> DocumentUpdated;
        public event EventHandler<RecentDocumentEventArgs> DocumentRemoved;

        public int MaxRecentItems
        {
            // Trim applies this bound to the company list and, separately, to each company's
            // document list. That keeps up to 10 companies with up to 10 documents each, and more
            // only when pinned entries fill a list.
            get { return 10; }
        }

        private List<RecentCompanySettingsPoco> Companies
        {
            get
            {
                // The setting is read only once per instance, so later changes to the stored value
                // are not picked up, and the next Save overwrites them with this list.
                if (_Companies == null)
                {
                    string value = _SettingCmc.GetOrCreateSetting(SETTINGS_KEY, SettingScopes.System).SettingValue;
                    // A null or empty value starts an empty list. Malformed XML makes the
                    // serializer throw out of this getter.
                    _Companies = string.IsNullOrEmpty(value) ? new List<RecentCompanySettingsPoco>() : Deserialize(value);
                }

                return _Companies;
            }
        }

        public IEnumerable<RecentCompanySettingsPoco> GetRecentSettingCompanies()
        {
            // Returns a new list, so callers can enumerate it while entries are added or trimmed.
            // The entry objects in it are the same ones that are stored.
            return Companies.ToList();
        }

        /// <summary>
        /// With updateOnly true, an unknown company is ignored, and a known one only raises
        /// CompanyUpdated and is saved. With updateOnly false, an unknown company goes to the
        /// front, and a known one gets OpenedAt set to now. A known entry keeps its list position
        /// in both cases.
        /// </summary>
        public void AddOrUpdateCompany(CompanyPoco company, bool updateOnly)
        {
            RecentCompanySettingsPoco entry = Companies.FirstOrDefault(c => c.Company.Equals(company));
            if (entry == null)
            {
                if (updateOnly)
                {
                    return;
                }

                entry = new RecentCompanySettingsPoco { Company = company, OpenedAt = DateTime.Now };
                Companies.Insert(0, entry);
                CompanyAdded.SafeInvoke(this, new RecentCompanyEventArgs(entry));
                // Trim runs after CompanyAdded, so listeners see the new entry before any
                // CompanyRemoved. For example, an 11th unpinned company removes the last unpinned
                // entry from the back.
                Trim(Companies, c => CompanyRemoved.SafeInvoke(this, new RecentCompanyEventArgs(c)));
            }
            else
            {
                if (!updateOnly)
                {
                    entry.OpenedAt = DateTime.Now;
                }

                CompanyUpdated.SafeInvoke(this, new RecentCompanyEventArgs(entry));
            }

            // Reached for every add or update, including an update that changed nothing, so each
            // such call writes the setting once.
            Save();
        }

        /// <summary>
        /// Follows the company pattern one level down: the company entry is found or created, then
        /// the document is looked up in that company's RecentDocuments. An unknown company with
        /// updateOnly true returns with no change and no save.
        /// </summary>
        public void AddOrUpdateDocument(CompanyPoco company, DocumentPoco document, bool updateOnly)
        {
            RecentCompanySettingsPoco companyEntry = Companies.FirstOrDefault(c => c.Company.Equals(company));
            if (companyEntry == null)
            {
                if (updateOnly)
                {
                    return;
                }

                // Adding the company raises CompanyAdded and saves on its own, so this path writes
                // the setting twice.
                AddOrUpdateCompany(company, false);
                // Finds the entry that AddOrUpdateCompany has just inserted.
                companyEntry = Companies.First(c => c.Company.Equals(company));
            }

            RecentDocumentSettingsPoco entry = companyEntry.RecentDocuments.FirstOrDefault(d => d.Document.Equals(document));
            if (entry == null)
            {
                if (updateOnly)
                {
                    return;
                }

                // The entry holds the result of Document.Clone(null) rather than the passed
                // instance. Its Company is the company argument.
                entry = new RecentDocumentSettingsPoco { Company = company, Document = document.Clone(null) };
                companyEntry.RecentDocuments.Insert(0, entry);
                DocumentAdded.SafeInvoke(this, new RecentDocumentEventArgs(entry));
                // Only this company's document list is trimmed here. The company list is left as
                // it is.
                Trim(companyEntry.RecentDocuments, d => DocumentRemoved.SafeInvoke(this, new RecentDocumentEventArgs(d)));
            }
            else
            {
                // The pin state is read before the document is replaced and written back
                // afterwards, so an update keeps the user's pinning. An updated document does not
                // move to the front.
                bool isPinned = entry.IsPinned;
                entry.Document = document.Clone(null);
                entry.IsPinned = isPinned;
                DocumentUpdated.SafeInvoke(this, new RecentDocumentEventArgs(entry));
            }

            Save();
        }

        /// <summary>
        /// Does nothing, with no event and no save, when either the company or the document is not
        /// found. The company entry stays even after its last document is removed.
        /// </summary>
        public void RemoveRecentDocument(ICompany company, DocumentPoco document)
        {
            RecentCompanySettingsPoco companyEntry = Companies.FirstOrDefault(c => c.Company.Equals(company));
            RecentDocumentSettingsPoco entry = companyEntry == null ? null : companyEntry.RecentDocuments.FirstOrDefault(d => d.Document.Equals(document));
            if (entry != null)
            {
                companyEntry.RecentDocuments.Remove(entry);
                DocumentRemoved.SafeInvoke(this, new RecentDocumentEventArgs(entry));
                Save();
            }
        }

        /// <summary>
        /// Removes entries from the back, skipping pinned ones, until the list is within
        /// MaxRecentItems, and calls removed for each dropped entry. Take 12 entries where the last
        /// 3 are pinned: the 9th and the 8th are removed. If no unpinned entry is left, it stops
        /// and the list stays above the limit.
        /// </summary>
        private void Trim<T>(List<T> list, Action<T> removed) where T : RecentSettingsItemPocoBase
        {
            while (list.Count > MaxRecentItems)
            {
                T last = list.LastOrDefault(i => !i.IsPinned);
                if (last == null)
                {
                    return;
                }

                list.Remove(last);
                removed(last);
            }
        }

        private void Save()
        {
            var builder = new StringBuilder();
            // The whole list is serialized every time, with the same contract type that
            // Deserialize reads back.
            using (var xml = System.Xml.XmlWriter.Create(builder))
            {
                new DataContractSerializer(typeof(List<RecentCompanySettingsPoco>)).WriteObject(xml, Companies);
            }

            // The setting object is fetched again rather than kept, its value is replaced, and it
            // is written back.
            ISetting setting = _SettingCmc.GetOrCreateSetting(SETTINGS_KEY, SettingScopes.System);
            setting.SettingValue = builder.ToString();
            _SettingCmc.WriteSetting(setting);
        }

        private static List<RecentCompanySettingsPoco> Deserialize(string value)
        {
            using (var reader = new StringReader(value))
            using (var xml = System.Xml.XmlReader.Create(reader))
            {
                return (List<RecentCompanySettingsPoco>)new DataContractSerializer(typeof(List<RecentCompanySettingsPoco>)).ReadObject(xml);
            }
        }
    }
}
