using System.Collections.Generic;
using System.ServiceModel;

namespace Daltetec.Framework.Shared.Core.AccessControl
{
    /// <summary>
    /// Dienst des Anwendungsservers für die Rechte des angemeldeten Benutzers.
    /// </summary>
    [ServiceContract]
    public interface IAccessControlService
    {
        [OperationContract]
        List<AccessControlGrantPoco> GetGrants();
    }
}
