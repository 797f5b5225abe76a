using System;
using System.Collections.Generic;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Die Liste der zuletzt verwendeten Mandanten und Dokumente (höchstens MaxRecentItems je Liste; angeheftete bleiben).
    /// </summary>
    public interface IRecentDocumentItemCmc
    {
        event EventHandler<RecentCompanyEventArgs> CompanyAdded;
        event EventHandler<RecentCompanyEventArgs> CompanyUpdated;
        event EventHandler<RecentCompanyEventArgs> CompanyRemoved;
        event EventHandler<RecentDocumentEventArgs> DocumentAdded;
        event EventHandler<RecentDocumentEventArgs> DocumentUpdated;
        event EventHandler<RecentDocumentEventArgs> DocumentRemoved;

        int MaxRecentItems { get; }

        IEnumerable<RecentCompanySettingsPoco> GetRecentSettingCompanies();

        /// <summary>
        /// Nimmt den Mandanten auf oder aktualisiert ihn. Mit updateOnly wird nur ein vorhandener Eintrag gespeichert (z.B. nach dem Anheften).
        /// </summary>
        void AddOrUpdateCompany(CompanyPoco company, bool updateOnly);

        void AddOrUpdateDocument(CompanyPoco company, DocumentPoco document, bool updateOnly);

        void RemoveRecentDocument(ICompany company, DocumentPoco document);
    }
}
