using System;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>Dienst des Anwendungsservers für die Ordnerstrukturvorlagen.</summary>
    [ServiceContract]
    public interface ICompanyTemplateService
    {
        /// <summary>Legt eine Vorlage mit dem Namen text als Kopie der Vorlage sourceTemplateId an.</summary>
        [OperationContract]
        CompanyStructureNameTemplatePoco CreateCompanyTemplate(Guid sourceTemplateId, string text, int original, bool deleted);
    }
}
