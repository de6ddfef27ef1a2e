using System;
using System.IO;

namespace MyNetLibrary.Class
{
    /// <summary>
    /// Reads values from an INI file: [section] lines, then key=value lines. Lines starting with
    /// ';' or '#' are comments, and section and key names match without regard to case.
    /// </summary>
    public class IniManager
    {
        private readonly string path;

        public IniManager(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Returns the trimmed value of the key in the section, or defaultValue when the file,
        /// the section or the key is missing.
        /// </summary>
        public string ReadIniFile(string section, string key, string defaultValue)
        {
            if (!File.Exists(path))
            {
                return defaultValue;
            }

            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int equals = line.IndexOf('=');
                if (inSection && equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(equals + 1).Trim();
                }
            }
            return defaultValue;
        }
    }
}
