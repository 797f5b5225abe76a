/*
 * Builds a document window title from the document's name, its calendar year and the current
 * company. The name goes into a composite format string that is extended step by step. The year is
 * placed before the name when several years are selected, and the company name and number are put
 * in front when the document is not docked.
 */
using System;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Linq;

#nullable enable
namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>
    /// ExtensionMethods class.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Gets the full document title.
        /// </summary>
        /// <param name="documentPoco">DocumentPoco.</param>
        /// <param name="ServiceLocator">IServiceLocator.</param>
        /// <param name="navigationCmc">INavigationCmc.</param>
        /// <param name="localizedResourceProvider">ILocalizedResourceProvider.</param>
        /// <param name="isDocked">bool.</param>
        /// <returns>string type.</returns>
        public static string GetFullDocumentTitle(this DocumentPoco documentPoco, IServiceLocator ServiceLocator, INavigationCmc? navigationCmc, ILocalizedResourceProvider localizedResourceProvider, bool isDocked)
        {
            // When IsRegistered reports no DocumentPoco registration, an empty title is returned
            // and nothing else is read.
            if (!ServiceLocator.IsRegistered<DocumentPoco>())
            {
                return string.Empty;
            }

            string titleFormat = "{0}";
            string documentName = string.Empty;
            string? settingsDocName = null;

            // DocumentTemplate must be an INavigationItem, or this cast throws
            // InvalidCastException.
            if (!((INavigationItem)documentPoco.DocumentTemplate).ResxKeyTitle.IsNullOrEmpty())
            {
                settingsDocName = localizedResourceProvider.GetString(((INavigationItem)documentPoco.DocumentTemplate).ResxKeyTitle, ((INavigationItem)documentPoco.DocumentTemplate).ResxNameTitle);
            }

            // The localized title is taken whenever the template has one; without a resource key,
            // or when it equals DocumentName anyway, DocumentName is used.
            if (settingsDocName is null || settingsDocName.IsNullOrEmpty() ||
                settingsDocName == documentPoco.DocumentName)
            {
                documentName = documentPoco.DocumentName;
            }
            else
            {
                documentName = settingsDocName;
            }

            // navigationCmc is dereferenced here without a null check, so callers must pass a
            // non-null value even though the parameter is nullable.
            if (navigationCmc!.SelectedYears.Count() > 1)
            {
                if (documentPoco.CalendarYear != 0)
                {
                    // The indices follow the FormatWith arguments below: {0} is the name and {1}
                    // the year. A year of 0 keeps the plain name.
                    titleFormat = "{1} - {0}";
                }
            }

            string companyName = string.Empty;
            int companyNumber = 0;
            if (!isDocked)
            {
                // Example: with company "North", number 12 and one selected year, a floating
                // document gets "North (12) - Invoice"; number 0 gives "North - Invoice".
                string companyFormat = navigationCmc.CurrentCompany.CompanyNumber != 0 ? "{2} ({3})" : "{2}";
                titleFormat = $"{companyFormat} - {titleFormat}";
                companyNumber = navigationCmc.CurrentCompany.CompanyNumber;
                companyName = navigationCmc.CurrentCompany.Name;
            }

            // Values are formatted with the CurrentUICulture of the dispatcher's thread; docked
            // titles pass an empty company name and 0, which their format never uses.
            return titleFormat.FormatWith(ServiceLocator.GetDispatcher().Thread.CurrentUICulture, documentName, documentPoco.CalendarYear, companyName, companyNumber);
        }
    }
}
