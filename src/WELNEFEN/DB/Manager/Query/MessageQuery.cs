/*
 * Reads message rows from the SQLite MESSAGE table, sometimes joined with Conversation or
 * DeliveryStatus, through static query methods. Each method opens its own non-exclusive
 * EntityManager in a using block, runs its query and disposes the manager before returning, so no
 * connection or other state is shared between calls and they can be called in any order. Many
 * methods run their body inside RetryMethodOperation.RetryMethod and return whatever the lambda
 * returns, while the rest query once. Every catch block rethrows, most of them after logging with
 * the RTCOMPONENT logger type. Invalid arguments either throw or yield null, -1 or false,
 * depending on the method.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices.WindowsRuntime;
using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
// The Class implement some RT Component code:
#pragma warning disable 1591

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing needs an instance and no call depends on
    /// an earlier one.
    /// </summary>
    public sealed class MessageQuery
    {
        /// <summary>
        /// Function to Get MessageExist
        /// </summary>
        /// <param name="localMessageId">LocalMessage ID</param>
        public static bool CheckMessageExistByLocalMessageId(string localMessageId)
        {
            // Rejects a null or empty key before any database work, so the query below never runs
            // with an empty parameter.
            if (string.IsNullOrEmpty(localMessageId))
             {
                throw new ArgumentNullException("localMessageId", "Value cannot be null or empty");
            }

            
            bool isExist = false;
            // The lambda's return value becomes the method's result. The assignments inside the
            // lambda write to the same captured local, so the value returned after the retry
            // helper finishes is the one produced by the last run of the lambda.
            isExist = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                try
                {
                    // Need to protect From SQLite Exception
                    using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                    {
                        // Count(*) always yields exactly one row, even when nothing matches, so
                        // ExecuteScalar gets a number in every case. The key is bound through the
                        // ? placeholder rather than pasted into the text.
                        string sqlQuery = "SELECT Count(*) as [TotalMessage] FROM [MESSAGE] WHERE [LocalMessageId] = ?";

                        // Any count of one or more means the message exists, so two rows that
                        // share a LocalMessageId still give true rather than an error.
                        if (manager.ExecuteScalar<int>(sqlQuery, localMessageId) >= 1)
                        {
                            isExist = true;
                        }
                        else
                        {
                            isExist = false;
                            // A miss is logged as well as reported as false, so every negative
                            // lookup leaves a log line.
                            WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage(string.Format("LocalMessageId={0} Doesn't exists", localMessageId), default(WELNEFEN.Global.Log.LoggerType), false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs the full exception text, then a bare throw rethrows the same exception
                    // with its stack trace, so the retry helper and the caller still see the
                    // failure.
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                    throw;
                }

                return isExist;
            }, 50);

            return isExist;
        }

        /// <summary>
        /// Function to Get MessageExist
        /// </summary>
        /// <param name="mmscID">Message ID</param>
        public static bool CheckMessageExistByMMSCID(string mmscID)
        {

            if (string.IsNullOrEmpty(mmscID))
            {
                throw new ArgumentNullException("mmscid", "Value cannot be null or empty");
            }

            
            bool isExist = false;
            isExist = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                try
                {
                    // Need to protect From SQLite Exception
                    using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                    {
                        // Same shape as the LocalMessageId check, but it matches on the MMSCID
                        // column. A count of 1 or more gives true; 0 gives false and writes a log
                        // line.
                        string sqlQuery = "SELECT Count(*) as [TotalMessage] FROM [MESSAGE] WHERE [MMSCID] = ?";

                        if (manager.ExecuteScalar<int>(sqlQuery, mmscID) >= 1)
                        {
                            isExist = true;
                        }
                        else
                        {
                            isExist = false;

                            // Logs a miss for the MMSCID with the same logger arguments as the
                            // LocalMessageId variant.
                            WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage(string.Format("MMSCID={0} Doesn't exists in Message Tabel", mmscID),
                                                                        default(WELNEFEN.Global.Log.LoggerType), false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs the failure and rethrows it unchanged, so the retry helper decides what
                    // happens next.
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(),
                                                                        WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                    throw;
                }

                return isExist;
            }, 50);

            return isExist;
        }

        public static Tables.MessageRecord GetMessageByLocalMessageId(string localMessageId)
        {
            if (string.IsNullOrEmpty(localMessageId))
            {
                throw new ArgumentNullException("localMessageId", "Value cannot be null or empty");
            }
            // Overwritten by the value the retry lambda returns.
            WELNEFEN.DB.Manager.Tables.MessageRecord message = null;
            // Unlike the two existence checks, this lambda has no catch block, so exceptions reach
            // the retry helper without being logged here.
            message = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                // Need to protect From SQLite Exception
                using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                {
                    // The predicate captures localMessageId and is handed to GetEntity as an
                    // expression tree rather than as compiled code.
                    Expression<Func<Tables.MessageRecord, bool>> whereExp = (msg) => msg.LocalMessageId.Equals(localMessageId);
                    return manager.GetEntity(whereExp);
                }

            }, 50);

            return message;
        }

        /// <summary>
        /// Implmentation to get the message based on the conversation Id
        /// </summary>
        public static IList<Tables.MessageRecord> GetMessagesByConversationId(int conversationId, uint rowIndex, uint fetchCount)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex", "Value must be positive number.");
            }

            List<WELNEFEN.DB.Manager.Tables.MessageRecord> messageList = null;
            // A conversationId of zero or less returns null without opening the database, so
            // callers must handle null as well as an empty list.
            if (conversationId > 0)
            {
                try
                {
                    // Need to protect From SQLite Exception
                    using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                    {
                        // SQLite reads LIMIT a,b as offset a, count b over the newest-first order.
                        // For example, rowIndex 20 and fetchCount 10 return the 21st to 30th
                        // newest non-deleted messages, which allows paging through a conversation.
                        string queryGetsMessages = @"SELECT * FROM [MESSAGE] WHERE [IsDeleted] = 0 AND  [ConversationId] =? ORDER BY CreatedOn DESC LIMIT ?,?;";

                        // Arguments are bound in placeholder order: conversationId, then the
                        // offset, then the count.
                        messageList = manager.ExecuteCommand<Tables.MessageRecord>(queryGetsMessages, conversationId, rowIndex, fetchCount);

                    }
                }
                catch (Exception)
                {
                    // Rethrows without logging, unlike most methods in this class.
                    throw;
                }
            }
            return messageList;
        }
        public static IList<Tables.MessageRecord> GetMessagesByGroupIdTypeAndCreatedOn(string oTTgroupId, DateTimeOffset createdOn, MessageContentType contentType, string labelString)
        {
            // A null or empty group id is rejected before any query.
            if (string.IsNullOrEmpty(oTTgroupId))
            {
                throw new ArgumentOutOfRangeException("oTTgroupId", "Value must not be null.");
            }

            List<WELNEFEN.DB.Manager.Tables.MessageRecord> messageList = null;

            if (!String.IsNullOrEmpty(oTTgroupId))
            {
                try
                {
                    // Need to protect From SQLite Exception
                    using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                    {
                        // All four conditions must match exactly, including equality on createdon,
                        // so only messages stored with that precise timestamp, content type and
                        // label in the group are returned.
                        string queryGetsMessages = @"SELECT * FROM [MESSAGE] WHERE [IsDeleted] = 0 AND  [ottGroupId] =? AND [contenttype] = ? AND [createdon] =? AND [Label] = ?;";

                        // The content type is converted to its integer value before binding, and
                        // the arguments follow the placeholder order: group id, content type,
                        // timestamp, label.
                        messageList = manager.ExecuteCommand<Tables.MessageRecord>(queryGetsMessages, oTTgroupId, Convert.ToInt32(contentType),
                                                                                                        createdOn, labelString);

                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return messageList;
        }

        public static int GetMessageIndexByConversationId(int conversationId, uint messageId)
        {
            // Stays -1 unless the message is found in the conversation's list.
            int messageIndex = -1;

            if (conversationId < 0)
            {
                throw new ArgumentOutOfRangeException("conversationId", "Value must be positive number.");
            }
            if (messageId < 0)
            {
                throw new ArgumentOutOfRangeException("messageId", "Value must be positive number.");
            }

            List<WELNEFEN.DB.Manager.Tables.MessageRecord> messageList = null;

            try
            {
                // Need to protect From SQLite Exception
                using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                {
                    // Selects only Id, newest first, so each record's position in the list equals
                    // its rank counted from the newest non-deleted message.
                    string queryGetsMessages = @"SELECT Id FROM [MESSAGE] WHERE [IsDeleted] = 0 AND  [ConversationId] =? ORDER BY CreatedOn DESC;";

                    messageList = manager.ExecuteCommand<Tables.MessageRecord>(queryGetsMessages, conversationId);
                    // SingleOrDefault returns null when no row has this Id and throws
                    // InvalidOperationException if more than one row does.
                    Tables.MessageRecord back = messageList.Where(msg => msg.Id == messageId).SingleOrDefault();

                    if (back != null)
                    {
                        // For example, if the conversation's non-deleted messages are Ids 7, 5 and
                        // 3 from newest to oldest, messageId 5 gives index 1, while messageId 9
                        // leaves the result at -1.
                        messageIndex = messageList.IndexOf(back);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return messageIndex;
        }

        /// <summary>
        /// Implmentation to get the messages based on the conversation Id
        /// </summary>
        /// <param name="conversationId"></param>
        public static IList<Tables.MessageRecord> GetAllMessagesMarkedAsDeletedByConversationId(int conversationId)
        {
            List<WELNEFEN.DB.Manager.Tables.MessageRecord> messageList = null;
            // A conversationId of zero or less returns null without querying.
            if (conversationId > 0)
            {
                try
                {
                    // Need to protect From SQLite Exception
                    using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                    {
                        // Returns only soft-deleted rows, the reverse of the IsDeleted = 0 filter
                        // used by the paging and counting queries.
                        string query = @"SELECT * FROM [MESSAGE] WHERE [ConversationId] = ? AND [IsDeleted]=1;";
                        messageList = manager.ExecuteCommand<Tables.MessageRecord>(query, conversationId);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return messageList;
        }
        public static WELNEFEN.DB.Manager.Tables.MessageRecord GetHighestMessageUId(int conversationId)
        {
            WELNEFEN.DB.Manager.Tables.MessageRecord result = null;
            // A conversationId of zero or less skips the query and returns null.
            if (conversationId > 0)
            {
                try
                {
                    using (WELNEFEN.DB.SQLiteWrapper.EntityManager<Manager.Tables.MessageRecord> manager = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.MessageRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.NonExclusive))
                    {
                        // UID > 0 leaves out rows without a positive UID, and ordering by UID
                        // descending with LIMIT 1 picks the largest. There is no IsDeleted filter,
                        // so a deleted row can be returned.
                        string query = @"SELECT * FROM [MESSAGE] 
                                                WHERE UID > 0 AND [ConversationId] = ?
                                                ORDER BY [UID] DESC
                                                LIMIT 1";
                        List<WELNEFEN.DB.Manager.Tables.MessageRecord> messages = manager.ExecuteCommand<Manager.Tables.MessageRecord>(query, conversationId);

                        // A null or empty result list gives null rather than an empty record.
                        if (messages != null && messages.Count > 0)
                        {
                            result = messages.FirstOrDefault();
                        }
                        else
                        {
                            result = null;
                        }
                    }
                }
                catch (Exception exp)
                {
                    result = null;
                    // Logs the failure before rethrowing it, so callers still receive the
                    // exception.
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                    throw;
                }
            }

            return result;
        }
        public static WELNEFEN.DB.Manager.Tables.MessageRecord GetSecondHighestMessage(int conversationId, int messageId)
        {
            WELNEFEN.DB.Manager.Tables.MessageRecord result = null;
            if (conversationId > 0)
            {
                try
                {
                    using (WELNEFEN.DB.SQLiteWrapper.EntityManager<Manager.Tables.MessageRecord> manager = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.MessageRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.NonExclusive))
                    {
                        // Picks the newest message in the conversation other than messageId that
                        // is not marked deleted. If messageId is the newest, this gives the one
                        // just before it. If messageId is older, this gives the newest overall.
                        string query = @" SELECT *
                                                FROM [MESSAGE]
                                                WHERE [ConversationId] = ? AND Id != ? AND IsDeleted != 1 
                                                ORDER BY [CreatedOn]  DESC
                                                LIMIT 1";
                        // Arguments are bound in placeholder order: conversation, then the
                        // excluded message Id.
                        List<WELNEFEN.DB.Manager.Tables.MessageRecord> messages = manager.ExecuteCommand<Manager.Tables.MessageRecord>(query, conversationId, messageId);

                        // No row gives null, so a conversation whose only remaining message is
                        // messageId returns null.
                        if (messages != null && messages.Count > 0)
                        {
                            result = messages.FirstOrDefault();
                        }
                        else
                        {
                            result = null;
                        }
                    }
                }
                catch (Exception exp)
                {
                    result = null;
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Get Total Message Count Based on Conversation Id
        /// </summary>
        public static int GetMessageCount(int conversationId)
        {
            // Unlike the neighbouring lookups, this method throws for an id below 1 instead of
            // returning a default value.
            if (conversationId < 1)
            {
                throw new ArgumentOutOfRangeException("conversationId", "Invalid Argument");
            }

            int messageCount = -1;

            messageCount = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {

                try
                {
                    using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                    {
                        // Counts only messages not marked deleted, so the number matches what the
                        // paging query can return.
                        string sqlQuery = @"SELECT Count(*) as [TotalMessage] 
                                                       FROM [MESSAGE] 
                                                       WHERE [IsDeleted] = 0 AND [ConversationId] =?";


                        // The count comes from ExecuteScalar and is returned through the retry
                        // lambda.
                        messageCount = manager.ExecuteScalar<int>(sqlQuery, conversationId);
                    }
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                    throw;
                }
                return messageCount;
            }, 50);
            return messageCount;
        }


        public static int GetTotalMessageCount()
        {
            int messageCount = -1;
            messageCount = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                try
                {
                    using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                    {
                        // Counts across every conversation, leaving out deleted rows and rows
                        // whose StatusType equals 10.
                        string sqlQuery = @"SELECT Count(*) as [TotalMessage] 
                                                       FROM [MESSAGE] 
                                                       WHERE [IsDeleted] = 0 AND  [StatusType] != 10";

                        messageCount = manager.ExecuteScalar<int>(sqlQuery);
                    }
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                    throw;
                }
                return messageCount;
            }, 50);
            return messageCount;
        }


        public static int GetFirstUnreadMessageId(int conversationId)
        {
            int messageId = -1;
            // A conversationId of zero or less returns -1 without querying.
            if (conversationId > 0)
            {
                messageId = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
                {
                    try
                    {
                        using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                        {
                            // These eight content types are converted to integers and written into
                            // the NOT IN list, so they are never reported as the first unread
                            // message.
                            var missedCall = Convert.ToInt32(MessageContentType.MISSEDCALL);
                            var recordCall = Convert.ToInt32(MessageContentType.RECORDCALL);
                            var rocHangFree = Convert.ToInt32(MessageContentType.RECORD_CALL_HANG_FREE);
                            var rocHangFreeMissed = Convert.ToInt32(MessageContentType.RECORD_CALL_HANG_FREE_MISSED);
                            var hotSpot = Convert.ToInt32(MessageContentType.HotSpot);
                            var lostProfile = Convert.ToInt32(MessageContentType.LOSTPROFILE);
                            var screenShot = Convert.ToInt32(MessageContentType.SCREENSHOT);
                            var contactShare = Convert.ToInt32(MessageContentType.ContactShare);

                            // The conversation id and the eight type numbers are formatted into
                            // the SQL text itself, not bound as parameters. Ordering by CreatedOn
                            // ascending with LIMIT 1 picks the oldest unread message that remains.
                            string queryUnReadMessages = string.Format(@"SELECT ID 
                                               FROM [MESSAGE] 
                                               WHERE [IsDeleted] = 0 AND  [ConversationId] = {0} AND [IsRead] = 0
                                                     AND [ContentType] NOT IN ({1},{2},{3},{4},{5},{6},{7},{8})
                                               ORDER BY CreatedOn ASC 
                                               LIMIT 1", conversationId, missedCall, recordCall, rocHangFree, rocHangFreeMissed,
                                                                       hotSpot, lostProfile, screenShot, contactShare);

                            messageId = manager.ExecuteScalar<int>(queryUnReadMessages, conversationId);

                            // A result of 0 is treated as "no unread message" and mapped to -1, so
                            // callers see -1 both for an invalid conversation and for a
                            // conversation with nothing unread.
                            if (messageId == 0)
                            {
                                messageId = -1;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                        throw;
                    }
                    return messageId;
                }, 50);
            }

            return messageId;
        }

        public static IList<int> GetListOfMessageIds(int conversationId, bool includeOttCreatedMsgId)
        {
            IList<int> lstOfmessageIds = null;
                lstOfmessageIds = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
                {
                    // The conversation check sits inside the lambda, so a value of zero or less
                    // returns the still-null list without opening the database.
                    if (conversationId > 0)
                    {
                        try
                        {
                            using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                            {
                                string query = string.Empty;
                                List<Tables.MessageRecord> back = null;
                                // Both branches leave out messages with LOCAL status. The false
                                // branch also drops OTTCREATEDMSID content, while the true branch
                                // keeps those rows.
                                if (includeOttCreatedMsgId)
                                {
                                    query = @"SELECT Id 
                                                              FROM [MESSAGE] 
                                                              WHERE [IsDeleted] = 0 AND  
                                                                    [StatusType] !=? AND  
                                                                    [ConversationId] =?";

                                    // Arguments are bound in placeholder order: excluded status,
                                    // then conversation.
                                    back = manager.ExecuteCommand<Tables.MessageRecord>(query, MessageStatusType.LOCAL, conversationId);
                                }
                                else
                                {
                                    query = @"SELECT Id FROM [MESSAGE] WHERE [IsDeleted] = 0 AND 
                                                                                [StatusType] !=? AND 
                                                                                [ContentType] !=? AND 
                                                                                [ConversationId] =?";

                                    // Arguments are bound in placeholder order: excluded status,
                                    // excluded content type, then conversation.
                                    back = manager.ExecuteCommand<Tables.MessageRecord>(query, MessageStatusType.LOCAL, MessageContentType.OTTCREATEDMSID, conversationId);
                                }
                                // When the query finds no rows, the result stays null rather than
                                // becoming an empty list.
                                if (back != null && back.Count > 0)
                                {
                                    // Projects the records down to their Ids in query order.
                                    lstOfmessageIds = back.Select<Tables.MessageRecord, int>(e => e.Id).ToList<int>();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                            throw;
                        }
                    }
                    return lstOfmessageIds;
                }, 50);
            return lstOfmessageIds;
        }

        public static IList<string> GetListOfDeletedOTTMessageIdByConversationId(int conversationId)
        {
            IList<string> lstOfmessageIds = null;
            lstOfmessageIds = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                // A conversationId of zero or less returns null without querying.
                if (conversationId > 0)
                {
                    try
                    {
                        // Need to protect From SQLite Exception
                        using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                        {
                            // Selects only OTTMessageId from soft-deleted rows, and only that
                            // property is projected out below.
                            string query = @"SELECT OTTMessageId 
                                                FROM [MESSAGE] 
                                                WHERE [IsDeleted] = 1 AND  [ConversationId] =?";

                            List<Tables.MessageRecord> back = manager.ExecuteCommand<Tables.MessageRecord>(query, conversationId);

                            // No deleted rows gives null rather than an empty list.
                            if (back != null && back.Count > 0)
                            {
                                lstOfmessageIds = back.Select<Tables.MessageRecord, string>(e => e.OTTMessageId).ToList<string>();

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                        throw;
                    }
                }

                return lstOfmessageIds;
            }, 50);

            return lstOfmessageIds;
        }

        public static IList<SearchMessageViewInternal> GetAllMessagesContainingTheString(string searchString)
        {
            List<WELNEFEN.DB.Manager.CompositeTables.SearchMessageViewInternal> filteredMessages = null;
            // A null or empty search string returns null without querying.
            if (!string.IsNullOrEmpty(searchString))
            {
                try
                {
                    // Need to protect From SQLite Exception
                    using (EntityManager<SearchMessageViewInternal> manager = new EntityManager<SearchMessageViewInternal>(ConnectionBehavior.NonExclusive))
                    {
                        // The join supplies DisplayConversationId for each hit. A message matches
                        // when its body or its subject contains the text, and deleted messages are
                        // excluded.
                        string query = @"SELECT 
	                                            message.[Id],message.[ConversationId],message.[Body],message.[CreatedOn],message.[Subject],conversation.[DisplayConversationId]
                                            FROM
                                               Message AS message INNER JOIN 
                                               Conversation AS conversation 
                                                    ON message.[ConversationId] = conversation.[Id] 
                                            WHERE 
	                                            ((message.[BODY] LIKE ? OR message.[SUBJECT] LIKE ?) AND message.[IsDeleted] = 0)";

                        // The same wrapped pattern is bound to both placeholders. For example,
                        // "cat" becomes "%cat%" and matches a body containing "concatenate".
                        filteredMessages = manager.ExecuteCommand<SearchMessageViewInternal>(query, "%" + searchString + "%", "%" + searchString + "%");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return filteredMessages;
        }

        internal static List<WELNEFEN.DB.Manager.Tables.MessageRecord> GetAllOTTMessageBasedOnLastSeen(ConversationRecord conversation, DateTimeOffset lastSeenDateTime, WELNEFEN.DB.Manager.Tables.DeliveryStatusRecord updateDeliveryStatus)
        {
            List<WELNEFEN.DB.Manager.Tables.MessageRecord> lstOfmessageIds = null;
            lstOfmessageIds = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                // Reads conversation.Id and, below, conversation.OTTGroupId. An Id of zero or less
                // returns null without querying.
                if (conversation.Id > 0)
                {
                    try
                    {
                        // The two status values are turned into integers and written into the IN
                        // list of the query text.
                        int ottlastSeen = Convert.ToInt32(MessageStatusType.LAST_SEEN);
                        int ottdelivered = Convert.ToInt32(MessageStatusType.DELIVERED);
                        // Need to protect From SQLite Exception
                        using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                        {
                            // Returns outgoing messages (IsIncoming = 0) in the group created at
                            // or before the last-seen time whose delivery row for this recipient
                            // is LAST_SEEN or DELIVERED. DISTINCT M.* collapses a message that has
                            // several matching delivery rows into one record.
                            string queryGetsMessages = string.Format(@"Select Distinct M.* from 
                                                                        Message AS M
                                                                 INNER JOIN DeliveryStatus As D
                                                                        ON M.Id = D.MessageId
                                                                 WHERE 
                                                                        M.IsIncoming = 0
                                                                        AND M.OTTGroupId= ?
                                                                        AND M.CreatedOn <= ?
                                                                        AND D.Recipient = ?
                                                                        AND D.Status IN ({0}, {1})",
                                                                                    ottlastSeen, ottdelivered);

                            // Arguments are bound in placeholder order: group id, last-seen time,
                            // then the recipient taken from updateDeliveryStatus.
                            var data = manager.ExecuteCommand<Tables.MessageRecord>(queryGetsMessages, conversation.OTTGroupId, lastSeenDateTime, updateDeliveryStatus.Recipient);
                            if (data != null && data.Count > 0)
                            {
                                // No matching row leaves the result null. Otherwise the rows are
                                // copied into the returned list.
                                lstOfmessageIds = data.ToList<Tables.MessageRecord>();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                        throw;
                    }
                }

                return lstOfmessageIds;
            }, 50);

            return lstOfmessageIds;
        }

        public static IList<string> GetOTTMessageAfterLastSeen(WELNEFEN.DB.Manager.Tables.GroupRecord group, DateTimeOffset lastSeenDateTime, bool incomingMsgs)
        {
            List<string> lstOfSenderIds = null;

            lstOfSenderIds = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                // A null group or an empty OTTGroupId returns null without querying.
                if (group != null && !string.IsNullOrEmpty(group.OTTGroupId))
                {
                    try
                    {
                        // The flag is turned into 1 or 0 so it can be formatted straight into the
                        // IsIncoming condition.
                        int isIncomingMsgs = incomingMsgs ? 1 : 0;
                        using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                        {
                            // Returns each sender once among messages in the group created
                            // strictly after the last-seen time. For example, three such messages
                            // from two senders yield two entries.
                            string queryGetsMessages = string.Format(@"Select Distinct M.Sender from 
                                                                        Message AS M
                                                                 WHERE 
                                                                        M.IsIncoming = {0}
                                                                        AND M.OTTGroupId= ?
                                                                        AND M.CreatedOn > ?", isIncomingMsgs);

                            var data = manager.ExecuteCommand<Tables.MessageRecord>(queryGetsMessages, group.OTTGroupId, lastSeenDateTime);
                            if (data != null && data.Count > 0)
                            {
                                // Only Sender is selected, so only that property is projected into
                                // the result.
                                lstOfSenderIds = data.Select(x => x.Sender).ToList<string>();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                        throw;
                    }
                }

                return lstOfSenderIds;
            }, 50);

            return lstOfSenderIds;
        }


        public static bool IsConversationHasBothOTTAndWELNEFENMessage(int covnersationId)
        {
            bool bReturn = false;

            try
            {
                // The whole retry call sits inside the try block, so a failure that escapes the
                // retry helper is logged here once and then rethrown.
                bReturn = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
               {
                   bReturn = false;
                                // A conversationId of zero or less returns false without querying.
                                if (covnersationId <= 0)
                   {
                                   return bReturn;

                   }
                               // Produces one row per MessageType present in the conversation. The
                               // count column is not read; the loop only checks which types
                               // appear.
                               string query = @"SELECT MessageType, count(*) as [MessageTypeCount] 
                                    FROM Message 
                                    WHERE ConversationId=?
                                    GROUP BY MessageType";
                   using (EntityManager<MessageGroupByType> manager = new EntityManager<MessageGroupByType>(ConnectionBehavior.NonExclusive))
                   {
                                   List<MessageGroupByType> typeComposites = manager.ExecuteCommand<MessageGroupByType>(query, covnersationId);

                                   int messageWELNEFENTypeCount = 0;
                                   int messageOTTTypeCount = 0;

                                   foreach (var item in typeComposites)
                                   {
                                       // INCOMING, OUTGOING and MISSED_TG count toward one side,
                                       // INCOMING_OTT and OUTGOING_OTT toward the other, and all
                                       // other types are ignored.
                                       if (item.MessageType == MessageType.INCOMING || item.MessageType == MessageType.OUTGOING || item.MessageType == MessageType.MISSED_TG)
                                       {
                                           messageWELNEFENTypeCount++;
                                       }
                                       if (item.MessageType == MessageType.INCOMING_OTT || item.MessageType == MessageType.OUTGOING_OTT)
                                       {
                                           messageOTTTypeCount++;
                                       }
                                       // Stops as soon as both sides have appeared. For example,
                                       // rows INCOMING and OUTGOING_OTT give true, while rows
                                       // INCOMING and OUTGOING alone end the loop with false.
                                       if (messageWELNEFENTypeCount > 0 && messageOTTTypeCount > 0)
                                       {
                                           bReturn = true;
                                           break;
                                       }
                                   }

                               }

                                return bReturn;


                           }, 50);
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                throw;
            }

            return bReturn;
        }

        public static WELNEFEN.DB.Manager.Tables.MessageRecord GetLatestWELNEFENMessage(int conversationID)
        {
            WELNEFEN.DB.Manager.Tables.MessageRecord message = null;
            // Need to protect From SQLite Exception
            try
            {
                using (EntityManager<WELNEFEN.DB.Manager.Tables.MessageRecord> manager = new EntityManager<WELNEFEN.DB.Manager.Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                {
                    // The conversation id is formatted into the text. The query leaves out
                    // SourceType 4, does not filter deleted rows, and keeps only the newest row by
                    // CreatedOn.
                    string query = string.Format(@"SELECT * FROM Message WHERE ConversationId={0} AND SourceType != 4 ORDER BY Message.CreatedOn DESC LIMIT 1", conversationID);
                    // The null-conditional operator turns a null list into null, and
                    // FirstOrDefault turns an empty list into null.
                    message = manager.ExecuteCommand<WELNEFEN.DB.Manager.Tables.MessageRecord>(query)?.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                throw;
            }
            return message;
        }

        public static IList<WELNEFEN.DB.Manager.Tables.MessageRecord> GetLatestMsgsGreaterthanDateTimeOffset(int conversationId, DateTimeOffset lastMessageCreatedOn)
        {
            // An id below 1 returns null instead of throwing.
            if (conversationId < 1)
            {
                return null;
            }

            IList<WELNEFEN.DB.Manager.Tables.MessageRecord> view = null;
            try
            {
                // Returns messages created strictly after the given time, newest first, with
                // deleted rows included. The id is formatted into the text, while the timestamp is
                // bound to the ? placeholder.
                string viewQuery = String.Format("SELECT * FROM Message AS mess WHERE mess.CreatedOn > ? AND mess.ConversationId = {0} ORDER BY CreatedOn DESC", conversationId);
                using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                {
                    view = manager.ExecuteCommand<WELNEFEN.DB.Manager.Tables.MessageRecord>(viewQuery, new object[] { lastMessageCreatedOn });
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                throw;
            }

            return view;
        }

        public static IList<int> GetLatestMsgIdsLesserThanTimeOffsetAndNotDeleted(int conversationId, DateTimeOffset lastMessageCreatedOn)
        {
            // An id below 1 returns null instead of throwing.
            if (conversationId < 1)
            {
                return null;
            }

            IList<WELNEFEN.DB.Manager.Tables.MessageRecord> view = null;
            try
            {
                // Returns only the Ids of non-deleted messages created at or before the given
                // time, newest first. The id and the excluded content type are formatted into the
                // text, while the timestamp is bound.
                string viewQuery = String.Format("SELECT mess.Id FROM Message AS mess WHERE mess.CreatedOn <= ? AND mess.ConversationId = {0} AND mess.IsDeleted=0 AND mess.ContentType!={1} ORDER BY CreatedOn DESC",
                    conversationId,(int)MessageContentType.OTTCREATEDMSID);//OTTCREATEDMSID cannot be deleted via UI attempts to do that it will break conv ui.
                using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                {
                    view = manager.ExecuteCommand<WELNEFEN.DB.Manager.Tables.MessageRecord>(viewQuery, new object[] { lastMessageCreatedOn });
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.RTCOMPONENT, true);
                throw;
            }

            if (view == null)
            {
                return null;
            }

            // Projects the Ids into an array in the same newest-first order, or returns null when
            // the query itself returned null.
            return view.Select(x => x.Id).ToArray();
        }

        public static Tables.MessageRecord GetMessageById(int messageId)
        {
            // Passes the id straight through with no range check, so a non-positive id still runs
            // the query.
            return GetMessageWhere("[Id] = ?", messageId);
        }

        public static Tables.MessageRecord GetMessageByUID(int uid)
        {
            // Passes the UID straight through with no range check.
            return GetMessageWhere("[UID] = ?", uid);
        }

        public static Tables.MessageRecord GetMessageByClientMessageId(string clientMessageId)
        {
            // An empty key returns null without reaching the database.
            if (string.IsNullOrEmpty(clientMessageId))
            {
                return null;
            }
            return GetMessageWhere("[ClientMessageId] = ?", clientMessageId);
        }

        public static Tables.MessageRecord GetMessageIdByOTTMessageId(string oTTMessageId)
        {
            // An empty key returns null without reaching the database.
            if (string.IsNullOrEmpty(oTTMessageId))
            {
                return null;
            }
            return GetMessageWhere("[OTTMessageId] = ?", oTTMessageId);
        }

        /// <summary>
        /// The condition is concatenated into the SQL text, and value is bound to its single
        /// placeholder. Every caller passes a fixed literal condition with exactly one ?.
        /// </summary>
        private static Tables.MessageRecord GetMessageWhere(string condition, object value)
        {
            return WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod(() =>
            {
                using (EntityManager<Tables.MessageRecord> manager = new EntityManager<Tables.MessageRecord>(ConnectionBehavior.NonExclusive))
                {
                    // LIMIT 1 together with FirstOrDefault yields at most one record. If several
                    // rows share the key, which one comes back is not set by any ORDER BY.
                    return manager.FirstOrDefault("SELECT * FROM [Message] WHERE " + condition + " LIMIT 1;", value);
                }
            }, 50);
        }
    }
}
