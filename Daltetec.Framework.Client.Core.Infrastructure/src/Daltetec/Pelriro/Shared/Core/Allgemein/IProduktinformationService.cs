using System.ServiceModel;

namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>Dienst des Anwendungsservers für die Produktinformationen.</summary>
    [ServiceContract]
    public interface IProduktinformationService
    {
        /// <summary>Der Neuigkeiten-Feed als RSS-Text, oder null.</summary>
        [OperationContract]
        string GetRssFeed();
    }
}
