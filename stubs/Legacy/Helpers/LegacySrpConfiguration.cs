// Stand-in for the legacy host's LegacySrpConfiguration: the folders of the installation. The
// movement-data folder comes from the appSetting "BewegungsdatenPfad" of the program's .config.
using System.Configuration;

namespace Daltetec.Pelriro.Client.Legacy.Common.Helpers
{
    public class LegacySrpConfiguration
    {
        public LegacySrpConfiguration()
        {
            BewegungsdatenPfad = ConfigurationManager.AppSettings["BewegungsdatenPfad"];
        }

        /// <summary>Der Ordner der Bewegungsdaten.</summary>
        public string BewegungsdatenPfad { get; set; }
    }
}
