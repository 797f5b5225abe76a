/*
 * WCF contract for master data lookups. Each operation takes no parameters and returns its list of
 * places, countries or communication means in one call.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten
{
    /// <summary>Dienst des Anwendungsservers für die Basisstammdaten.</summary>
    [ServiceContract]
    public interface IBasisStammdatenService
    {
        [OperationContract]
        List<OrtPoco> GetAllOrte();

        [OperationContract]
        List<LandPoco> GetAllLaender();

        [OperationContract]
        List<KommunikationsmittelPoco> GetAllKommunikationsmittel();
    }
}
