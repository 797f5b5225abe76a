/*
 * Data-contract carrier for a setting exchanged with the setting service; unlike ISetting, key and
 * scope have public setters.
 */
using System.Runtime.Serialization;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    [DataContract]
    public class SettingPoco : ISetting
    {
        [DataMember] public string SettingKey { get; set; }
        [DataMember] public SettingScopes Scope { get; set; }
        [DataMember] public string SettingValue { get; set; }
    }
}
