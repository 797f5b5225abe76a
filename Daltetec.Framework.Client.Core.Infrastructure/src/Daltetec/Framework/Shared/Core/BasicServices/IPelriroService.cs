using System;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Dienst des Anwendungsservers für Mandanten. Die Mandanten kommen mit ihren Jahren und Strukturjahren.
    /// </summary>
    [ServiceContract]
    public interface IPelriroService
    {
        [OperationContract]
        CompanyPoco GetCompanyByPerson(Guid companyPersonId);

        [OperationContract]
        CompanyPoco GetCompany(int companyNumber, CompanyType companyType);
    }
}
