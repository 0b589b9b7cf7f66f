namespace WELNEFEN.Global.Log
{
    public static class FileLogger
    {
        /// <summary>
        /// Writes to FILE.log, apart from the WELNEFEN log.
        /// </summary>
        private static readonly Logger logger = new Logger(LoggerSessionType.FILE);

        public static void Info(string message)
        {
            logger.LogMessage(message, LoggerType.Info);
        }
    }
}
