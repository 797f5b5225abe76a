/*
 * Contract for the template picker's view model. Callers read and set the selected template, add a
 * copy through CreateAndAddCompanyTemplate, remove, restore or cancel an item, and look one up by
 * Guid or by a predicate.
 */
using System;

namespace Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection
{
    /// <summary>
    /// Die Auswahl der Ordnerstrukturvorlagen: anlegen, löschen, wiederherstellen und suchen.
    /// </summary>
    public interface ICompanyTemplateSelectionViewModel
    {
        ICompanyTemplateViewModel SelectedCompanyTemplate { get; set; }

        bool CloseOnDoubleClick { get; set; }

        ICompanyTemplateViewModel CreateAndAddCompanyTemplate(ICompanyTemplateViewModel currItem, string companyName, bool update);

        /// <summary>
        /// The flag defaults to false, so a call without it asks for the non-permanent removal.
        /// </summary>
        void RemoveCompanyTemplate(ICompanyTemplateViewModel vm, bool isDeletePermanently = false);

        void RestoreCompanyTemplate(ICompanyTemplateViewModel vm);

        void CancelCompanyTemplate(ICompanyTemplateViewModel vm);

        ICompanyTemplateViewModel GetCompanyTemplate(Guid id);

        ICompanyTemplateViewModel Find(Func<ICompanyTemplateViewModel, bool> predicate);
    }
}
