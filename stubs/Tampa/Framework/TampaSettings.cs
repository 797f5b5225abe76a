// Stand-in for the host's TampaSettings (the code reaches it through "using Basis.Tools"): the folders
// of the installation, read from the program's .config (appSettings Tampa.ElsterPath, Tampa.HelpPath,
// Tampa.DataPath), by default below the program folder.
using System;
using System.Configuration;
using System.IO;

namespace Basis.Tools
{
    public class TampaSettings
    {
        public string ElsterPath
        {
            get { return Setting("Tampa.ElsterPath", "Elster"); }
        }

        public string HelpPath
        {
            get { return Setting("Tampa.HelpPath", "Hilfe"); }
        }

        /// <summary>The data folder, ending with a directory separator.</summary>
        public string DataPath()
        {
            string path = Setting("Tampa.DataPath", "Daten");
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        private static string Setting(string key, string defaultFolder)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(value))
            {
                value = defaultFolder;
            }
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value));
        }
    }
}
