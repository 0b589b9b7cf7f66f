/*
 * Hands out one shared Logger for background-task sessions, creating it on the first read of Log
 * and returning the cached instance afterwards.
 */
using WELNEFEN.Global.Log;

namespace WELNEFEN.AppServices
{
    sealed class AppServiceLogger
    {
        private static Logger _Log;
        public static Logger Log
        {
            get
            {
                if (_Log != null)
                {
                    return _Log;
                }

                _Log = new Logger(LoggerSessionType.BackgroundTask);
                return _Log;
            }
        }

        /// <summary>
        /// Instances hold no state; all logging goes through the static Log property.
        /// </summary>
        public AppServiceLogger()
        {
        }
    }
}
