/*
 * Write operations for the WELNEFENContacts table, each wrapped in an explicit transaction on its
 * own SqliteDataAccess. A TransactionState is created on that data-access object before BeginTrans
 * and queried with IsSuccess after CommitTrans. A false answer turns the result into FAILURE_CODE
 * or false, whatever the write itself returned.
 */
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
    /// WELNEFENContactsDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only WELNEFENContacts
    /// </summary>
    public static class WELNEFENContactsDBOperation
    {
        /// <summary>
        /// InsertOrUpdateWELNEFENContact method is used to Insert Or Update WELNEFENContact objects
        /// </summary>
        /// <param name="contact">contact object</param>
        /// <returns>status as int(DataBaseManagerConstants.SUCCESS_CODE or DataBaseManagerConstants.FAILURE_CODE)</returns>
        public static int InsertOrUpdateWELNEFENContact(WELNEFENContact contact)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Created on the same data-access object before the transaction begins and read only
            // after the commit. Its verdict overrides Save's own result code.
            TransactionState transactionState = new TransactionState(SqliteDataAccess);
            Log.Debug("Transaction InsertOrUpdateWELNEFENContact Starts");
            // This method has no catch, so an exception from Save or CommitTrans propagates to the
            // caller without a rollback here.
            SqliteDataAccess.BeginTrans();
            // This Save code is returned unchanged unless the TransactionState check below fails.
            int resultCode = SqliteDataAccess.Save<WELNEFENContact>(contact);
            SqliteDataAccess.CommitTrans();
            if (transactionState.IsSuccess() == false)
            {
                Log.Debug("Save WELNEFENContact Details to db: Failed due to transaction state");
                resultCode = DataBaseManagerConstants.FAILURE_CODE;
            }
            Log.Debug("Transaction InsertOrUpdateWELNEFENContact Ends");
            return resultCode;
        }

        /// <summary>
        /// TransDeleteWELNEFENContactByContactStoreId method is used to Delete WELNEFENContact by ContactStoreId
        /// </summary>
        /// <param name="ContactStoreId"></param>
        /// <returns>true for success else false</returns>
        public static bool TransDeleteWELNEFENContactByContactStoreId(string ContactStoreId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            try
            {
                TransactionState transactionState = new TransactionState(SqliteDataAccess);
                Log.Debug("Transaction TransDeleteWELNEFENContactByContactStoreId Starts");
                SqliteDataAccess.BeginTrans();
                // Deletes every row carrying this ContactStoreId, so duplicates all go at once.
                string deleteQuery = SqliteLinqQuery.WELNEFENContactsTable.Where(i => i.ContactStoreId == ContactStoreId).Delete().ToString();
                // Execute's return code is not inspected. Success is judged only by the
                // TransactionState check after the commit.
                SqliteDataAccess.Execute(deleteQuery);
                SqliteDataAccess.CommitTrans();
                if (transactionState.IsSuccess() == false)
                {
                    Log.Debug("Delete WELNEFENContact Details to db: Failed due to transaction state");
                    return false;
                }
                Log.Debug("Transaction TransDeleteWELNEFENContactByContactStoreId Ends");
                return true;
            }
            catch (Exception exp)
            {
                // On an exception the message is logged, the transaction is rolled back and the
                // method falls through to return false.
                Log.Debug("Delete WELNEFENContact Details to db: Failed due to " + exp.Message);
                SqliteDataAccess.RollbackTrans();
            }
            return false;
        }
    }
}
