/*
 * Reads each setting from the setting service once per scope and key and keeps it in a dictionary;
 * writes go to the service without touching that dictionary. When the service returns null, a new
 * setting with only key and scope is cached in its place, so later calls don't ask again.
 */
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BasicServices;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// ISettingCmc über den Anwendungsserver (ISettingService); gelesene Einstellungen werden je Schlüssel und Bereich gehalten.
    /// </summary>
    public class SettingCmcClient : ISettingCmc
    {
        private readonly IServiceLocator _ServiceLocator;
        private readonly Dictionary<string, SettingPoco> _Settings = new Dictionary<string, SettingPoco>();

        public SettingCmcClient(IServiceLocator serviceLocator)
        {
            _ServiceLocator = serviceLocator;
        }

        public ISetting GetOrCreateSetting(string settingKey, SettingScopes scope)
        {
            // The scope's name, a bar, then the key, so equal keys in different scopes are cached
            // separately.
            string key = scope + "|" + settingKey;
            SettingPoco setting;
            // The service call runs inside the lock, so concurrent callers wait and each key is
            // fetched only once.
            lock (_Settings)
            {
                if (!_Settings.TryGetValue(key, out setting))
                {
                    setting = _ServiceLocator.ExecuteChannelFunc<ISettingService, SettingPoco>(s => s.GetSetting(settingKey, scope))
                              ?? new SettingPoco { SettingKey = settingKey, Scope = scope };
                    _Settings[key] = setting;
                }
            }

            return setting;
        }

        public void WriteSetting(ISetting setting)
        {
            var poco = new SettingPoco { SettingKey = setting.SettingKey, Scope = setting.Scope, SettingValue = setting.SettingValue };
            _ServiceLocator.ExecuteChannelAction<ISettingService>(s => s.WriteSetting(poco));
        }
    }
}
