using System.Collections.Generic;
using System.IO;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Reads files of "name=value" lines.
    /// </summary>
    public static class PropertiesFile
    {
        /// <summary>
        /// The name/value pairs of the file, both trimmed. Blank lines, lines starting with # and
        /// lines without = are skipped; a repeated name keeps its last value.
        /// </summary>
        public static IDictionary<string, string> Read(FileInfo file)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();

            foreach (string line in File.ReadAllLines(file.FullName))
            {
                string trimmedLine = line.Trim();
                int separator = trimmedLine.IndexOf('=');

                if (separator > 0 && !trimmedLine.StartsWith("#"))
                {
                    properties[trimmedLine.Substring(0, separator).Trim()] = trimmedLine.Substring(separator + 1).Trim();
                }
            }

            return properties;
        }
    }
}
