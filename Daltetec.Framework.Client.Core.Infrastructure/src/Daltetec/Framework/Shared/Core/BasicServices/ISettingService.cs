using System.ServiceModel;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Dienst des Anwendungsservers für Einstellungen. Eine unbekannte Einstellung kommt mit dem Wert null zurück.
    /// </summary>
    [ServiceContract]
    public interface ISettingService
    {
        [OperationContract]
        SettingPoco GetSetting(string settingKey, SettingScopes scope);

        [OperationContract]
        void WriteSetting(SettingPoco setting);
    }
}
