using System;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.SQLiteWrapper
{
    /// <summary>
    /// The data layer's log (reached as DBLogger.Log).
    /// </summary>
    public sealed class DBLogger
    {
        private readonly Logger _logger = new Logger(LoggerSessionType.WELNEFEN);

        public static DBLogger Log { get; } = new DBLogger();

        public void LogMessage(string message)
        {
            _logger.LogMessage(message, LoggerType.DB);
        }

        public void LogMessage(string message, LoggerType loggerType)
        {
            _logger.LogMessage(message, loggerType);
        }

        public void LogMessage(string message, LoggerType loggerType, bool isCritical)
        {
            _logger.LogMessage((isCritical ? "CRITICAL " : "") + message, loggerType);
        }

        public void LogMessage(Exception exception)
        {
            _logger.LogMessage(exception);
        }
    }
}
