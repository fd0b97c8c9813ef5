using System.Linq;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Small value helpers, used mostly to build the one-line parameter log of a command.
    /// </summary>
    public static class ValueUtility
    {
        public static string GetValuesAsCSVString(params object[] values)
        {
            return string.Join(",", values.Select(value => value == null ? string.Empty : value.ToString()));
        }

        public static bool IsEmptyOrNullString(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotEmptyOrNullString(string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
