// Stand-in for the application server: IPelriroService, the companies of the "Companies" section with their
// years; the structure years are the years that have a year folder in the "FolderStructure" section.
using System;
using System.Linq;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace AppServer.Navigation
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PelriroService : IPelriroService
    {
        private readonly SeedData _Data;

        public PelriroService(SeedData data)
        {
            _Data = data;
        }

        public CompanyPoco GetCompanyByPerson(Guid companyPersonId)
        {
            return WithStructureYears(_Data.List<CompanyPoco>("Companies").FirstOrDefault(c => c.PersonId == companyPersonId));
        }

        public CompanyPoco GetCompany(int companyNumber, CompanyType companyType)
        {
            return WithStructureYears(_Data.List<CompanyPoco>("Companies").FirstOrDefault(c => c.CompanyNumber == companyNumber && c.CompanyType == companyType));
        }

        private CompanyPoco WithStructureYears(CompanyPoco company)
        {
            if (company == null)
            {
                return null;
            }

            lock (_Data)
            {
                company.StructureYears = _Data.List<FolderStructureEntry>("FolderStructure")
                    .Where(e => e.IdCompany == company.Id && e.Type == FolderStructureType.Year && e.Year != 0)
                    .Select(e => e.Year).Distinct().OrderBy(y => y).ToList();
            }

            return company;
        }
    }
}
