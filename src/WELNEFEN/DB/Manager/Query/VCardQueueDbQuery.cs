/*
 * Reads and clears VCardQueue rows through stand-alone EntityManager connections.
 * GetLast_N_VCardFromQueue returns the newest queue rows, ordered by descending Id, or null if the
 * query throws. IsVCardQueueExist looks for queue rows for an attachment inside
 * RetryMethodOperation.RetryMethod. When it finds some, it deletes them and the file at FullPath,
 * and it returns false on every path that does not throw.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Tables;
#endregion

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class VCardQueueDbQuery
    {
        #region Select Query
        /// <summary>
        /// Gets the last N entries of the VCardQueue.
        /// </summary>
        /// <returns></returns>
        public static IList<VCardQueueRecord> GetLast_N_VCardFromQueue(int lastNIndex)
        {
            List<VCardQueueRecord> entityList = null;
            string sqlQuery = @"SELECT * FROM [VCardQueue]
                                ORDER BY Id Desc LIMIT ?";
            try
            {
                using (EntityManager<VCardQueueRecord> entityManager = new EntityManager<VCardQueueRecord>(ConnectionBehavior.StandAlone))
                {
                    entityList = entityManager.ExecuteCommand<VCardQueueRecord>(sqlQuery, lastNIndex).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }

            // null here means the query threw, while an empty list means the table had no rows.
            return entityList;
        }

        /// <summary>
        /// Checks the VCardQueue for a given Attachment Id
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns></returns>
        public static bool IsVCardQueueExist(int attachmentId, string FullPath)
        {
            bool nRet = false;

            if (attachmentId <= 0)
                return nRet;

            try
            {
                nRet = RetryMethodOperation.RetryMethod<bool>(() =>
                {
                    int count = 0;
                    
                    string sqlQuery = @"SELECT Count(Id) FROM [VCardQueue] WHERE AttachmentId=? ";
                    using (EntityManager<VCardQueueRecord> entityManager = new EntityManager<VCardQueueRecord>(ConnectionBehavior.StandAlone))
                    {
                        // The count is taken from ExecuteNonQuery's return value, not from a
                        // scalar read, and only a value above zero leads on to the deletes.
                        count = entityManager.ExecuteNonQuery(sqlQuery, attachmentId);
                    }

                    if (count > 0)
                    {
                        using (var entity = new EntityManager<VCardQueueRecord>(ConnectionBehavior.StandAlone))
                        {
                            sqlQuery = "DELETE FROM [VCardQueue] WHERE AttachmentId=? ;";
                            entity.ExecuteNonQuery(sqlQuery, attachmentId);
                        }

                        // File.Exists returns false for a null or missing path, so in that case
                        // the file delete is skipped.
                        if (File.Exists(FullPath))
                        {
                            File.Delete(FullPath);
                        }
                    }

                    // false is returned whether or not rows were found and removed.
                    return false;
                                    
                }, 50, 0);
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
                // The exception is rethrown after logging, so callers must handle database and
                // file errors.
                throw;
            }

            return nRet;
        }
        #endregion
    }
}
