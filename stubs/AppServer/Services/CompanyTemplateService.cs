// Stand-in for the application server's company-template service (ICompanyTemplateService): the
// section "CompanyTemplates". A new template copies the kind of its source under a new id and name.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace AppServer.Services
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class CompanyTemplateService : ICompanyTemplateService
    {
        private readonly List<CompanyStructureNameTemplatePoco> _Templates;

        public CompanyTemplateService(SeedData data)
        {
            _Templates = data.List<CompanyStructureNameTemplatePoco>("CompanyTemplates");
        }

        public CompanyStructureNameTemplatePoco CreateCompanyTemplate(Guid sourceTemplateId, string text, int original, bool deleted)
        {
            CompanyStructureNameTemplatePoco source = _Templates.Find(t => t.Id == sourceTemplateId);
            if (source == null)
            {
                throw new FaultException("Die Vorlage " + sourceTemplateId + " gibt es nicht.");
            }

            var template = new CompanyStructureNameTemplatePoco
            {
                Id = Guid.NewGuid(),
                Text = text,
                Aktentyp = source.Aktentyp,
                Original = original,
                DeleteFlag = deleted ? 1 : 0
            };
            _Templates.Add(template);
            return template;
        }
    }
}
