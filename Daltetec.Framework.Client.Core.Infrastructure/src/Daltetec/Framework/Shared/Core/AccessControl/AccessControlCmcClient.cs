/*
 * Answers permission questions from the grants the access-control service returns, which are
 * loaded on first use. Each IsAccessAllowed overload turns its subject into a category and a key
 * and goes through Check; VerifyAccessAllowed throws instead. Allowed merges the flags of every
 * grant whose category matches, whose key is "*" or equal, and whose company number is 0 or the
 * given company's. It permits only when all requested flags are in that union.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Shared.Core.AccessControl
{
    /// <summary>
    /// IAccessControlCmc über die Rechte, die der Anwendungsserver (IAccessControlService) für den Benutzer liefert:
    /// erlaubt ist, was die passenden Rechte zusammen gewähren. Eine Verweigerung meldet ein übergebener IExceptionManager.
    /// </summary>
    public class AccessControlCmcClient : IAccessControlCmc
    {
        private readonly IServiceLocator _ServiceLocator;
        private List<AccessControlGrantPoco> _Grants;

        public AccessControlCmcClient(IServiceLocator serviceLocator)
        {
            _ServiceLocator = serviceLocator;
        }

        private List<AccessControlGrantPoco> Grants
        {
            get
            {
                // A null answer becomes an empty list, so no grant matches; the list is never
                // reloaded for this instance.
                return _Grants ?? (_Grants = _ServiceLocator.ExecuteChannelFunc<IAccessControlService, List<AccessControlGrantPoco>>(s => s.GetGrants()) ?? new List<AccessControlGrantPoco>());
            }
        }

        public bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, IExceptionManager exceptionManager)
        {
            // Key "*" is matched only by grants whose key is "*", so a grant for a single key
            // never allows company-level access.
            return Check(accessPermission, company, "Company", "*", exceptionManager);
        }

        public bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, int calendarYear, IExceptionManager exceptionManager)
        {
            return Check(accessPermission, company, "Year", calendarYear.ToString(), exceptionManager);
        }

        public bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, Guid functionPermissionId, IExceptionManager exceptionManager = null)
        {
            return Check(accessPermission, company, "Function", functionPermissionId.ToString(), exceptionManager);
        }

        public bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions permissions, ICompany company, IDocument accesscontrolled, IExceptionManager exceptionManager)
        {
            var document = accesscontrolled as DocumentPoco;
            // Only a DocumentPoco supplies its folder-structure id as the key; any other IDocument
            // gets an empty key, which only "*" grants match.
            return Check(permissions, company, "Document", document == null ? string.Empty : document.IdFolderStructure.ToString(), exceptionManager);
        }

        public bool IsAccessAllowed(IServiceLocator serviceLocator, IAccessControlPrincipal principal, AccessControlPermissions permissions, ICompany company, DocumentTemplatePoco documentType, IExceptionManager exceptionManager = null)
        {
            return Check(permissions, company, "Template", documentType.Id.ToString(), exceptionManager);
        }

        public void VerifyAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, Guid functionPermissionId, string securableCategoryName, Guid securableId)
        {
            // Fails with UnauthorizedAccessException directly instead of going through an
            // exception manager.
            if (!Allowed(accessPermission, company, securableCategoryName, securableId.ToString()))
            {
                throw new UnauthorizedAccessException(string.Format("Keine Berechtigung {0} für {1} {2}.", accessPermission, securableCategoryName, securableId));
            }
        }

        private bool Check(AccessControlPermissions accessPermission, ICompany company, string category, string key, IExceptionManager exceptionManager)
        {
            bool allowed = Allowed(accessPermission, company, category, key);
            // With no exception manager, a denial is only the false result. With one, the denial
            // goes to it under the user-facing policy, and false is returned if control comes
            // back.
            if (!allowed && exceptionManager != null)
            {
                exceptionManager.RethrowRecommended(new UnauthorizedAccessException(string.Format("Keine Berechtigung {0} für {1} {2}.", accessPermission, category, key)), ExceptionPolicy.UserFacing);
            }

            return allowed;
        }

        private bool Allowed(AccessControlPermissions accessPermission, ICompany company, string category, string key)
        {
            // Example: one grant gives flag A for company 0 with key "*", another gives flag B for
            // company 5 with key "K". Asking for A and B with company 5 and key "K" yields A|B and
            // is allowed; with company 7 only A is granted, so it is denied. A null company
            // matches only company-0 grants.
            AccessControlPermissions granted = Grants
                .Where(g => g.Category == category && (g.Key == "*" || g.Key == key) && (g.CompanyNumber == 0 || (company != null && g.CompanyNumber == company.CompanyNumber)))
                .Aggregate(AccessControlPermissions.None, (p, g) => p | g.Permissions);
            return (granted & accessPermission) == accessPermission;
        }
    }
}
