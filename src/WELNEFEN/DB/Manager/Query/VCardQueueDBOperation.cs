using System;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;
using Logging;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// VCardQueueDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only VCardQueue
    /// </summary>
    public sealed class VCardQueueDBOperation
    {
        /// <summary>
        /// InsertVCardQueue method is used to insert VCard into queue table whenever a sender share
        /// a Vcard while composing message
        /// </summary>
        /// <param name="vcardQueue">vcardQueue object</param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool InsertVCardQueue(VCardQueue vcardQueue)
        {
            try
            {
                if (vcardQueue == null)
                {
                    return false;
                }
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                int result = SqliteDataAccess.Insert(vcardQueue);
                // Only DataBaseManagerConstants.SUCCESS_CODE counts as success. Any other result,
                // or an exception, returns false.
                if (result == DataBaseManagerConstants.SUCCESS_CODE)
                {
                    return true;
                }
            }
            catch (Exception exp)
            {
            }
            return false;
        }

        /// <summary>
        /// TransDeleteVCardQueueAndUpdateVCardInfo method is used to Delete VCardQueue and Update VCardInfo
        /// </summary>
        /// <param name="vacardQueue">vacardQueue</param>
        /// <param name="vcard">vcard is VCard object</param>
        /// <returns>true for success else false</returns>
        public static bool TransDeleteVCardQueueAndUpdateVCardInfo(VCardQueue vacardQueue, VCard vcard)
        {
            // The access object is created outside the try so that the catch can roll back on it.
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            try
            {
                TransactionState transactionState = new TransactionState(SqliteDataAccess);
                Log.Debug("Transaction TransDeleteVCardQueueAndUpdateVCardInfo Starts");
                // Deleting the queue row and saving the card share one transaction. If Save
                // reports false, the delete is rolled back as well and the queue entry is kept.
                SqliteDataAccess.BeginTrans();
                // Delete from Queue table
                SqliteDataAccess.Delete(vacardQueue);

                // Save VCard
                if (vcard.Save() == false)
                {
                    Log.Debug("Save VCard Details to db: Failed due to transaction state");
                    SqliteDataAccess.RollbackTrans();
                    return false;
                }
                SqliteDataAccess.CommitTrans();
                // A commit that TransactionState does not report as successful still returns
                // false.
                if (transactionState.IsSuccess() == false)
                {
                    Log.Debug("Save VCard Details to db: Failed due to transaction state");
                    return false;
                }
                Log.Debug("Transaction TransDeleteVCardQueueAndUpdateVCardInfo Ends");
                return true;
            }
            catch (Exception exp)
            {
                Log.Debug("Save VCard Details to db: Failed due to error in transaction state");
                // The exception is not rethrown, so callers only see false.
                SqliteDataAccess.RollbackTrans();
            }
            return false;
        }
    }
}
