using static Logging.Log;
using Logging;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// WELNEFENMediaDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only WELNEFENMedia
    /// </summary>
    public static class WELNEFENMediaDBOperation
    {
        /// <summary>
        /// InsertWELNEFENMedia method is used to Insert WELNEFENMedia object
        /// </summary>
        /// <param name="WELNEFENMedia">Media object</param>
        /// <returns>Id of the inserted media</returns>
        public static int InsertWELNEFENMedia(WELNEFENMedia WELNEFENMedia)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            TransactionState transactionState = new TransactionState(SqliteDataAccess);
            int ID = -1;
            Log.Debug("Transaction InsertWELNEFENMedia Starts");
            SqliteDataAccess.BeginTrans();
            // Runs between BeginTrans and CommitTrans, so the media row and its blobs are
            // committed as one unit.
            ID = SqliteDataAccess.Insert(WELNEFENMedia); // Insert Media and its blobs
            SqliteDataAccess.CommitTrans();
            // Success is read only after CommitTrans. On failure this method only logs and still
            // returns the ID that Insert gave.
            if (transactionState.IsSuccess() == false)
            {
                Log.Debug("Save WELNEFENMedia Details to db: Failed due to transaction state");
            }
            Log.Debug("Transaction InsertWELNEFENMedia Ends");
            return ID;
        }

        /// <summary>
        /// UpdateWELNEFENMedia method is used to Update WELNEFENMedia
        /// </summary>
        /// <param name="WELNEFENMedia">Media object</param>
        /// <returns>true if success else false</returns>
        public static bool UpdateWELNEFENMedia(WELNEFENMedia WELNEFENMedia)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            TransactionState transactionState = new TransactionState(SqliteDataAccess);
            Log.Debug("Transaction UpdateWELNEFENMedia Starts");
            SqliteDataAccess.BeginTrans();
            SqliteDataAccess.Update(WELNEFENMedia);
            SqliteDataAccess.CommitTrans();
            // Unlike InsertWELNEFENMedia, a failed transaction becomes false here, and the end
            // message is not logged.
            if (transactionState.IsSuccess() == false)
            {
                Log.Debug("Save WELNEFENMedia Details to db: Failed due to transaction state");
                return false;
            }
            Log.Debug("Transaction UpdateWELNEFENMedia Ends");
            return true;
        }

        /// <summary>
        /// TransUpdateWELNEFENMedia method is used to Trans UpdateWELNEFENMedia 
        /// </summary>
        /// <param name="WELNEFENMedia">Media object</param>
        /// <returns>true if success else false</returns>
        public static bool TransUpdateWELNEFENMedia(WELNEFENMedia WELNEFENMedia)
        {
            // Same steps as UpdateWELNEFENMedia: one Update in its own transaction, and false when
            // the transaction state reports failure.
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            TransactionState transactionState = new TransactionState(SqliteDataAccess);
            Log.Debug("Transaction TransUpdateWELNEFENMedia Starts");
            SqliteDataAccess.BeginTrans();
            SqliteDataAccess.Update(WELNEFENMedia);
            SqliteDataAccess.CommitTrans();
            if (transactionState.IsSuccess() == false)
            {
                Log.Debug("Save WELNEFENMedia Details to db: Failed due to transaction state");
                return false;
            }
            Log.Debug("Transaction TransUpdateWELNEFENMedia Ends");
            return true;
        }
    }
}
