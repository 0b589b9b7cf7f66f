/*
 * Inserts, updates and deletes DeliveryStatus rows, which hold a status per message and recipient.
 * Some internal methods take an EntityManager from the caller and run on its open connection. The
 * public methods open their own connection with ConnectionBehavior.Default and dispose it before
 * returning. Every method catches errors, logs them through DBLogger and returns false instead of
 * rethrowing. Because of this, false can mean either a failure or, in some methods, that no row
 * matched. The update overloads differ in what counts as success: some need at least one affected
 * row, while others only need the statement to run.
 */
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using System;
using System.Collections.Generic;
using System.Text;
using WELNEFEN.Global.Common.Enums;
using System.Runtime.InteropServices;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>  
    /// Purpose: To insert,Update,Delete DeliveryStatus     
    /// </summary>
    public static class DeliveryStatusDbOperations
    {
        /// <summary>
        /// Inserts the deliverystatus.
        /// </summary>
        /// <param name="deliveryStatus">The deliveryStatus.</param>
        /// <param name="exitingEntity">The EntityManager.</param>
        /// <returns></returns>
        internal static bool InsertDeliveryStatus(DeliveryStatusRecord deliveryStatus, EntityManager<DeliveryStatusRecord> exitingEntity)
        {
            bool result = false;
            try
            {
                // A null manager means the caller has no open connection, so a short-lived one is
                // opened and disposed by the using block right after the insert. Otherwise the
                // caller's manager is used and stays open for the caller, so the insert runs on
                // the caller's connection.
                if (exitingEntity == null)
                {
                    using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                    {
                        entity.Insert(deliveryStatus);
                        result = true;
                    }
                }
                else
                {
                    exitingEntity.Insert(deliveryStatus);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a false return is the caller's only sign
                // that the insert did not happen.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return result;
        }

        /// <summary>
        /// Updates the deliveryStatus by id.
        /// </summary>
        /// <param name="deliveryStatusItem">The deliverystatus item.</param>
        /// <param name="existingEntity">The Entity Manager.</param>
        /// <returns></returns>       
        internal static bool UpdateDeliveryStatusById(DeliveryStatusRecord deliveryStatusItem, EntityManager<DeliveryStatusRecord> existingEntity)
        {
            bool result = false;

            // The statement is built piece by piece. Each '?' placeholder has its value appended
            // to parameters in the same order, because values are bound by position; adding one
            // without the other would shift every later value.
            StringBuilder cmd = new StringBuilder();
            List<object> parameters = new List<object>();
            bool isStatusAvailable = false;

            cmd.Append("UPDATE [DeliveryStatus]");
            cmd.Append(" SET ");

            cmd.Append(" [Status]= ? ");
            // deliveryStatusItem is used here, outside any try, so a null item throws to the
            // caller instead of returning false.
            parameters.Add(deliveryStatusItem.Status);
            isStatusAvailable = true;

            // DateTimeOffset.MinValue marks an unset time, so that column is left out of SET and
            // keeps its stored value. Example: ReadDateTime set, DeliveryDateTime at MinValue and
            // Recipient "r" give SET Status, ReadDateTime, IsRead WHERE MessageId, Recipient, with
            // five values bound in that order.
            if (deliveryStatusItem.ReadDateTime != DateTimeOffset.MinValue)
            {
                cmd.Append(", [ReadDateTime] =? ");
                parameters.Add(deliveryStatusItem.ReadDateTime);
            }
            if (deliveryStatusItem.DeliveryDateTime != DateTimeOffset.MinValue)
            {
                cmd.Append(", [DeliveryDateTime] =? ");
                parameters.Add(deliveryStatusItem.DeliveryDateTime);
            }

            // IsRead is always written, so a false in the item overwrites a stored true.
            cmd.Append(", [IsRead] =? ");
            parameters.Add(deliveryStatusItem.IsRead);

            // WHERE is added only when Recipient has text. Without it, the check below finds no
            // WHERE and nothing runs, so an empty recipient returns false rather than updating
            // every row in the table.
            if (!string.IsNullOrEmpty(deliveryStatusItem.Recipient))
            {
                cmd.Append(" WHERE MessageId = ? AND Recipient = ? ");
                parameters.Add(deliveryStatusItem.MessageId);
                parameters.Add(deliveryStatusItem.Recipient);
            }

            string updateQuery = cmd.ToString();

            if (!string.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE") && isStatusAvailable)
            {
                try
                {
                    // existingEntity is not checked for null; a null manager throws inside this
                    // try, is logged and gives false. True means the statement ran, even if it
                    // matched no row.
                    existingEntity.ExecuteNonQuery(updateQuery, parameters.ToArray());
                    result = true;
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Updates the DeliveryStatus ById.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="Id">The Id.</param>
        /// <param name="entity">The EntityManager.</param>
        /// <returns></returns>
        internal static bool UpdateDeliveryStatusById(MessageStatusType status, Int32 Id, EntityManager<DeliveryStatusRecord> entity)
        {
            bool result = false;
            string query = "UPDATE [DeliveryStatus] SET [Status] = ? WHERE Id=?;";
            try
            {
                // True only when at least one row with this Id changed, so an unknown Id gives
                // false. A null entity throws inside the try and is logged like any other failure.
                if (entity.ExecuteNonQuery(query, status, Id) > 0)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Updates the delivery status by id.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="Id">The id.</param>
        /// <returns></returns>
        public static bool UpdateDeliveryStatusById([In] MessageStatusType status, [In] Int32 Id)
        {
            bool result = false;
            string query = "UPDATE [DeliveryStatus] SET [Status] = ? WHERE Id=?;";
            try
            {
                // True means the statement ran without error, even when no row has this Id.
                using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                {
                    entity.ExecuteNonQuery(query, status, Id);
                }
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return result;
        }

        /// <summary>
        /// Updates the delivery status by local message id.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="localMessageId">The local message id.</param>
        /// <returns></returns>
        public static bool UpdateDeliveryStatusByLocalMessageId([In] MessageStatusType status, [In] String localMessageId)
        {
            bool result = false;
            string query = "UPDATE [DeliveryStatus] SET [Status] = ? WHERE MessageId=?;";
            try
            {
                // The local message id is first resolved to the message's numeric Id through
                // MessageQuery. If no message matches, nothing is updated and false is returned.
                MessageRecord messageItem = MessageQuery.GetMessageByLocalMessageId(localMessageId);
                if (messageItem != null)
                {
                    using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                    {
                        // Every DeliveryStatus row of that message, for all its recipients, gets
                        // the same status. True does not depend on how many rows changed.
                        entity.ExecuteNonQuery(query, status, messageItem.Id);
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return result;
        }

        /// <summary>
        /// Updates the delivery status by message id.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="MessageId">The MessageId.</param>
        /// <returns></returns>
        public static bool UpdateDeliveryStatusByMessageId([In] MessageStatusType status, [In] Int32 MessageId)
        {
            bool result = false;
            string query = "UPDATE [DeliveryStatus] SET [Status] = ? WHERE MessageId=?;";
            try
            {
                int updatedRecordsCount = -1;
                using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                {
                    // Unlike the overloads keyed by local message id or Id without a manager, this
                    // counts affected rows, so a message with no delivery status rows gives false.
                    updatedRecordsCount = entity.ExecuteNonQuery(query, status, MessageId);
                }
                if (updatedRecordsCount > 0)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return result;
        }


        /// <summary>
        /// Deletes the deliveryStatus by message id.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="exitingEntity">The EntityManager.</param>
        /// <returns></returns>
        internal static bool DeleteDeliveryStatusByMessageId(int messageId, EntityManager<DeliveryStatusRecord> exitingEntity)
        {
            bool result = false;
            string query = "DELETE FROM [DeliveryStatus] WHERE MessageId=? ;";
            try
            {
                // Same connection choice as InsertDeliveryStatus. It removes all recipient rows of
                // the message, and true means the statement ran, even when no row matched.
                if (exitingEntity == null)
                {
                    using (EntityManager<DeliveryStatusRecord> entity = new EntityManager<DeliveryStatusRecord>(ConnectionBehavior.Default))
                    {
                        entity.ExecuteNonQuery(query, messageId);
                        result = true;
                    }
                }
                else
                {
                    exitingEntity.ExecuteNonQuery(query, messageId);
                    result = true;
                }

            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
            }
            return result;
        }
    }
}
