// PLACEHOLDER: to be replaced by the real implementation (issue 3).
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
namespace TrackIt.Utility.Common
{
    public static class StringUtility
    {
        public static void Replace(FileInfo file, string oldValue, string newValue, RegexOptions options, Encoding encoding) { throw new NotImplementedException(); }
        public static void Replace(FileInfo file, Regex pattern, string replacement, RegexOptions options, Encoding encoding) { throw new NotImplementedException(); }
    }
}
