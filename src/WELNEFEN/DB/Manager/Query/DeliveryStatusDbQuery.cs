/*
 * Reads delivery status rows for a message and folds the per-recipient statuses into one summary
 * status. Each method opens its own connection with ConnectionBehavior.Default and filters the
 * rows from GetAll by MessageId, plus Recipient where given, with LINQ. The connection is disposed
 * before the method returns. Errors are logged and not rethrown, so callers get UNKNOWN or null
 * instead of an exception.
 */
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WELNEFEN.Global.Common.Enums;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>  
    /// Purpose: To get DeliveryStatus.    
    /// </summary>
    public static class DeliveryStatusDbQuery
    {
        #region Public Methods

        /// <summary>
        /// Gets the summation message status type by message id.
        /// </summary>
        /// <param name="MessageId">The message id.</param>
        /// <returns></returns>
        public static MessageStatusType GetSummationMessageStatusTypeByMessageId([In] Int32 MessageId)
        {
            // UNKNOWN is returned when the message has no rows, when an error occurs, or when the
            // mix of statuses fits none of the rules below. Example: one SEND_FAILED row and one
            // PENDING row.
            MessageStatusType messageStatus = MessageStatusType.UNKNOWN;
            try
            {
                using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                {
                    List<DeliveryStatusRecord> DeliveryStatusList = entity.GetAll().Where(x => x.MessageId == MessageId).ToList();
                    if (DeliveryStatusList != null && DeliveryStatusList.Count > 0)
                    {
                        int sendCount = 0;
                        int deliveryCount = 0;
                        int failedCount = 0;
                        int pendingCount = 0;
                        int readCount = 0;
                        // Each row is counted into one bucket, and PROCCESSING and SENDING share
                        // sendCount. Statuses not listed are counted nowhere. An EXPIRED row sets
                        // the result at once, but the later rules may still overwrite it.
                        foreach (DeliveryStatusRecord deliveryStatus in DeliveryStatusList)
                        {
                            switch (deliveryStatus.Status)
                            {
                                case MessageStatusType.IS_READ:
                                    readCount++;
                                    break;
                                case MessageStatusType.DELIVERED:
                                    deliveryCount++;
                                    break;
                                case MessageStatusType.SEND_FAILED:
                                    failedCount++;
                                    break;
                                case MessageStatusType.PROCCESSING:
                                case MessageStatusType.SENDING:
                                    sendCount++;
                                    break;
                                case MessageStatusType.PENDING:
                                    pendingCount++;
                                    break;
                                case MessageStatusType.EXPIRED:
                                    messageStatus = MessageStatusType.EXPIRED;
                                    break;
                            }
                        }
                        // These first rules need every row to agree: all read, all delivered, all
                        // sending or processing, all pending (reported as SENDING), or all failed.
                        if (readCount == DeliveryStatusList.Count)
                        {
                            messageStatus = MessageStatusType.IS_READ;
                        }
                        else if (deliveryCount == DeliveryStatusList.Count)
                        {
                            messageStatus = MessageStatusType.DELIVERED;
                        }
                        else if (sendCount == DeliveryStatusList.Count || pendingCount == DeliveryStatusList.Count)
                        {
                            messageStatus = MessageStatusType.SENDING;
                        }
                        else if (failedCount == DeliveryStatusList.Count)
                        {
                            messageStatus = MessageStatusType.SEND_FAILED;
                        }
                        // The partial rules then override the result in this order. With rows
                        // READ, DELIVERED, SENDING, readCount is 1 of 3, which gives
                        // PARTIALLY_READ. With DELIVERED and SEND_FAILED, readCount is 0 and
                        // deliveryCount is 1 of 2, which gives PARTIALLY_DELIVERED.
                        if (readCount > 0 && readCount < DeliveryStatusList.Count)
                        {
                            messageStatus = MessageStatusType.PARTIALLY_READ;
                        }
                        if (readCount == 0 && deliveryCount > 0 && deliveryCount < DeliveryStatusList.Count)
                        {
                            messageStatus = MessageStatusType.PARTIALLY_DELIVERED;
                        }
                        // Any row still sending, with none read or delivered, wins over failed or
                        // expired rows, so SENDING plus SEND_FAILED gives SENDING. A single
                        // EXPIRED row matches no rule and stays EXPIRED.
                        if (deliveryCount == 0 && readCount == 0 && sendCount > 0)
                        {
                            messageStatus = MessageStatusType.SENDING;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return messageStatus;
        }


        /// <summary>
        /// Gets the deliverystatus lis by messageId.
        /// </summary>
        /// <param name="MessageId">message id</param>
        /// <returns></returns>
        public static IList<DeliveryStatusRecord> GetDeliveryStatusByMessageId([In] Int32 MessageId)
        {
            // The list stays null if the query throws, while a message with no rows gives an empty
            // list, so callers can tell an error from no data.
            IList<DeliveryStatusRecord> deliveryStatusList = null;
            try
            {
                using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                {
                    deliveryStatusList = entity.GetAll().Where(x => x.MessageId == MessageId).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return deliveryStatusList;
        }

        /// <summary>
        /// Gets the deliveryStatus list with MessageId and Recipient.
        /// </summary>
        /// <param name="MessageId">message id</param>
        /// <param name="Recipient">Recipient</param>
        /// <returns></returns>
        public static IList<DeliveryStatusRecord> GetDeliveryStatusByMessageIdAndRecipient([In] Int32 MessageId, [In] String Recipient)
        {
            IList<DeliveryStatusRecord> deliveryStatusList = null;
            try
            {
                using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                {
                    // Rows must match both the message and the recipient. As above, the result is
                    // null on error and empty when nothing matches.
                    deliveryStatusList = entity.GetAll().Where(x => x.MessageId == MessageId && x.Recipient == Recipient).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return deliveryStatusList;
        }

        #endregion
    }
}
