namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Einstellungen, die der Anwendungsserver unter einem Schlüssel speichert.
    /// </summary>
    public interface ISettingCmc
    {
        /// <summary>Die Einstellung zum Schlüssel; eine neue hat den Wert null, bis sie geschrieben wird.</summary>
        ISetting GetOrCreateSetting(string settingKey, SettingScopes scope);

        void WriteSetting(ISetting setting);
    }
}
