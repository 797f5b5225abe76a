using System.Runtime.InteropServices;
using System.ServiceModel;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Der Basisdienst des Anwendungsservers (Endpunkt "FrameworkBasicsEndpoint"); über ihn werden die
    /// Adressen der Moduldienste geladen.
    /// </summary>
    [ServiceContract]
    [Guid("5B0E7A61-3C52-4C1E-9F0B-6B1D0C3A7E21")]
    public interface IFrameworkSvc
    {
        /// <summary>
        /// Liefert die relative Adresse des Dienstes mit dem Vertrag contractName.
        /// </summary>
        [OperationContract]
        string LoadModule(string contractName);
    }
}
