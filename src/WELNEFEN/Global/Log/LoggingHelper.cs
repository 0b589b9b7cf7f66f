using System;

namespace WELNEFEN.Global.Log
{
    public enum ZONE_TYPE
    {
        USER
    }

    /// <summary>
    /// Logs a message of a zone (with a tag) to the WELNEFEN log.
    /// </summary>
    public static class LoggingHelper
    {
        private static Logger Log = new Logger(LoggerSessionType.WELNEFEN);

        public static void LogMessage(ZONE_TYPE zone, string tag, string message)
        {
            // The line reads "[USER] tag message" and is logged at Info.
            Log.LogMessage("[" + zone + "] " + tag + " " + message, LoggerType.Info);
        }
    }
}
