// Stand-in for the legacy host's UpdateInformation: reads the update lists of the internet
// assistant's ini file. The disc and master-data states are reported by the host's update service,
// which is not here: the host sets them (empty: nothing ready).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Daltetec.Pelriro.Client.Legacy.Common.Helpers
{
    public static class UpdateInformation
    {
        static UpdateInformation()
        {
            UpdateAvailable = string.Empty;
            StammdatBereit = string.Empty;
            DVDAvailable = string.Empty;
            DVDAvailableOnline = string.Empty;
        }

        /// <summary>Die Nummer der bereitliegenden Aktualisierung.</summary>
        public static string UpdateAvailable { get; set; }

        /// <summary>Die bereitliegenden Stammdaten (z.B. "Buchungsvorlagen + Kontenrahmen").</summary>
        public static string StammdatBereit { get; set; }

        /// <summary>Die Version der DVD, die zur Installation bereitliegt.</summary>
        public static string DVDAvailable { get; set; }

        /// <summary>Die Version der DVD, die online bereitsteht.</summary>
        public static string DVDAvailableOnline { get; set; }

        /// <summary>
        /// Die Einträge des Abschnitts section der ini-Datei (je Zeile "Schlüssel=Aktualisierung" die Aktualisierung).
        /// </summary>
        public static List<string> GetUpdates(string iniFile, string section)
        {
            var updates = new List<string>();
            if (!File.Exists(iniFile))
            {
                return updates;
            }

            string current = null;
            foreach (string rawLine in File.ReadAllLines(iniFile, Encoding.Default))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (line.Length > 0 && line[0] != ';' && string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    int equals = line.IndexOf('=');
                    updates.Add(equals < 0 ? line : line.Substring(equals + 1).Trim());
                }
            }

            return updates;
        }
    }
}
