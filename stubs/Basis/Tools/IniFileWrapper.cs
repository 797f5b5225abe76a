// Stand-in for Basis.Tools.IniFileWrapper: reads values from an INI file ([Section] Key=Value),
// section and key compared without case as Windows' profile functions do.
using System;
using System.IO;
using System.Text;

namespace Basis.Tools
{
    public class IniFileWrapper
    {
        private readonly string _FileName;

        public IniFileWrapper(string fileName)
        {
            _FileName = fileName;
        }

        public string FileName => _FileName;

        /// <summary>The value of the key in the section, or an empty string when the file, section or key is missing.</summary>
        public string GetIniValue(string section, string key)
        {
            if (!File.Exists(_FileName))
            {
                return string.Empty;
            }
            string current = null;
            foreach (string rawLine in File.ReadAllLines(_FileName, Encoding.Default))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';')
                {
                    continue;
                }
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(equals + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}
