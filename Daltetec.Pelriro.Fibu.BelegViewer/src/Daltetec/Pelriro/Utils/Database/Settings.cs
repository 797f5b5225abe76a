/*
 * Reads the provider invariant name and the connection string of a named connectionStrings entry
 * from the application's configuration, by default the entry named by DefaultConnectionStringName.
 * A missing entry throws ConfigurationErrorsException at construction.
 */
using System.Configuration;

namespace Daltetec.Pelriro.Utils.Database
{
    /// <summary>
    /// Verbindungseinstellungen aus der .config des Programms: der Eintrag "Pelriro" unter
    /// connectionStrings mit Provider (invariant name) und Verbindungszeichenfolge.
    /// </summary>
    public class Settings
    {
        public const string DefaultConnectionStringName = "Pelriro";

        public Settings()
            : this(DefaultConnectionStringName)
        {
        }

        public Settings(string connectionStringName)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connectionStringName];
            if (settings == null)
            {
                throw new ConfigurationErrorsException("Die Verbindungszeichenfolge '" + connectionStringName + "' fehlt in der Konfiguration.");
            }
            ProviderName = settings.ProviderName;
            ConnectionString = settings.ConnectionString;
        }

        /// <summary>
        /// Both values have setters, so they can be replaced after reading, before Database takes
        /// them over.
        /// </summary>
        public string ProviderName { get; set; }

        public string ConnectionString { get; set; }
    }
}
