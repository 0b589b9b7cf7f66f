using System;

namespace WELNEFEN.Global.Log
{
    public static class LogHandler
    {
        /// <summary>
        /// Shares WELNEFEN.log with LogWriter and LoggingHelper.
        /// </summary>
        private static readonly Logger logger = new Logger(LoggerSessionType.WELNEFEN);

        public static void LogInfo(string message, LoggerType loggerType)
        {
            logger.LogMessage(message, loggerType);
        }
    }
}

namespace WELNEFEN.Global.Log.LogManager
{
    public enum LogLevel
    {
        Error
    }

    public static class LogWriter
    {
        private static readonly Logger logger = new Logger(LoggerSessionType.WELNEFEN);

        public static void Log(LogLevel level, string className, string methodName, object data, Exception exception)
        {
            // The line reads Class.Method, then the data and the exception text when given. Only
            // LogLevel.Error logs as Error; any other level logs as Info.
            logger.LogMessage(className + "." + methodName + (data != null ? " " + data : "") + (exception != null ? " - " + exception : ""), level == LogLevel.Error ? LoggerType.Error : LoggerType.Info);
        }
    }
}
