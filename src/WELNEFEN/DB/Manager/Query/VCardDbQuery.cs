/*
 * Reads VCard rows either by attachment id or by row id, each through a stand-alone EntityManager
 * that is disposed at the end of the call. A non-positive id returns false or null at once,
 * without touching the database. IsVCardExist runs its count inside
 * RetryMethodOperation.RetryMethod, and if anything escapes, it logs the exception and rethrows
 * it. The two lookup methods log and return null on any exception, so a null result can mean
 * either no match or a failed query.
 */
#region NameSpaces
using System;
using System.Linq;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Tables;
#endregion

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class VCardDbQuery
    {
        #region Select Query
        /// <summary>
        /// Checks if any vCard exist for a given attachment id
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns></returns>
        public static bool IsVCardExist(int attachmentId)
        {
            bool nRet = false;

            if (attachmentId <= 0)
                return nRet;

            try
            {
                nRet = RetryMethodOperation.RetryMethod<bool>(() =>
                {                    
                    string sqlQuery = @"SELECT Count(Id)
                                        FROM [VCard]
                                        WHERE AttachmentId=?";

                    using (EntityManager<VCardRecord> entityManager = new EntityManager<VCardRecord>(ConnectionBehavior.StandAlone))
                    {
                        // ExecuteScalar reads the single COUNT value. Any count above zero gives
                        // true, for example two rows sharing one attachment.
                        int count = entityManager.ExecuteScalar<int>(sqlQuery, attachmentId);

                        if (count > 0)
                        {
                            return true;
                        }
                    }                    

                    return false;

                }, 50, 0);
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
                // The exception is rethrown after logging, so callers of this method must handle
                // database errors themselves.
                throw;
            }

            return nRet;
        }

        /// <summary>
        /// Get vCard for a given attachment id
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns></returns>
        public static VCardRecord GetVCardForAttachmentId(int attachmentId)
        {
            VCardRecord vCardFile = null;

            if (attachmentId <= 0)
                return vCardFile;

            string sqlQuery = @"SELECT *
                             FROM [VCard]
                             WHERE AttachmentId=?";
            try
            {
                using (EntityManager<VCardRecord> entityManager = new EntityManager<VCardRecord>(ConnectionBehavior.StandAlone))
                {
                    // FirstOrDefault takes the first matching row, or null if none match. The
                    // query has no ORDER BY, so when one attachment has several rows, SQLite
                    // decides which one comes first.
                    vCardFile = entityManager.ExecuteCommand<VCardRecord>(sqlQuery, attachmentId).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }

            return vCardFile;
        }

        /// <summary>
        /// Get vCard for a ID
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static VCardRecord GetVCardForId(int Id)
        {
            VCardRecord vCardFile = null;

            if (Id <= 0)
                return vCardFile;

            string sqlQuery = @"SELECT *
                             FROM [VCard]
                             WHERE Id=?";
            try
            {
                using (EntityManager<VCardRecord> entityManager = new EntityManager<VCardRecord>(ConnectionBehavior.StandAlone))
                {
                    // The rows are collected into a list before the first is taken, and the result
                    // is null when no row has this Id.
                    vCardFile = (from t in entityManager.ExecuteCommand<VCardRecord>(sqlQuery, Id).ToList() select t).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }

            return vCardFile;
        }
        #endregion
    }
}
