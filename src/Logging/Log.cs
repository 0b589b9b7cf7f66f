using WELNEFEN.Global.Log;

namespace Logging
{
    public static class Log
    {
        private static readonly Logger logger = new Logger(LoggerSessionType.WELNEFEN);

        /// <summary>
        /// Writes at LoggerType.Debug to the WELNEFEN logger session.
        /// </summary>
        public static void Debug(string message)
        {
            logger.LogMessage(message, LoggerType.Debug);
        }
    }
}
