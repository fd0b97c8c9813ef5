using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Reads and writes a Windows-style INI file the way the Win32 profile functions do: section
    /// and key names match without regard to case, and a write changes only the lines it must.
    /// </summary>
    public class INIWrapper
    {
        /// <summary>
        /// Full path of the INI file.
        /// </summary>
        public string filename;

        public INIWrapper()
        {
        }

        /// <exception cref="System.ArgumentNullException">fileName is null.</exception>
        /// <exception cref="System.IO.FileNotFoundException">The file does not exist.</exception>
        public INIWrapper(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The INI file does not exist.", fileName);
            }

            filename = fileName;
        }

        /// <summary>
        /// The trimmed value of the key, "" when the section or key is missing.
        /// </summary>
        public string GetINIValue(string section, string key)
        {
            Encoding encoding;
            List<string> lines = ReadLines(out encoding);
            int header = FindSection(lines, section);
            int index = header < 0 ? -1 : FindKey(lines, header, key);

            return index < 0 ? string.Empty : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// The value of the key as an integer, defaultValue when the key is missing or not a
        /// number.
        /// </summary>
        public int GetINIIntegerValue(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetINIValue(section, key), out value) ? value : defaultValue;
        }

        /// <summary>
        /// Like WriteINIValueWithException, but a failure is only logged.
        /// </summary>
        public void WriteINIValue(string section, string key, string value)
        {
            try
            {
                WriteINIValueWithException(section, key, value);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Could not write [{0}] {1} to {2}", section, key, filename);
            }
        }

        /// <summary>
        /// Sets the key to value, adding the key at the end of its section and the section at the
        /// end of the file when missing.
        /// </summary>
        public void WriteINIValueWithException(string section, string key, string value)
        {
            Encoding encoding;
            List<string> lines = ReadLines(out encoding);
            int header = FindSection(lines, section);

            if (header < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int index = FindKey(lines, header, key);
                if (index < 0)
                {
                    lines.Insert(GetSectionEnd(lines, header), key + "=" + value);
                }
                else
                {
                    lines[index] = lines[index].Substring(0, lines[index].IndexOf('=') + 1) + value;
                }
            }

            WriteLines(lines, encoding);
        }

        /// <summary>
        /// Replaces the entries of the section by the given "key=value" items, adding the section
        /// at the end of the file when missing.
        /// </summary>
        public void WriteINISectionWithException(string section, StringCollection items)
        {
            Encoding encoding;
            List<string> lines = ReadLines(out encoding);
            int header = FindSection(lines, section);

            if (header < 0)
            {
                header = lines.Count;
                lines.Add("[" + section + "]");
            }

            lines.RemoveRange(header + 1, GetSectionEnd(lines, header) - header - 1);
            foreach (string item in items)
            {
                lines.Insert(++header, item);
            }

            WriteLines(lines, encoding);
        }

        /// <summary>
        /// The lines of the file and its encoding: the one its byte-order mark names, otherwise
        /// the ANSI code page, as the profile functions read it.
        /// </summary>
        private List<string> ReadLines(out Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(filename, Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage), true))
            {
                List<string> lines = new List<string>();
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    lines.Add(line);
                }

                encoding = reader.CurrentEncoding;
                return lines;
            }
        }

        private void WriteLines(List<string> lines, Encoding encoding)
        {
            File.WriteAllText(filename, string.Join("\r\n", lines) + "\r\n", encoding);
        }

        /// <summary>
        /// Index of the line "[section]", -1 when there is none.
        /// </summary>
        private static int FindSection(List<string> lines, string section)
        {
            return lines.FindIndex(line => string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Index of the line holding the key in the section that starts at header, -1 when there
        /// is none.
        /// </summary>
        private static int FindKey(List<string> lines, int header, string key)
        {
            return lines.FindIndex(header + 1, GetSectionEnd(lines, header) - header - 1,
                line => line.IndexOf('=') >= 0 && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Index just after the last non-blank line of the section that starts at header, so
        /// the blank lines before the next section stay.
        /// </summary>
        private static int GetSectionEnd(List<string> lines, int header)
        {
            int end = header + 1;
            for (int index = header + 1; index < lines.Count && !lines[index].TrimStart().StartsWith("["); index++)
            {
                if (lines[index].Trim().Length > 0)
                {
                    end = index + 1;
                }
            }

            return end;
        }
    }
}
