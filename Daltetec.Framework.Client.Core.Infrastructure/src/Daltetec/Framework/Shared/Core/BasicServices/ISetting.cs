/*
 * Contract for a named setting and its scope; only the value can be written.
 */
namespace Daltetec.Framework.Shared.Core.BasicServices
{
    public interface ISetting
    {
        string SettingKey { get; }

        SettingScopes Scope { get; }

        string SettingValue { get; set; }
    }
}
