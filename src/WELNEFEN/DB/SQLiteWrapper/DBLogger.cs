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

        /// <summary>
        /// One instance for the process, sharing one Logger.
        /// </summary>
        public static DBLogger Log { get; } = new DBLogger();

        public void LogMessage(string message)
        {
            _logger.LogMessage(message, LoggerType.DB);
        }

        /// <summary>
        /// One line to the log; a critical line is marked, and the caller's place is added when given.
        /// </summary>
        public void LogMessage(string message, LoggerType loggerType, bool isCritical = false, string fileName = "", string methodName = "", int lineNumber = 0)
        {
            // With fileName "A.cs", methodName "Run" and lineNumber 12 the line ends in " (A.cs
            // Run:12)"; a line number alone adds nothing.
            string place = string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(methodName) ? "" : " (" + fileName + " " + methodName + ":" + lineNumber + ")";
            _logger.LogMessage((isCritical ? "CRITICAL " : "") + message + place, loggerType);
        }

        public void LogMessage(Exception exception)
        {
            _logger.LogMessage(exception);
        }
    }
}
