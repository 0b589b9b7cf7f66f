/*
 * Manages the VCardQueue table and the step that moves a queued vCard's data into the database.
 * InsertVCardQueue adds a queue row on its own stand-alone connection. DeleteVCardQueue works on
 * an EntityManager supplied by the caller, so it can run inside that caller's transaction.
 * TransDeleteVCardQueueAndUpdateVCardInfo opens one connection, starts a transaction, deletes the
 * queue rows for the vCard's attachment, stores each vCard property and any thumbnail, and then
 * commits. On failure it rolls back and deletes the vCard through VCardDbOperations.DeleteVcard,
 * and the whole sequence runs inside RetryMethodOperation.RetryMethod.
 */
#region NameSpaces
using System;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Tables;
#endregion

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class VCardQueueDbOperations
    {
        #region Insert Operation

        /// <summary>
        /// Insert VCardQueue Data in To DataBase
        /// </summary>
        /// <param name="vcardQueue"></param>
        /// <returns></returns>
        public static bool InsertVCardQueue (VCardQueueRecord vcardQueue)
        {
            bool nRet = false;
            if (vcardQueue == null)
                return nRet;

            // Both checks reject the record before any connection is opened, and a queue row must
            // have a positive AttachmentId.
            if (vcardQueue.AttachmentId <= 0)
                return nRet;

            try
            {
                using (EntityManager<VCardQueueRecord> entityManager = new EntityManager<VCardQueueRecord>(ConnectionBehavior.StandAlone))
                {
                    // Success requires Insert to report exactly one affected row.
                    if (entityManager.Insert(vcardQueue) == 1)
                    {
                        nRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return nRet;
        }
        #endregion

        #region Delete Operation
        /// <summary>
        /// Delete VCardQueue by Attachment Id
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <param name="existingEntity"></param>
        /// <returns></returns>
        internal static bool DeleteVCardQueue(int attachmentId, EntityManager<VCardQueueRecord> existingEntity)
        {
            bool nRet = false;
            try
            {
                string sqlQuery = "DELETE FROM [VCardQueue] WHERE AttachmentId=? ;";
                // The affected-row count is compared with -1 rather than zero, so a delete that
                // matches no queue rows still counts as success. Only a null manager or an
                // exception gives false.
                if ((existingEntity != null) && (existingEntity.ExecuteNonQuery(sqlQuery, attachmentId) >= -1))
                {
                    nRet = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return nRet;
        }

        #endregion

        /// <summary>
        /// Transaction to delete vCardQueue and store vCard properties in single transaction
        /// </summary>
        /// <param name="vacardQueue"></param>
        /// <param name="vcard"></param>
        /// <returns></returns>
        public static bool TransDeleteVCardQueueAndUpdateVCardInfo (VCardQueueRecord vacardQueue, VCardRecord vcard)
        {
            bool bResult = false;
            bResult = RetryMethodOperation.RetryMethod<bool>(() =>
            {
                // bResult is reset at the start of each attempt, so a retried attempt does not
                // start from the value an earlier attempt left behind.
                bResult = false;
                // Only a negative AttachmentId on the queue record stops the work, and a null
                // queue record does not. The queue rows to delete are chosen by
                // vcard.AttachmentId, not by the queue record's own id.
                if ((vacardQueue != null) && (vacardQueue.AttachmentId < 0))
                    return bResult;

                #region Begin Transaction
                EntityManager<VCardQueueRecord> entityManagerqueue = null;
                EntityManager<VCardRecord> entityManagerVCard = null;
                EntityManager<VCardPropertyRecord> entityManagerVcardProp = null;
                SQLiteConnection connection = null;
                try
                {
                    connection = ConnectionManager.GetConnection();
                    // Every manager created below is built on this one connection, so the queue
                    // delete, the property inserts and the thumbnail updates commit or roll back
                    // together.
                    connection.BeginTransaction();

                    #region Delete LinkQueue
                    entityManagerqueue = new EntityManager<VCardQueueRecord>(connection);
                    // The delete runs first, so its failure is caught before any property is
                    // written.
                    bResult = DeleteVCardQueue(vcard.AttachmentId, entityManagerqueue);

                    if (!bResult)
                    {
                        // The rollback and close happen before the early return. The finally block
                        // still disposes the queue manager.
                        connection.Rollback();
                        connection.Close();

                        DBLogger.Log.LogMessage("Transaction Rolling Back - DeleteLinkQueue Failed!! at TransDeleteLinkQueueAndUpdateLinkPreview()", Global.Log.LoggerType.Debug, false);
                        return false;
                    }
                    #endregion

                    #region Insert VCardProperties
                    // With no properties, bResult still holds the delete's result, and the commit
                    // covers only the queue delete.
                    if ((vcard.IgnoreProp_VcardProperties != null) && (vcard.IgnoreProp_VcardProperties.Count > 0))
                    {
                        entityManagerVcardProp = new EntityManager<VCardPropertyRecord>(connection);

                        foreach (VCardPropertyRecord vCardProperties in vcard.IgnoreProp_VcardProperties)
                        {
                            if ((vCardProperties != null) && (vCardProperties.Ignore_Thumbanil != null))
                            {
                                #region Update Thumb database
                                // The thumbnail is stored against vcard.AttachmentId through a new
                                // AttachmentRecord manager on the same connection, so it is part
                                // of the transaction.
                                AttachmentOperations.UpdateAttachmentThumbnailFileByAttachmentId(vCardProperties.Ignore_Thumbanil, vcard.AttachmentId, new EntityManager<AttachmentRecord>(connection));
                                #endregion
                            }

                            // The &= keeps bResult false once any insert fails, but the loop still
                            // goes through the remaining properties. For example, results of true,
                            // false and true leave bResult false.
                            bResult &= VCardPropertyDbOperations.InsertVCardProperty(vCardProperties, entityManagerVcardProp);
                        }
                    }
                    #endregion

                    #region Update of VCard
                    if (!bResult)
                    {
                        // After the rollback and close, the VCard record itself is removed through
                        // VCardDbOperations.DeleteVcard, which opens its own stand-alone
                        // connection. The method still returns false.
                        connection.Rollback();
                        connection.Close();

                        entityManagerVCard = new EntityManager<VCardRecord>(connection);
                        bResult = VCardDbOperations.DeleteVcard(vcard);

                        DBLogger.Log.LogMessage("Transaction Rolling Back - UpdateLinkPreview Failed!! at TransDeleteLinkQueueAndUpdateLinkPreview()", Global.Log.LoggerType.Debug, false);
                        return false;
                    }
                    #endregion

                    connection.Commit();
                    connection.Close();
                }
                catch (Exception ex)
                {
                    // The VCard delete and the rollback run only if a connection was obtained. A
                    // new exception carrying the original message and inner exception is then
                    // thrown out of the lambda to RetryMethodOperation.RetryMethod.
                    if (connection != null)
                    {
                        entityManagerVCard = new EntityManager<VCardRecord>(connection);
                        bResult = VCardDbOperations.DeleteVcard(vcard);

                        connection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
                    throw new Exception(ex.Message, ex.InnerException);
                }
                finally
                {
                    // The finally block runs on every exit from the lambda, including the early
                    // returns. It disposes only the queue and VCard managers.
                    if (entityManagerqueue != null)
                        entityManagerqueue.Dispose();

                    if (entityManagerVCard != null)
                        entityManagerVCard.Dispose();
                }
                #endregion
                return bResult;
            }, 50, 0);

            return bResult;
        }
    }
}
