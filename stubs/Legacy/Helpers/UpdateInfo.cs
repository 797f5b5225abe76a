// Stand-in for the legacy host's UpdateInfo: whether updates wait to be installed (the internet
// assistant's ini file lists them under [Available]) and the host's system-requirements check,
// which has no warning here.
using System.IO;

namespace Daltetec.Pelriro.Client.Legacy.Common.Helpers
{
    public class UpdateInfo
    {
        private readonly LegacySrpConfiguration _Configuration;

        public UpdateInfo(LegacySrpConfiguration configuration)
        {
            _Configuration = configuration;
        }

        public bool UpdatesAvailable()
        {
            if (string.IsNullOrEmpty(_Configuration.BewegungsdatenPfad))
            {
                return false;
            }

            string iniFile = Path.Combine(_Configuration.BewegungsdatenPfad, "NG", "Internet-Assistent", "Config", "adupdates.ini");
            return UpdateInformation.GetUpdates(iniFile, "Available").Count > 0;
        }

        public static bool HasSystemRequirementsWarning(out string message)
        {
            message = string.Empty;
            return false;
        }
    }
}
