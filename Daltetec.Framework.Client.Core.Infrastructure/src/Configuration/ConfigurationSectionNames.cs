/*
 * Holds configuration section name constants; because they are const, their values are compiled
 * into each caller.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure.Configuration
{
    public static class ConfigurationSectionNames
    {
        public const string OemDataConfiguration = "oemDataConfiguration";
    }
}
