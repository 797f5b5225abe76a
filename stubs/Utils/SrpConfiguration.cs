// Stand-in for Daltetec.Pelriro.Utils.SrpConfiguration, the installation's configuration: the values
// come from appSettings of the program's .config (keys BewegungsdatenPfad and DmsClassname).
using System.Configuration;
using System.IO;

namespace Daltetec.Pelriro.Utils
{
    public class SrpConfiguration
    {
        /// <summary>Folder of the movement data, ending with a directory separator.</summary>
        public string BewegungsdatenPfad
        {
            get
            {
                string path = ConfigurationManager.AppSettings["BewegungsdatenPfad"] ?? string.Empty;
                return path.Length == 0 || path.EndsWith("\\") || path.EndsWith("/") ? path : path + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>Class name of the document management system the installation uses ("" for none).</summary>
        public string DmsClassname
        {
            get { return ConfigurationManager.AppSettings["DmsClassname"] ?? string.Empty; }
        }
    }
}
