/*
 * Logging interface with info, error and fatal levels, each as a plain message or a format with
 * arguments.
 */
namespace ProjectBase.Logging
{
    public interface ILogger
    {
        void LogInfoFormat(string format, params object[] args);

        void LogError(string message);

        void LogErrorFormat(string format, params object[] args);

        void LogFatal(string message);

        void LogFatalFormat(string format, params object[] args);
    }
}
