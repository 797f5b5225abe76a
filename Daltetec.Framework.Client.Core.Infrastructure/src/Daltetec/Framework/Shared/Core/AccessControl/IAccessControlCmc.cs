/*
 * Declares the permission checks, with one overload for each kind of object checked: a company, a
 * company in a calendar year, a function given by a Guid, a navigation entry, or a document
 * template. The bool overloads return the outcome. VerifyAccessAllowed throws instead and takes
 * the object as a category name plus a Guid.
 */
using System;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Shared.Core.AccessControl
{
    /// <summary>
    /// Prüft Berechtigungen des Benutzers auf Mandanten, Jahre, Funktionen, Vorlagen und Einträge.
    /// Ein übergebener IExceptionManager meldet eine Verweigerung dem Benutzer.
    /// </summary>
    public interface IAccessControlCmc
    {
        /// <summary>
        /// Checks the company itself. The exception manager has no default, so every caller must
        /// name one, even if only null.
        /// </summary>
        bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, IExceptionManager exceptionManager);

        /// <summary>
        /// Adds a calendar year to the company check.
        /// </summary>
        bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, int calendarYear, IExceptionManager exceptionManager);

        /// <summary>
        /// In this overload and the template one, the exception manager may be left out and is then
        /// null.
        /// </summary>
        bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, Guid functionPermissionId, IExceptionManager exceptionManager = null);

        bool IsAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions permissions, ICompany company, IDocument accesscontrolled, IExceptionManager exceptionManager);

        /// <summary>
        /// This is the only overload that takes an IServiceLocator, and it checks a template rather
        /// than a concrete entry.
        /// </summary>
        bool IsAccessAllowed(IServiceLocator serviceLocator, IAccessControlPrincipal principal, AccessControlPermissions permissions, ICompany company, DocumentTemplatePoco documentType, IExceptionManager exceptionManager = null);

        /// <summary>
        /// Wirft eine UnauthorizedAccessException, wenn die Berechtigung fehlt.
        /// </summary>
        void VerifyAccessAllowed(IAccessControlPrincipal principal, AccessControlPermissions accessPermission, ICompany company, Guid functionPermissionId, string securableCategoryName, Guid securableId);
    }
}
