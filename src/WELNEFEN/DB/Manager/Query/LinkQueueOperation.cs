/*
 * Manages the LinkQueue table of links waiting for a preview. The single-row insert and delete
 * follow the optional-EntityManager pattern. TransDeleteLinkQueueAndUpdateLinkPreview combines a
 * queue delete with LinkPreviewOperation.InsertLinkPreview on one connection inside one
 * transaction, so a queued link is removed only when its preview row is stored.
 */
using System;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class LinkQueueOperation
    {
        internal static bool InsertLinkQueue(LinkQueueRecord linkPreviwQueue, EntityManager<LinkQueueRecord> existingEntity)
        {
            bool retStatus = false;
            // Null items and items with a MessageId of zero or less return false without touching
            // the database.
            if (linkPreviwQueue == null || linkPreviwQueue.MessageId <= 0)
            {
                return retStatus;
            }

            try
            {
                if (existingEntity != null)
                {
                    // True only when Insert reports exactly one row.
                    if (existingEntity.Insert(linkPreviwQueue) == 1)
                    {
                        retStatus = true;
                    }
                }
                else
                {
                    using (EntityManager<LinkQueueRecord> manager = new EntityManager<LinkQueueRecord>(ConnectionBehavior.Default))
                    {
                        if (manager.Insert(linkPreviwQueue) == 1)
                        {
                            retStatus = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return retStatus;
        }

        /// <summary>
        /// Requires existingEntity; with null it returns false without deleting. The row must match
        /// both linkText and messageId, and any result of -1 or more, including zero rows matched,
        /// counts as success.
        /// </summary>
        internal static bool DeleteLinkQueue(string linkText, int messageId, EntityManager<LinkQueueRecord> existingEntity)
        {
            bool retStatus = false;

            try
            {
                string strSQL = "DELETE FROM [LinkQueue] WHERE LinkText=? AND MessageId=?;";
                if (existingEntity != null && existingEntity.ExecuteNonQuery(strSQL, linkText, messageId) >= -1)
                {
                    retStatus = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return retStatus;
        }

        public static bool TransDeleteLinkQueueAndUpdateLinkPreview(LinkQueueRecord linkQueue, LinkPreviewRecord linkPreview)
        {
            // The lambda is the unit passed to RetryMethodOperation.RetryMethod. Each run gets its
            // own connection and transaction, and its finally block closes them before the run
            // ends.
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool bTransResult = false;
                // A negative queue MessageId returns false before a connection is opened.
                if (linkQueue != null && linkQueue.MessageId < 0)
                {
                    return bTransResult;
                }

                EntityManager<LinkQueueRecord>? linkQueuemanager = null;
                EntityManager<LinkPreviewRecord>? linkPriviewmanager = null;
                SQLiteConnection? myConnection = null;

                try
                {
                    myConnection = ConnectionManager.GetConnection();
                    myConnection.BeginTransaction();

                    // Both managers are built on myConnection so the delete and the insert share
                    // the transaction begun above.
                    linkQueuemanager = new EntityManager<LinkQueueRecord>(myConnection);

                    // Because DeleteLinkQueue treats zero matched rows as success, a missing queue
                    // row does not stop the preview insert.
                    bTransResult = DeleteLinkQueue(linkQueue.LinkText, linkQueue.MessageId, linkQueuemanager);
                    if (!bTransResult)
                    {
                        myConnection.Rollback();
                        myConnection.Close();
                        DBLogger.Log.LogMessage("Transaction Rolling Back - DeleteLinkQueue Failed!! at TransDeleteLinkQueueAndUpdateLinkPreview()", LoggerType.FATAL, false);
                        return false;
                    }

                    linkPriviewmanager = new EntityManager<LinkPreviewRecord>(myConnection);

                    // If the preview insert fails, the queue delete above is rolled back, leaving
                    // the queue row in place.
                    bTransResult = LinkPreviewOperation.InsertLinkPreview(linkPreview, linkPriviewmanager);
                    if (!bTransResult)
                    {
                        myConnection.Rollback();
                        myConnection.Close();
                        DBLogger.Log.LogMessage("Transaction Rolling Back - UpdateLinkPreview Failed!! at TransDeleteLinkQueueAndUpdateLinkPreview()", LoggerType.FATAL, false);
                        return false;
                    }

                    myConnection.Commit();
                    myConnection.Close();
                }
                catch (Exception ex)
                {
                    // Rollback runs only if a connection was obtained. The error is then rethrown
                    // as a new Exception with the same message and inner exception, and the
                    // finally block disposes both managers and closes the connection.
                    if (myConnection != null)
                    {
                        myConnection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                    throw new Exception(ex.Message, ex.InnerException);
                }
                finally
                {
                    linkQueuemanager?.Dispose();
                    linkPriviewmanager?.Dispose();
                    myConnection?.Close();
                }

                return bTransResult;
            }, 50, 0);
        }
    }
}
