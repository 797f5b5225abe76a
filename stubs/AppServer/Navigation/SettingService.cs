// Stand-in for the application server: ISettingService over the "Settings" section of the data file, kept in memory.
using System.Linq;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.BasicServices;

namespace AppServer.Navigation
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SettingService : ISettingService
    {
        private readonly SeedData _Data;

        public SettingService(SeedData data)
        {
            _Data = data;
        }

        public SettingPoco GetSetting(string settingKey, SettingScopes scope)
        {
            lock (_Data)
            {
                SettingPoco setting = _Data.List<SettingPoco>("Settings").FirstOrDefault(s => s.SettingKey == settingKey && s.Scope == scope);
                return setting == null ? null : new SettingPoco { SettingKey = setting.SettingKey, Scope = setting.Scope, SettingValue = setting.SettingValue };
            }
        }

        public void WriteSetting(SettingPoco setting)
        {
            lock (_Data)
            {
                var settings = _Data.List<SettingPoco>("Settings");
                settings.RemoveAll(s => s.SettingKey == setting.SettingKey && s.Scope == setting.Scope);
                settings.Add(setting);
            }
        }
    }
}
