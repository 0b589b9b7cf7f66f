/*
 * Changes rows of the WELNEFENContact table. Insert-or-update and delete-by-ContactStoreId are
 * passed as delegates to RetryMethodOperation.RetryMethod. The delete runs inside its own
 * transaction on a connection from ConnectionManager. The avatar update methods take an
 * EntityManager from the caller, set one file-path column plus LastUpdateOn for the row with the
 * given Id, and report success as a bool.
 */
using System;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Provides method to create,update & delete operation for Contact Table
    /// </summary>
    public static partial class WELNEFENContactDBOperations
    {
        public static int InsertOrUpdateWELNEFENContact(WELNEFENContactRecord contact)
        {
            // The work is wrapped in a delegate so RetryMethodOperation.RetryMethod can invoke it;
            // its int result is returned unchanged.
            return RetryMethodOperation.RetryMethod<int>(new Func<int>(() =>
            {
                return InsertOrUpdateWELNEFENContactSync(contact);
            }));
        }

        public static Boolean TransDeleteWELNEFENContactByContactStoreId(string ContactStoreId)
        {
            return RetryMethodOperation.RetryMethod<bool>(new Func<bool>(() =>
            {
                bool retVal = false;
                // A null or empty id returns false before any connection is taken.
                if (String.IsNullOrEmpty(ContactStoreId)) return retVal;

                SQLiteConnection dbConnection = null;
                try
                {
                    dbConnection = ConnectionManager.GetConnection();
                    dbConnection.BeginTransaction();

                    // This EntityManager is bound to the transaction's connection and is never
                    // disposed; instead, the connection itself is closed in the finally block.
                    EntityManager<WELNEFENContactRecord> entity = new EntityManager<WELNEFENContactRecord>(dbConnection);
                    string sQuery = "DELETE FROM [WELNEFENContact] WHERE ContactStoreId=?;";
                   
                    int result = entity.ExecuteNonQuery(sQuery, ContactStoreId);
                    if (result > 0) { retVal = true; }

                    // The delete is committed only when at least one row matched. When no rows
                    // match, the transaction is rolled back and false is returned.
                    if (retVal) { dbConnection.Commit(); }
                    else { dbConnection.Rollback(); }
                }
                catch (Exception ex)
                {

                    // dbConnection stays null when GetConnection throws, so rollback and close run
                    // only once a connection was obtained.
                    if (dbConnection != null)
                        dbConnection.Rollback();

                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                    // Unlike the avatar updates, this method rethrows, so the failure leaves the
                    // delegate and reaches RetryMethod.
                    throw new Exception("SQLiteExpection :", ex);
                }
                finally
                {
                    // Runs on every path: after a commit, after a rollback, or when an exception
                    // is thrown.
                    if (dbConnection != null)
                        dbConnection.Close();
                }

                return retVal;
            }));
        }

        #region Update Methods

        /// <summary>
        /// Returns true when at least one row with the given Id was updated. Returns false when
        /// none matched or the statement threw; errors are logged, not rethrown. The entity belongs
        /// to the caller and is left open.
        /// </summary>
        static internal bool UpdateAvatarLargeById(string avatarLargeFilePath, int Id, EntityManager<WELNEFENContactRecord> entity)
        {
            bool status = false;
            // DateTime.Now converts implicitly to a DateTimeOffset carrying the local offset, and
            // that value is stored in LastUpdateOn.
            DateTimeOffset dt = DateTime.Now;
            string sQuery = "UPDATE [WELNEFENContact] SET [AvatarLargeFilePath] = ?, LastUpdateOn = ? WHERE Id=?;";

            try
            {
                // Arguments follow placeholder order: file path, then timestamp, then Id.
                int result = entity.ExecuteNonQuery(sQuery, avatarLargeFilePath,dt, Id);
                if (result > 0) { status = true; }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                status = false;
            }

            return status;
        }
        
        /// <summary>
        /// Same rules as UpdateAvatarLargeById, but writes AvatarDisplayPictureFilePath.
        /// </summary>
        static internal bool UpdateAvatarDisplayPictureById(string avatarDisplayPictureFilePath, int Id, EntityManager<WELNEFENContactRecord> entity)
        {
            bool status = false;
            DateTimeOffset dt = DateTime.Now;
            string sQuery = "UPDATE [WELNEFENContact] SET [AvatarDisplayPictureFilePath] = ?, LastUpdateOn = ? WHERE Id=?;";

            try
            {
                int result = entity.ExecuteNonQuery(sQuery, avatarDisplayPictureFilePath,dt, Id);
                if (result > 0) { status = true; }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                status = false;
            }

            return status;
        }


        /// <summary>
        /// Same rules as UpdateAvatarLargeById, but writes AvatarSmallFilePath.
        /// </summary>
        static internal bool UpdateAvatarSmallById(string avatarSmallFilePath, int Id, EntityManager<WELNEFENContactRecord> entity)
        {
            bool status = false;
            DateTimeOffset dt = DateTime.Now;
            string sQuery = "UPDATE [WELNEFENContact] SET [AvatarSmallFilePath] = ?, LastUpdateOn = ? WHERE Id=?;";

            try
            {
                int result = entity.ExecuteNonQuery(sQuery, avatarSmallFilePath,dt, Id);
                if (result > 0) { status = true; }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Same rules as UpdateAvatarLargeById, but writes AvatarThumbnaileFilePath.
        /// </summary>
        static internal bool UpdateAvatarThumbnaileById(string avatarThumbnaileFilePath, int Id, EntityManager<WELNEFENContactRecord> entity)
        {
            bool status = false;
            DateTimeOffset dt = DateTime.Now;
            string sQuery = "UPDATE [WELNEFENContact] SET [AvatarThumbnaileFilePath] = ?, LastUpdateOn = ? WHERE Id=?;";

            try
            {
                int result = entity.ExecuteNonQuery(sQuery, avatarThumbnaileFilePath,dt, Id);
                if (result > 0) { status = true; }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                status = false;
            }

            return status;
        }
        #endregion
    }
}
