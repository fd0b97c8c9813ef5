using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Text replacement inside files.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// Replaces every occurrence of the literal text oldValue in the file by newValue (options
        /// such as IgnoreCase apply) and rewrites the file in the given encoding.
        /// </summary>
        public static void Replace(FileInfo file, string oldValue, string newValue, RegexOptions options, Encoding encoding)
        {
            Replace(file, new Regex(Regex.Escape(oldValue)), newValue.Replace("$", "$$"), options, encoding);
        }

        /// <summary>
        /// Replaces the matches of pattern, run with its own options plus the given ones, by
        /// replacement and rewrites the file in the given encoding.
        /// </summary>
        public static void Replace(FileInfo file, Regex pattern, string replacement, RegexOptions options, Encoding encoding)
        {
            Regex regex = new Regex(pattern.ToString(), pattern.Options | options);
            string text = File.ReadAllText(file.FullName, encoding);
            File.WriteAllText(file.FullName, regex.Replace(text, replacement), encoding);
        }
    }
}
