using System;
using System.Threading;
using System.Threading.Tasks;

namespace WELNEFEN.DB.SQLiteWrapper
{
    /// <summary>
    /// Runs a store operation again while the store is busy or locked by another connection.
    /// </summary>
    public static class RetryMethodOperation
    {
        /// <summary>
        /// With the defaults there are up to 3 calls and 2 waits of 200 ms. The third failure, or
        /// any other exception, reaches the caller.
        /// </summary>
        public static T RetryMethod<T>(Func<T> method, int retries = 3, int delayMilliseconds = 200)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return method();
                }
                catch (SQLiteException ex) when (attempt < retries && (ex.Result == SQLite3.Result.Busy || ex.Result == SQLite3.Result.Locked))
                {
                    DBLogger.Log.LogMessage("Store busy, retrying: " + ex.Message, Global.Log.LoggerType.DB);
                    Thread.Sleep(delayMilliseconds);
                }
            }
        }

        public static Task<T> RetryMethodAsync<T>(Func<T> method, int retries = 3, int delayMilliseconds = 200)
        {
            // method runs on a pool thread, which does not see the calling thread's open
            // SqliteDataAccess transaction.
            return Task.Run(() => RetryMethod(method, retries, delayMilliseconds));
        }
    }
}
