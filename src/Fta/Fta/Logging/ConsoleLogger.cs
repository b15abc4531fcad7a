/*
 * Writes each message to the console as one line holding the local time with milliseconds, the
 * level, the logger name and the text. The Format methods fill the format with string.Format
 * first.
 */
using System;

namespace ProjectBase.Logging
{
    public class ConsoleLogger : ILogger
    {
        private readonly string _name;

        public ConsoleLogger(string name)
        {
            _name = name;
        }

        /// <summary>
        /// string.Format throws FormatException when a placeholder index exceeds the arguments, and
        /// the exception escapes the log call.
        /// </summary>
        public void LogInfoFormat(string format, params object[] args)
        {
            Write("INFO", string.Format(format, args));
        }

        public void LogError(string message)
        {
            Write("ERROR", message);
        }

        public void LogErrorFormat(string format, params object[] args)
        {
            Write("ERROR", string.Format(format, args));
        }

        public void LogFatal(string message)
        {
            Write("FATAL", message);
        }

        public void LogFatalFormat(string format, params object[] args)
        {
            Write("FATAL", string.Format(format, args));
        }

        private void Write(string level, string message)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} - {3}", DateTime.Now, level, _name, message);
        }
    }
}
