using System.Collections.Generic;
using System.ServiceModel;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications
{
    /// <summary>Dienst des Anwendungsservers für die externen Programme.</summary>
    [ServiceContract]
    public interface IExternalApplicationsService
    {
        /// <summary>Die Programme, die für den Benutzer psId gelten.</summary>
        [OperationContract]
        List<ExternalApplicationPoco> GetAllExternalApplications(int psId);

        /// <summary>Speichert das Programm und liefert seinen ProgKey.</summary>
        [OperationContract]
        int WriteExternalApplication(ExternalApplicationPoco application);
    }
}
