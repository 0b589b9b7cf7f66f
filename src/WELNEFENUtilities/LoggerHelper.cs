/*
 * Static logging entry points for the library, sharing one Logger created for the WELNEFEN session
 * type.
 */
using WELNEFEN.Global.Log;

namespace WELNEFENUtilities
{
    public static class LoggerHelper
    {
        static Logger Log = new Logger(WELNEFEN.Global.Log.LoggerSessionType.WELNEFEN);

        public static void LogInfo(string message)
        {
        }
        public static void LogError(string message)
        {
        }
    }
}
