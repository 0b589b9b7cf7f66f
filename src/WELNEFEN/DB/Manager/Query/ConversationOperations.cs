/*
 * Writes to the Conversation table through EntityManager<ConversationRecord> using positional "?"
 * SQL parameters. Internal methods mostly take an existing entity so a caller can run them on its
 * own connection and transaction. Public methods open their own EntityManager, and some wrap the
 * work in RetryMethodOperation.RetryMethod. Many methods first read the row through
 * ConversationDBQuery and return early when it is absent. The transactional methods get a
 * connection from ConnectionManager, begin a transaction, commit or roll back, and close the
 * connection in a finally block. The delete path clears a message's delivery status, attachment,
 * mapping and conversation rows before the message row itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using WELNEFEN.Global.Log;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Holds only static methods; the class has no fields or shared state, so each call depends
    /// only on its arguments and the database.
    /// </summary>
    public sealed class ConversationOperations
    {
        #region Internal

        #region DBOperation

        /// <summary>
        /// Points the conversation at another message, such as the one
        /// UpdateOrDeleteConversationBasedOnSecondHighestMessage finds after the newest message is
        /// removed. Returns -1 for a non-positive messageId, 0 when existingEntity is null or the
        /// update throws, and otherwise the affected row count.
        /// </summary>
        internal static int UpdateConversationSecondHighestMessage(int messageId, DateTimeOffset createdOn, string latestMessageBody, int conversationId, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (messageId <= 0)
                return -1;

            // Placeholders bind by position, so the argument order below (createdOn,
            // latestMessageBody, messageId, conversationId) must match the column order here, with
            // conversationId last for the WHERE clause.
            string strSQL = @"UPDATE 
                                [Conversation] 
                              SET 
                                [CreatedOn]= ? , [LatestMessage] = ? , [MessageId]= ?
                              WHERE 
                                Id= ?";

            try
            {
                // A null entity skips the update silently and leaves the result at 0, so callers
                // cannot tell it apart from a missing row.
                if (existingEntity != null)
                    rowAffected = existingEntity.ExecuteNonQuery(strSQL, createdOn, latestMessageBody, messageId, conversationId);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the method then returns 0 instead of throwing.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return rowAffected;
        }

        /// <summary>
        /// Replaces the summary fields of one conversation (time, preview text, latest message id,
        /// unread count, status, subject, group type) in a single statement. Uses the same return
        /// codes as UpdateConversationSecondHighestMessage: -1 for a non-positive messageId, 0 for
        /// a null entity or an exception, otherwise rows affected.
        /// </summary>
        internal static int UpdateExistingConversation(int messageId, DateTimeOffset createdOn, string latestMessageBody, int conversationId, int unreadCount, MessageStatusType messageStatusType, string subject, OTTGroupType ottGroupType, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (messageId <= 0)
                return -1;

            string strSQL = @"UPDATE 
                                [Conversation] 
                              SET 
                                [CreatedOn] = ? , [LatestMessage] = ? , [MessageId]= ? , [UnreadCount] = ? , [StatusType] = ? , 
                                [Subject] = ? , [OTTGroupType] = ? 
                              WHERE 
                                [Id]= ?";

            try
            {

                if (existingEntity != null)
                {
                    // The eight values follow the SET column order, and conversationId binds last
                    // to [Id]; adding a column means inserting its value at the matching position.
                    rowAffected = existingEntity.ExecuteNonQuery(strSQL,
                             createdOn, latestMessageBody, messageId, unreadCount, messageStatusType, subject, ottGroupType, conversationId);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return rowAffected;
        }

        /// <summary>
        /// Sets the group id and group type for one conversation. Returns -1 when conversationId is
        /// not positive or ottGroupId is null or empty, 0 when existingEntity is null or the update
        /// throws, and otherwise the affected row count.
        /// </summary>
        internal static int UpdateExistingOTTGroupIdForGivenConversation(int conversationId, string ottGroupId, OTTGroupType ottGroupType, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (conversationId <= 0)
                return -1;

            if (string.IsNullOrEmpty(ottGroupId))
                return -1;

            string strSQL = @"UPDATE 
                                [Conversation] 
                              SET                                 
                                [OTTGroupId] = ? , 
                                [OTTGroupType] = ?
                              WHERE 
                                [Id]= ?";

            try
            {
                if (existingEntity != null)
                {
                    rowAffected = existingEntity.ExecuteNonQuery(strSQL, ottGroupId, ottGroupType, conversationId);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return rowAffected;
        }

        /// <summary>
        /// Same as UpdateExistingConversation but also writes DisplayConversationId. The extra
        /// value is the fourth argument, between messageId and unreadCount, to match its place in
        /// the SET list.
        /// </summary>
        internal static int UpdateExistingConversationAndDisplayConversationId(int messageId, string displayConversationId, DateTimeOffset createdOn, string latestMessageBody, int conversationId, int unreadCount, MessageStatusType messageStatusType, string subject, OTTGroupType ottGroupType, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (messageId <= 0)
                return -1;

            string strSQL = @"UPDATE 
                                [Conversation] 
                              SET 
                                [CreatedOn] = ? , [LatestMessage] = ? , [MessageId]= ? , [DisplayConversationId]= ? , [UnreadCount] = ? , [StatusType] = ? , 
                                [Subject] = ? , [OTTGroupType] = ?
                              WHERE 
                                [Id]= ?";

            try
            {

                if (existingEntity != null)
                {
                    rowAffected = existingEntity.ExecuteNonQuery(strSQL,
                             createdOn, latestMessageBody, messageId, displayConversationId, unreadCount, messageStatusType, subject, ottGroupType, conversationId);
                }

            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return rowAffected;
        }

        #endregion

        /// <summary>
        /// Public entry point that passes a null entity, so the update runs on a new EntityManager
        /// created and disposed inside the overload.
        /// </summary>
        public static int UpdateConversationWithUnReadCount(ConversationRecord conversation)
        {
            return UpdateConversationWithUnReadCount(conversation, null);
        }

        /// <summary>
        /// Builds the UPDATE at run time so it can target a row by Id or by DisplayConversationId.
        /// Returns -1 for a null record and 0 when nothing runs or an exception is caught. Example:
        /// UnreadCount 3 and Id 7 give "UPDATE [Conversation] SET  [UnreadCount]=?  WHERE Id=? "
        /// with parameters [3, 7]. With Id 0 and DisplayConversationId "abc" the filter becomes
        /// DisplayConversationId=? with parameters [3, "abc"].
        /// </summary>
        internal static int UpdateConversationWithUnReadCount(ConversationRecord conversation, EntityManager<ConversationRecord> existingEntity)
        {
            if (conversation == null)
                return -1;

            StringBuilder sb = new StringBuilder();
            List<object> paramCollection = new List<object>();
            bool isValidQuery = false;
            int noOfItemUpdated = 0;

            sb.Append("UPDATE [Conversation]");

            sb.Append(" SET ");

            // A negative UnreadCount adds no SET column and leaves isValidQuery false, so no
            // statement runs and the result is 0.
            if (conversation.UnreadCount >= 0)
            {
                sb.Append(" [UnreadCount]=? ");
                paramCollection.Add(conversation.UnreadCount);
                isValidQuery = true;
            }

            // Id takes priority; DisplayConversationId is used only when Id is zero or negative
            // and the display id is not blank.
            if (conversation.Id > 0)
            {
                sb.Append(" WHERE Id=? ");
                paramCollection.Add(conversation.Id);
            }
            else if (!string.IsNullOrWhiteSpace(conversation.DisplayConversationId))
            {
                sb.Append(" WHERE DisplayConversationId=? ");
                paramCollection.Add(conversation.DisplayConversationId);
            }

            string strSQLQuery = sb.ToString();

            // Runs only when both a SET column and a WHERE filter were added. This guard keeps an
            // UPDATE without a filter from reaching every conversation row.
            if (!string.IsNullOrWhiteSpace(strSQLQuery) && strSQLQuery.Contains("WHERE") && isValidQuery)
            {
                try
                {
                    // A caller's entity shares its connection and transaction; otherwise a
                    // short-lived EntityManager is opened and disposed around this single
                    // statement.
                    if (existingEntity != null)
                    {
                        noOfItemUpdated = existingEntity.ExecuteNonQuery(strSQLQuery, paramCollection.ToArray());
                    }
                    else
                    {
                        using (var db = new EntityManager<ConversationRecord>())
                        {
                            noOfItemUpdated = db.ExecuteNonQuery(strSQLQuery, paramCollection.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex, LoggerType.Error);

                }

            }

            return noOfItemUpdated;
        }

        /// <summary>
        /// Lowers the stored unread count by one, never below zero; for example 3 becomes 2 and 0
        /// stays 0. Returns 0 for a non-positive id or a missing conversation, otherwise the
        /// affected row count. Exceptions from the update are not caught here.
        /// </summary>
        public static int MarkAsReadByConversationId(int conversationId)
        {
            int rowAffected = 0;

            if (conversationId <= 0)
                return rowAffected;

            // The current count has to be read first because the new value is computed in C# and
            // not in SQL.
            var conversation = ConversationDBQuery.GetConversationByConversationId(conversationId);
            if (conversation == null)
                return rowAffected;

            var unreadCount = 0;
            if (conversation.UnreadCount >= 1)
            {
                unreadCount = conversation.UnreadCount - 1;
            }

            string strSQL = "UPDATE [Conversation] SET [UnreadCount]= ? where Id=?";

            using (var db = new EntityManager<ConversationRecord>())
            {
                rowAffected = db.ExecuteNonQuery(strSQL, unreadCount, conversationId);
            }

            return rowAffected;
        }

        /// <summary>
        /// Stores the group id and sets ConversationType to 2 for the conversation. Returns null
        /// when the row is missing or no row was updated. The returned record is the one read
        /// before the update, so its fields still hold the earlier values.
        /// </summary>
        public static ConversationRecord UpdateConversationTypeOTTForDirectMessage(string oTTGroupId, int conversationId)
        {
            ConversationRecord conversation = null;

            if (conversationId <= 0 && string.IsNullOrEmpty(oTTGroupId))
                return conversation;

            // The read also serves as an existence check; only when a row exists does the update
            // run.
            conversation = ConversationDBQuery.GetConversationByConversationId(conversationId);

            if (conversation == null)
                return conversation;

            string strSQL = "UPDATE [Conversation] SET [OTTGroupId]= ? , [ConversationType]= 2 where Id=?";

            using (var db = new EntityManager<ConversationRecord>())
            {
                var retval = db.ExecuteNonQuery(strSQL, oTTGroupId,conversationId);

                // A zero row count is reported as null, the same as for a missing conversation.
                if (retval > 0)
                    return conversation;
                else
                    return null;
            }
        }

        /// <summary>
        /// Unlike the public overload, this one sets UnreadCount to 0 outright. It returns 0 for a
        /// non-positive id or a missing conversation, and otherwise the affected row count.
        /// </summary>
        internal static int MarkAsReadByConversationId(int conversationId, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (conversationId <= 0)
                return rowAffected;

            // This existence check runs through ConversationDBQuery, not through existingEntity,
            // so it may use a different connection from the update below.
            if (ConversationDBQuery.GetConversationByConversationId(conversationId) == null)
                return rowAffected;

            string strSQL = "UPDATE [Conversation] SET [UnreadCount]= 0 where Id=?";

            if (existingEntity != null)
            {
                rowAffected = existingEntity.ExecuteNonQuery(strSQL, conversationId);
            }
            else
            {
                using (var db = new EntityManager<ConversationRecord>())
                {
                    rowAffected = db.ExecuteNonQuery(strSQL, conversationId);
                }
            }

            return rowAffected;
        }

        /// <summary>
        /// Copies a message's status onto every conversation whose MessageId equals messageId, so
        /// the conversation's status follows its latest message. Returns 0 for a non-positive id,
        /// when no conversation references the message, or when existingEntity is null. No catch is
        /// present, so update errors reach the caller.
        /// </summary>
        internal static int UpdateConversationMessageDeliveryStatus(int messageId, MessageStatusType messageStatusType, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (messageId <= 0)
                return rowAffected;

            if (ConversationDBQuery.GetConversationByMessageId(messageId) == null)
                return rowAffected;

            string strSQL = "UPDATE [Conversation] SET [StatusType]= ? where MessageId=?";

            if (existingEntity != null)
            {
                rowAffected = existingEntity.ExecuteNonQuery(strSQL, messageStatusType, messageId);
            }

            return rowAffected;
        }

        /// <summary>
        /// Returns true only when existingEntity is given and at least one row was updated; with a
        /// null entity no statement runs and the result is false.
        /// </summary>
        internal static bool UpdateConversationLastOTTMessageReadDateTime(DateTimeOffset lastOTTMessageReadDateTime, int conversationId, EntityManager<ConversationRecord> existingEntity)
        {
            bool bReturn = false;

            if (conversationId <= 0)
                return bReturn;

            string strSQL = "UPDATE [Conversation] SET [LastOTTMessageReadDateTime]= ? where Id=?";

            // The && short-circuits, so ExecuteNonQuery is never called on a null entity.
            if (existingEntity != null && existingEntity.ExecuteNonQuery(strSQL, lastOTTMessageReadDateTime, conversationId) >= 1)
            {
                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// Same update as the internal overload, but on a new EntityManager disposed when the using
        /// block ends; exceptions propagate to the caller.
        /// </summary>
        public static bool UpdateConversationLastOTTMessageReadDateTime(DateTimeOffset lastOTTMessageReadDateTime, int conversationId)
        {
            bool bReturn = false;

            if (conversationId <= 0)
                return bReturn;

            string strSQL = "UPDATE [Conversation] SET [LastOTTMessageReadDateTime]= ? where Id=?";

            using (var db = new EntityManager<ConversationRecord>())
            {
                if (db.ExecuteNonQuery(strSQL, lastOTTMessageReadDateTime, conversationId) > 0)
                {
                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Sets CreatedOn for every conversation whose MessageId equals messageId. Returns 0 for a
        /// non-positive id, when no such conversation exists, or when existingEntity is null.
        /// </summary>
        internal static int UpdateConversationMessageCreatedOn(int messageId, DateTimeOffset dateTimeOffset, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (messageId <= 0)
                return rowAffected;

            if (ConversationDBQuery.GetConversationByMessageId(messageId) == null)
                return rowAffected;

            string strSQL = "UPDATE [Conversation] SET [CreatedOn]= ? where MessageId=?";

            if (existingEntity != null)
            {
                rowAffected = existingEntity.ExecuteNonQuery(strSQL, dateTimeOffset, messageId);
            }

            return rowAffected;
        }

        /// <summary>
        /// Writes the group id and sets ConversationType to 2 without first checking that the
        /// conversation exists; a missing row just yields 0. OTTGroupId is not validated, so a null
        /// or empty value is written as given.
        /// </summary>
        internal static int UpdateConversationOTTGroupId(int covnersationId, string OTTGroupId, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (covnersationId <= 0)
                return rowAffected;

            string strSQL = "UPDATE [Conversation] SET [OTTGroupId]= ? , [ConversationType] = 2 where Id=?";

            if (existingEntity != null)
            {
                rowAffected = existingEntity.ExecuteNonQuery(strSQL, OTTGroupId,covnersationId);
            }

            return rowAffected;
        }

        /// <summary>
        /// Public counterpart of the internal status update that opens and disposes its own
        /// EntityManager. It uses the same early returns of 0 for a bad id or a message with no
        /// conversation.
        /// </summary>
        public static int UpdateConversationMessageDeliveryStatus(int messageId, MessageStatusType messageStatusType)
        {
            int rowAffected = 0;

            if (messageId <= 0)
                return rowAffected;

            if (ConversationDBQuery.GetConversationByMessageId(messageId) == null)
                return rowAffected;

            string strSQL = "UPDATE [Conversation] SET [StatusType]= ? where MessageId=?";
            using (var db = new EntityManager<ConversationRecord>())
            {
                rowAffected = db.ExecuteNonQuery(strSQL, messageStatusType, messageId);
            }

            return rowAffected;
        }

        /// <summary>
        /// Returns -1 for a non-positive id or a missing conversation. Otherwise it returns the row
        /// count of an update that writes UnreadCount minus one, floored at zero; for example 1
        /// becomes 0 and 0 also stays 0.
        /// </summary>
        internal static int DecrementConversationUnreadCount(int conversationId, EntityManager<ConversationRecord> existingEntity)
        {
            int unreadCount = 0;
            int retval = -1;

            if (conversationId <= 0)
                return retval;

            var conversation=ConversationDBQuery.GetConversationByConversationId(conversationId);
            if (conversation == null)
                return retval;

            string strSQL = "UPDATE [Conversation] SET [UnreadCount]=? where Id=?";

            try
            {
                unreadCount = conversation.UnreadCount - 1;
                if (unreadCount < 0)
                    unreadCount = 0;

                // There is no null check on existingEntity; a null entity throws here, the catch
                // logs it, and -1 is returned because retval was never reassigned.
                retval = existingEntity.ExecuteNonQuery(strSQL, unreadCount, conversationId);
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return retval;
        }


        /// <summary>
        /// Sets IsMute for every conversation carrying any of the given group ids, all inside one
        /// transaction. Returns false for a null or empty list. The lambda opens its own connection
        /// each time RetryMethodOperation.RetryMethod invokes it.
        /// </summary>
        public static bool TransUpdateMuteOrUnMuteByOTTGroupId(IList<string> OTTGroupIds, bool isMute)
        {
            return RetryMethodOperation.RetryMethod(() => {
                EntityManager<ConversationRecord> existingEntity = null;
                SQLiteConnection con = null;

                bool bReturn = false;

                // The empty check comes before the connection is opened, so an empty list never
                // touches the database.
                if (OTTGroupIds == null || OTTGroupIds.Count <= 0)
                    return bReturn;

                try
                {
                    con = ConnectionManager.GetConnection();
                    con.BeginTransaction();

                    existingEntity = new EntityManager<ConversationRecord>(con);

                    string strQuery = "UPDATE [Conversation] SET [IsMute] = ? WHERE OTTGroupId=?;";

                    // One group id may match several conversations or none. bReturn is never reset
                    // inside the loop, so a single matching id is enough to commit.
                    foreach (var OTTGroupId in OTTGroupIds)
                    {
                        if (existingEntity.ExecuteNonQuery(strQuery, isMute, OTTGroupId) > 0)
                        {
                            bReturn = true;
                        }
                    }

                    // Rolling back when nothing matched leaves the database unchanged; it has the
                    // same effect as committing zero rows.
                    if (bReturn)
                    {
                        con.Commit();
                    }
                    else
                        con.Rollback();
                }
                catch (Exception ex)
                {
                    // The transaction is rolled back before rethrowing so
                    // RetryMethodOperation.RetryMethod receives the exception with no partial
                    // updates kept.
                    if (con != null)
                        con.Rollback();

                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);

                    throw;
                }
                finally
                {
                    // The entity is disposed before its connection is closed, and both steps run
                    // on success, failure and early return.
                    if (existingEntity != null)
                        existingEntity.Dispose();

                    if (con != null)
                        con.Close();

                }

                return bReturn;
            });
        }

        /// <summary>
        /// All-or-nothing mute update by conversation id: each id must update exactly one row. The
        /// first id that updates zero rows rolls back the whole transaction and returns false. For
        /// example, with ids [4, 9] where 9 does not exist, the change made for 4 is undone.
        /// </summary>
        public static bool TransUpdateMuteOrUnMuteByConversationIds(IList<int> WELNEFENConversationIds, bool isMute)
        {
            return RetryMethodOperation.RetryMethod(() => {
                EntityManager<ConversationRecord> existingEntity = null;
                SQLiteConnection con = null;

                bool bReturn = false;

                if (WELNEFENConversationIds == null || WELNEFENConversationIds.Count <= 0)
                    return bReturn;

                try
                {
                    con = ConnectionManager.GetConnection();
                    con.BeginTransaction();

                    existingEntity = new EntityManager<ConversationRecord>(con);

                    string strQuery = "UPDATE [Conversation] SET [IsMute] = ? WHERE Id=?;";

                    foreach (var WELNEFENConversationId in WELNEFENConversationIds)
                    {
                        // bReturn is reset for every id, so it reflects only the current row and
                        // not an earlier success.
                        bReturn = false;
                        if (existingEntity.ExecuteNonQuery(strQuery, isMute, WELNEFENConversationId) == 1)
                        {
                            bReturn = true;

                        }

                        if (!bReturn)
                        {
                            // The rollback and close happen here because of the early return; the
                            // finally block still runs afterwards and disposes the entity.
                            con.Rollback();
                            con.Close();

                            DBLogger.Log.LogMessage("Transaction Rolling Back - Failed at TransUpdateMuteOrUnMuteByWELNEFENConversationId()");

                            return false;
                        }
                    }

                    // After the loop, bReturn can only be true here, because any failure already
                    // returned; the else branch is kept as a fallback.
                    if (bReturn)
                    {
                        con.Commit();
                    }
                    else
                        con.Rollback();
                }
                catch (Exception ex)
                {
                    if (con != null)
                        con.Rollback();

                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);

                    throw;
                }
                finally
                {
                    if (existingEntity != null)
                        existingEntity.Dispose();

                    if (con != null)
                        con.Close();

                }

                return bReturn;
            });
        }



        /// <summary>
        /// Runs the delete on a Task.Factory task and exposes it as a WinRT
        /// IAsyncOperation&lt;bool&gt;. When the conversation has messages flagged as deleted, each
        /// one is purged in its own transaction. When it has none, the conversation row is deleted
        /// directly. Returns false for a non-positive id.
        /// </summary>
        public static IAsyncOperation<bool> TransDeleteConversationByConversationIdAsync(int conversationId)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                bool bReturn = false;

                if (conversationId <= 0)
                    return bReturn;

                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<ConversationRecord> conversationEntity = null;
                EntityManager<MessageMappingRecord> messageMappingEntity = null;
                EntityManager<AttachmentRecord> attachmentEntity = null;
                EntityManager<DeliveryStatusRecord> deliveryStatusEntity = null;
                SQLiteConnection con = null;

                try
                {
                    // The query selects only messages already flagged as deleted for this
                    // conversation, so this branch removes data that earlier marked deletions left
                    // behind.
                    IList<MessageRecord> messageCollection = MessageQuery.GetAllMessagesMarkedAsDeletedByConversationId(conversationId);

                    string strSQLQuery;
                    if (messageCollection != null && messageCollection.Count > 0)
                    {
                        foreach (var message in messageCollection)
                        {
                            try
                            {
                                // Each message gets a new connection and transaction, so messages
                                // committed earlier stay deleted even if a later message fails.
                                if (message != null && message.Id >= 0)
                                {
                                    con = ConnectionManager.GetConnection();
                                    con.BeginTransaction();

                                    deliveryStatusEntity = new EntityManager<DeliveryStatusRecord>(con);
                                    // Dependent rows (delivery status, attachments, mappings, and
                                    // conversations pointing at this message) are removed before
                                    // the Message row they refer to by message id. All of them
                                    // share con, so they commit or roll back together.
                                    bReturn = DeliveryStatusDbOperations.DeleteDeliveryStatusByMessageId(message.Id, deliveryStatusEntity);

                                    attachmentEntity = new EntityManager<AttachmentRecord>(con);
                                    bReturn = AttachmentOperations.DeleteAttachmentForMessageId(message.Id, attachmentEntity);

                                    messageMappingEntity = new EntityManager<MessageMappingRecord>(con);
                                    bReturn = MessageMappingOperations.DeleteMessageMappingByMessageId(message.Id, messageMappingEntity);

                                    conversationEntity = new EntityManager<ConversationRecord>(con);
                                    // The helpers' return values overwrite bReturn without being
                                    // checked. Only the line that sets bReturn to true after the
                                    // commit decides the result for this message.
                                    bReturn = ConversationOperations.DeleteConversationByMessageId(message.Id, conversationEntity);

                                    messageEntity = new EntityManager<MessageRecord>(con);
                                    strSQLQuery = @"DELETE FROM [Message] WHERE Id=?;";
                                    messageEntity.ExecuteNonQuery(strSQLQuery, message.Id);

                                    // Commit and close happen per message, and con then still
                                    // refers to the closed connection for the finally block.
                                    con.Commit();
                                    con.Close();

                                    // bReturn ends up reflecting only the last message in the
                                    // list. A null entry or a negative id as the last entry leaves
                                    // it false.
                                    bReturn = true;

                                }
                                else
                                    bReturn = false;


                            }
                            catch (Exception ex)
                            {
                                // The exception is logged and rethrown, so the outer catch rolls
                                // back the current message's transaction and stops the loop.
                                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                                throw;
                            }
                        }
                    }
                    else
                    {
                        // With no flagged messages, only the conversation row itself is deleted,
                        // by Id.
                        con = ConnectionManager.GetConnection();
                        con.BeginTransaction();

                        strSQLQuery = @"DELETE FROM [Conversation] WHERE Id=?;";

                        conversationEntity = new EntityManager<ConversationRecord>(con);
                        // The commit happens only when exactly one row was deleted. Otherwise the
                        // transaction is left uncommitted, the result stays false, and the finally
                        // block closes the connection.
                        if (conversationEntity.ExecuteNonQuery(strSQLQuery, conversationId) == 1)
                        {
                            con.Commit();
                            bReturn = true;
                        }
                    }
                }
                catch (SQLiteException sqlErr)
                {
                    if (con != null)
                        con.Rollback();

                    // SQLite errors and other errors are both wrapped in a new Exception with the
                    // original as its inner exception. The task then faults, and the awaiting
                    // caller sees the failure.
                    throw new Exception("SQLiteExpection :", sqlErr);
                }
                catch (Exception err)
                {

                    if (con != null)
                        con.Rollback();

                    throw new Exception("SQLiteExpection :", err);
                }
                finally
                {
                    // The connection is closed before the entities built on it are disposed. Only
                    // the entities from the last loop iteration are still referenced here.
                    if (con != null)
                        con.Close();


                    if (messageEntity != null)
                        messageEntity.Dispose();

                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (attachmentEntity != null)
                        attachmentEntity.Dispose();
                    if (deliveryStatusEntity != null)
                        deliveryStatusEntity.Dispose();
                }
                return bReturn;
            }).AsAsyncOperation<bool>();

        }

        /// <summary>
        /// Deletes every conversation row whose MessageId equals messageId. Returns true whenever
        /// no exception occurs, even if no row matched, and false after a logged exception.
        /// </summary>
        internal static bool DeleteConversationByMessageId(int messageId, EntityManager<ConversationRecord> existingEntity)
        {
            bool bReturn = false;

            try
            {
                string strSQLQuery = @"DELETE FROM [Conversation] WHERE MessageId=?;";

                if (existingEntity != null)
                {
                    existingEntity.ExecuteNonQuery(strSQLQuery, messageId);
                }
                else
                {
                    // Without a caller's entity, the delete runs in its own short transaction on a
                    // new EntityManager.
                    using (var db = new EntityManager<MessageMappingRecord>())
                    {
                        db.BeginTransaction();

                        db.ExecuteNonQuery(strSQLQuery, messageId);
                        db.CommitTransaction();
                    }
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return bReturn;
        }

        /// <summary>
        /// Sets IsDeleting to 1, flagging the conversation without removing it. Returns 0 for a
        /// non-positive id and otherwise the affected row count.
        /// </summary>
        internal static int MarkAsDeleteByConversationId(int conversationId, EntityManager<ConversationRecord> existingEntity)
        {
            int rowAffected = 0;

            if (conversationId <= 0)
                return rowAffected;

            // An absent conversation returns 1, so callers that test for a result above 0 treat an
            // already missing row as success.
            if (ConversationDBQuery.GetConversationByConversationId(conversationId) == null)
                return 1;//Not Exist

            string strSQL = "UPDATE [Conversation] SET [IsDeleting]= 1 where Id=?";

            if (existingEntity != null)
            {
                rowAffected = existingEntity.ExecuteNonQuery(strSQL, conversationId);
            }
            else
            {
                using (var db = new EntityManager<ConversationRecord>())
                {
                    rowAffected = db.ExecuteNonQuery(strSQL, conversationId);
                }
            }
            return rowAffected;
        }

        /// <summary>
        /// After the message passed in is removed, the conversation is updated in one of three
        /// ways. If another message exists, the conversation points at it. Otherwise, if
        /// isMarkConversationDelete is set, the conversation is only flagged. Otherwise its row is
        /// deleted. The message must not be null, since its ConversationId and Id are read
        /// directly.
        /// </summary>
        internal static bool UpdateOrDeleteConversationBasedOnSecondHighestMessage(MessageRecord message, EntityManager<ConversationRecord> conversationEntity, bool isMarkConversationDelete = false)
        {
            bool bReturn = false;

            var secondMessage = MessageQuery.GetSecondHighestMessage(message.ConversationId, message.Id);

            // Only a second message whose Id is greater than 1 leads to repointing; a null result
            // or a smaller Id falls through to the flag or delete branches.
            if (secondMessage != null && secondMessage.Id > 1)
            {
                // The body is trimmed, or replaced with an empty string when null or empty, so the
                // stored preview never holds null.
                if (!string.IsNullOrEmpty(secondMessage.Body))
                    secondMessage.Body = secondMessage.Body.Trim();
                else
                    secondMessage.Body = string.Empty;

                // A zero row count becomes false. Because secondMessage.Id is greater than 1 here,
                // the -1 guard in the callee cannot trigger, and 0 is the only failure value.
                bReturn = ConversationOperations.UpdateConversationSecondHighestMessage(secondMessage.Id, secondMessage.CreatedOn, secondMessage.Body, secondMessage.ConversationId, conversationEntity) == 0 ? false : true;
                

            }
            else if (isMarkConversationDelete)
            {
                // A missing conversation still counts as success, because
                // MarkAsDeleteByConversationId returns 1 in that case.
                if (ConversationOperations.MarkAsDeleteByConversationId(message.ConversationId, conversationEntity) > 0)
                    bReturn = true;
            }
            else
            {
                // Removes conversation rows that still point at the deleted message, when there is
                // no other message to show instead.
                bReturn = DeleteConversationByMessageId(message.Id, conversationEntity);
            }
            return bReturn;
        }

        /// <summary>
        /// Writes IsMute as 1 or 0. The result reports whether a row was updated, not the mute
        /// state, so unmuting an existing conversation also returns true. Exceptions that escape
        /// RetryMethodOperation.RetryMethod are logged and give false.
        /// </summary>
        public static bool MuteByConversationId(int conversationId, bool isMute)
        {
            bool isMuted = false;
            
            try
            {
                isMuted = RetryMethodOperation.RetryMethod(() =>
                {
                    // isMuted is reset at the start of every attempt, so a value from an earlier
                    // attempt is never returned by mistake.
                    isMuted = false;

                    if (conversationId <= 0)
                        return isMuted;

                    if (ConversationDBQuery.GetConversationByConversationId(conversationId) == null)
                        return isMuted;

                    string strSQL = string.Empty;

                    // The flag is written as a literal in the SQL, so only conversationId is
                    // passed as a parameter.
                    if (isMute)
                    {
                        strSQL = "UPDATE [Conversation] SET [IsMute]= 1 where Id=?";
                    }
                    else
                    {
                        strSQL = "UPDATE [Conversation] SET [IsMute]= 0 where Id=?";
                    }

                    using (var db = new EntityManager<ConversationRecord>())
                    {
                        if (db.ExecuteNonQuery(strSQL, conversationId) > 0)
                        {
                            isMuted = true;
                        }
                    }

                    return isMuted;
                });
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return isMuted;
        }



        /// <summary>
        /// Replaces the subject of an existing conversation. Returns true only when the row exists
        /// and the update touched it; a bad id, a missing row or a logged exception gives false. A
        /// null subject is passed through unchanged.
        /// </summary>
        public static bool UpdateSubjectByConversationId(int conversationId, string subject)
        {
            bool bReturn = false;
            
            try
            {
                bReturn = RetryMethodOperation.RetryMethod(() =>
                {
                    // Resets the result for each attempt, for the same reason as in
                    // MuteByConversationId.
                    bReturn = false;

                    if (conversationId <= 0)
                        return bReturn;

                    if (ConversationDBQuery.GetConversationByConversationId(conversationId) == null)
                        return bReturn;

                    string strSQL = "UPDATE [Conversation] SET [Subject]= ? where Id=?";

                    using (var db = new EntityManager<ConversationRecord>())
                    {
                        if (db.ExecuteNonQuery(strSQL, subject, conversationId) > 0)
                        {
                            bReturn = true;
                        }
                    }

                    return bReturn;
                });
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return bReturn;
        }

        /// <summary>
        /// Stores the compose message type on an existing conversation, following the same pattern
        /// as UpdateSubjectByConversationId: an existence check, its own EntityManager, and true
        /// only when a row was updated.
        /// </summary>
        public static bool UpdateComposeMessageTypeByConversationId(int conversationId, ComposeMessageType composeMessageType)
        {
            bool bReturn = false;

            try
            {
                bReturn = RetryMethodOperation.RetryMethod(() =>
                {
                    bReturn = false;

                    if (conversationId <= 0)
                        return bReturn;

                    if (ConversationDBQuery.GetConversationByConversationId(conversationId) == null)
                        return bReturn;

                    string strSQL = "UPDATE [Conversation] SET [ComposeMessageType]= ? where Id=?";

                    using (var db = new EntityManager<ConversationRecord>())
                    {
                        // The enum value is passed as a parameter, and how it is stored is left to
                        // EntityManager's parameter binding.
                        if (db.ExecuteNonQuery(strSQL, composeMessageType, conversationId) > 0)
                        {
                            bReturn = true;
                        }
                    }

                    return bReturn;
                });
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return bReturn;
        }

        #endregion
    }
    
}
