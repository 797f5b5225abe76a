/*
 * WCF contract for the bank directory; GetAllBanken returns the whole list in one call.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.Bank
{
    /// <summary>Dienst des Anwendungsservers für das Bankenverzeichnis.</summary>
    [ServiceContract]
    public interface IBankService
    {
        [OperationContract]
        List<BankPoco> GetAllBanken();
    }
}
