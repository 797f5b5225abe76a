using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection
{
    /// <summary>
    /// Legt Ordnerstrukturvorlagen auf dem Anwendungsserver an.
    /// </summary>
    public interface ICompanyTemplateSelection
    {
        /// <summary>
        /// Legt eine Vorlage mit dem Namen companyName als Kopie der Vorlage sourceItem an und liefert sie.
        /// </summary>
        CompanyStructureNameTemplatePoco GenerateCompanyList(ICompanyTemplateViewModel sourceItem, string companyName, int original, bool deleted);
    }
}
