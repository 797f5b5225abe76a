/*
 * ICompanyTemplateSelection over the application server's ICompanyTemplateService: a new template is
 * created on the server as a copy of the chosen one.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.CompanyTemplateSelection
{
    public class CompanyTemplateSelectionClient : ICompanyTemplateSelection
    {
        private readonly IServiceLocator _ServiceLocator;

        public CompanyTemplateSelectionClient(IServiceLocator serviceLocator)
        {
            _ServiceLocator = serviceLocator;
        }

        public CompanyStructureNameTemplatePoco GenerateCompanyList(ICompanyTemplateViewModel sourceItem, string companyName, int original, bool deleted)
        {
            return _ServiceLocator.ExecuteChannelFunc<ICompanyTemplateService, CompanyStructureNameTemplatePoco>(
                service => service.CreateCompanyTemplate(sourceItem.Id, companyName, original, deleted));
        }
    }
}
