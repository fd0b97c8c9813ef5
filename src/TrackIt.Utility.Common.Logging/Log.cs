using System;

namespace TrackIt.Utility.Common.Logging
{
    /// <summary>
    /// A named log that messages can be written to besides the main log, such as the log shown to
    /// the user. It is a type of its own so that a category is never taken for a message.
    /// </summary>
    public sealed class LoggingCategory
    {
        private readonly string _name;

        public LoggingCategory(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// Writes one line per call to standard error: the level, the category when one is given, the
    /// message and the exception when one is given. A message is formatted only when arguments
    /// are given, so a message holding braces is written as it is.
    /// </summary>
    public static class Log
    {
        public static void Debug(string format, params object[] args)
        {
            Write("DEBUG", null, null, format, args);
        }

        public static void Info(string message)
        {
            Write("INFO", null, null, message, null);
        }

        public static void Info(string format, params object[] args)
        {
            Write("INFO", null, null, format, args);
        }

        public static void InfoForce(string message)
        {
            Write("INFO", null, null, message, null);
        }

        public static void Warn(string message)
        {
            Write("WARN", null, null, message, null);
        }

        public static void Warn(string format, params object[] args)
        {
            Write("WARN", null, null, format, args);
        }

        public static void Warn(string message, Exception exception)
        {
            Write("WARN", null, exception, message, null);
        }

        public static void Warn(Exception exception)
        {
            Write("WARN", null, exception, null, null);
        }

        public static void Warn(Exception exception, string format, params object[] args)
        {
            Write("WARN", null, exception, format, args);
        }

        public static void Warn(LoggingCategory category, string format, params object[] args)
        {
            Write("WARN", category, null, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", null, null, format, args);
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", null, exception, null, null);
        }

        public static void Error(Exception exception, string format, params object[] args)
        {
            Write("ERROR", null, exception, format, args);
        }

        public static void Error(LoggingCategory category, Exception exception, string format, params object[] args)
        {
            Write("ERROR", category, exception, format, args);
        }

        private static void Write(string level, LoggingCategory category, Exception exception, string format, object[] args)
        {
            string message = (args == null || args.Length == 0) ? format : string.Format(format, args);
            string line = level;
            if (category != null)
            {
                line += " [" + category + "]";
            }
            if (message != null)
            {
                line += " " + message;
            }
            if (exception != null)
            {
                line += " " + exception;
            }
            Console.Error.WriteLine(line);
        }
    }
}
