/*
 * Looks up message-mapping rows and their joined Message rows in SQLite. The single-value lookups
 * hand off to MessageMappingRecord and are wrapped in RetryMethodOperation.RetryMethod. The list
 * lookups run raw SQL joining MESSAGE to MESSAGEMAPPING on M.Id = MM.MessageId, through an
 * EntityManager<MessageMatchingViewInternal> created and disposed within each call.
 * GetMessageIdByHash tries a fixed order of key combinations and stops at the first hit, returning
 * -1 when nothing matches. Every raw-SQL method logs an exception through DBLogger and rethrows
 * it; beyond the database no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// All members are static and hold no fields, so calls can be made in any order; each one opens
    /// its own database access or delegates to MessageMappingRecord.
    /// </summary>
    internal static class MessageMappingQuery
    {
        /// <summary>
        /// Despite returning records, this only forwards the hash to
        /// MessageMappingRecord.MessageHashExists under RetryMethod; the caller receives the list
        /// as produced there, not a yes/no flag.
        /// </summary>
        public static IList<MessageMappingRecord> MessageHashExists([In] string hash)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.MessageHashExists(hash));
        }

        /// <summary>
        /// The caller's EntityManager is passed through unchanged, so the lookup is retried with
        /// that same manager rather than a new one on each attempt.
        /// </summary>
        internal static MessageMappingRecord GetMessageMappingByMessageId(int messageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.GetMessageMappingByMessageId(messageId, existingEntity));
        }

        /// <summary>
        /// Thin retry wrapper; the matched test itself lives in
        /// MessageMappingRecord.IsMessagMatchedByMessageId.
        /// </summary>
        public static bool IsMessagMatchedByMessageId([In] int messageId)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.IsMessagMatchedByMessageId(messageId));
        }

        /// <summary>
        /// Thin retry wrapper around MessageMappingRecord.MessageIdExists for the given id.
        /// </summary>
        public static bool MessageIdExists([In] int MessageId)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.MessageIdExists(MessageId));
        }

        /// <summary>
        /// Thin retry wrapper around MessageMappingRecord.MessageUIDExists for the given UID.
        /// </summary>
        public static bool MessageUIDExists([In] int uid)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.MessageUIDExists(uid));
        }

        /// <summary>
        /// Resolves the local MessageId from a WELNEFENMessageId; the miss value is whatever
        /// MessageMappingRecord returns.
        /// </summary>
        public static int GetMessageIdByWELNEFENMessageId([In] string welnefenMessageId)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.GetMessageIdByWELNEFENMessageId(welnefenMessageId));
        }

        /// <summary>
        /// Resolves the local MessageId from a UID through MessageMappingRecord, retried on
        /// failure.
        /// </summary>
        public static int GetMessageIdByUID([In] int uid)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.GetMessageIdByUID(uid));
        }

        /// <summary>
        /// Resolves the local MessageId from a LocalMessageId through MessageMappingRecord, retried
        /// on failure.
        /// </summary>
        public static int GetMessageIdByLocalMessageId([In] string localMessageId)
        {
            return RetryMethodOperation.RetryMethod(() => MessageMappingRecord.GetMessageIdByLocalMessageId(localMessageId));
        }

        /// <summary>
        /// Finds a MessageId by hash, narrowed first by WELNEFENMessageId, then UID, then
        /// LocalMessageId, then hash alone with unmatched rows ahead of matched ones; the first
        /// query that returns a row wins.
        /// </summary>
        public static int GetMessageIdByHash([In] string hash, [In]int uid, [In]string localMessageId, [In] string welnefenMessageId)
        {
            // The whole cascade sits inside RetryMethod, so a failed attempt reruns every query
            // from the start; the rethrow in the catch is what lets the retry helper see the
            // failure.
            return RetryMethodOperation.RetryMethod(() =>
            {
                // -1 is the not-found result, returned when the hash is blank or all attempted
                // queries come back empty.
                int MessageId = -1;

                // A null, empty or whitespace hash skips every query, since each query filters on
                // MM.Hash.
                if (!string.IsNullOrWhiteSpace(hash))
                {
                    try
                    {
                        // One EntityManager serves all five queries and is disposed when the
                        // cascade ends, including when a query throws.
                        using (EntityManager<MessageMatchingViewInternal> em = new EntityManager<MessageMatchingViewInternal>())
                        {
                            MessageMatchingViewInternal messageModel = null;

                            // The inner join means a mapping row whose MessageId has no Message
                            // row is never returned by any of these queries.
                            string query1 = @"SELECT MM.MessageId 
                                                                             FROM MESSAGE M
                                                                             INNER JOIN MessageMapping MM
                                                                             ON M.Id == MM.MessageId
                                                                             WHERE MM.Hash = ? AND MM.WELNEFENMessageId = ?";

                            string query2 = @"SELECT MM.MessageId 
                                                                             FROM MESSAGE M
                                                                             INNER JOIN MessageMapping MM
                                                                             ON M.Id == MM.MessageId
                                                                             WHERE MM.Hash = ? AND MM.UID = ?";

                            string query3 = @"SELECT MM.MessageId 
                                                                             FROM MESSAGE M
                                                                             INNER JOIN MessageMapping MM
                                                                             ON M.Id == MM.MessageId
                                                                             WHERE MM.Hash = ? AND MM.LocalMessageId = ?";

                            // Queries four and five ignore the three ids and match on hash alone,
                            // trying rows with IsMatched = 0 before rows with IsMatched = 1.
                            string query4 = @"SELECT MM.MessageId 
                                                                             FROM MESSAGE M
                                                                             INNER JOIN MessageMapping MM
                                                                             ON M.Id == MM.MessageId
                                                                             WHERE MM.Hash = ?  AND MM.IsMatched = 0";

                            string query5 = @"SELECT MM.MessageId 
                                                                             FROM MESSAGE M
                                                                             INNER JOIN MessageMapping MM
                                                                             ON M.Id == MM.MessageId
                                                                             WHERE MM.Hash = ?  AND MM.IsMatched = 1";

                            // An empty WELNEFENMessageId skips query one; messageModel stays null
                            // and control falls through to the UID step.
                            if (!string.IsNullOrEmpty(welnefenMessageId))
                            {
                                // With no ORDER BY, FirstOrDefault takes whichever matching row
                                // SQLite returns first when several share the same hash and key.
                                messageModel = em.ExecuteCommand<MessageMatchingViewInternal>(query1, hash, welnefenMessageId)?.FirstOrDefault();
                            }
                            // Trace: hash "h", uid 0, localMessageId "L", welnefenMessageId null
                            // skips query one, skips query two because uid is not positive, then
                            // runs query three with ("h", "L").
                            if (messageModel != null)
                            {
                                MessageId = messageModel.MessageId;
                            }
                            else
                            {
                                // A UID of zero or below counts as absent, so query two only runs
                                // for positive UIDs.
                                if (uid > 0)
                                {
                                    messageModel = em.ExecuteCommand<MessageMatchingViewInternal>(query2, hash, uid)?.FirstOrDefault();
                                }
                                if (messageModel != null)
                                {
                                    MessageId = messageModel.MessageId;
                                }
                                else
                                {
                                    // An empty LocalMessageId skips query three, leading straight
                                    // to the hash-only queries.
                                    if (!string.IsNullOrEmpty(localMessageId))
                                    {
                                        messageModel = em.ExecuteCommand<MessageMatchingViewInternal>(query3, hash, localMessageId)?.FirstOrDefault();
                                    }
                                    if (messageModel != null)
                                    {
                                        MessageId = messageModel.MessageId;
                                    }
                                    else
                                    {
                                        // Reached only when the three keyed steps all found
                                        // nothing; this query runs unconditionally on the hash.
                                        messageModel = em.ExecuteCommand<MessageMatchingViewInternal>(query4, hash)?.FirstOrDefault();
                                        if (messageModel != null)
                                        {
                                            MessageId = messageModel.MessageId;
                                        }
                                        else
                                        {
                                            // Last resort: a row already marked matched is still
                                            // accepted when no unmatched row carries this hash.
                                            messageModel = em.ExecuteCommand<MessageMatchingViewInternal>(query5, hash)?.FirstOrDefault();
                                            if (messageModel != null)
                                            {
                                                MessageId = messageModel.MessageId;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The full exception text, stack included, is logged before rethrowing so
                        // the failure reaches both the log and the retry helper.
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + e.ToString(), LoggerType.Error, true);
                        throw;
                    }
                }
                // Holds the first MessageId found, or -1 if the hash was blank or no query
                // matched.
                return MessageId;
            });
        }

        /// <summary>
        /// Returns every joined Message and mapping column for rows with the given UID; unlike the
        /// single-value lookups above, it is not wrapped in RetryMethod, so a failure surfaces to
        /// the caller on the first attempt.
        /// </summary>
        public static IList<MessageMatchingViewInternal> GetMessageByUID([In] int uId)
        {
            IList<MessageMatchingViewInternal> list = null;
            // MessageId is read from the mapping table rather than M.Id; the two are equal under
            // the join condition, and the column list is the same in every list query below.
            string query = @" SELECT
			        MM.[MessageId], M.[ConversationId], M.[MessageType], M.[CreatedOn], M.[Body],
			        M.[DeletedDate], M.[IsRead], M.[StatusType], M.[Priority], M.[MessageBoxType],
			        M.[IsLocked], M.[ErrorCode], M.[Sender], M.[Subject], M.[Size], M.[FailureCause],
			        M.[SourceType], M.[ContentEncodingType], M.[IsFromSecondary], M.[IsDeleted],
			        M.[IsSavedToStore], M.[IsIncoming], M.[IsSpamReported], M.[ToAddress],
			        MM.[LocalMessageId],MM.[UID],MM.[WELNEFENMessageId],MM.[WELNEFENMessageDumpKey],
			        MM.[WifiStoreDumpKey],MM.[Hash],MM.[IsMatched],MM.[MessageDumpedType]
            FROM MESSAGE M
            INNER JOIN MESSAGEMAPPING MM
            ON M.Id == MM.MessageId
            WHERE MM.Uid=?
            ";
            try
            {
                // The manager is disposed before the list is returned, so the rows must not depend
                // on an open connection afterwards.
                using (EntityManager<MessageMatchingViewInternal> em = new EntityManager<MessageMatchingViewInternal>())
                {
                    list = em.ExecuteCommand<MessageMatchingViewInternal>(query, uId);
                }
            }
            catch (Exception e)
            {
                // Logged and rethrown; no retry happens here, so the caller handles the exception.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + e.ToString(), LoggerType.Error, true);
                throw;
            }
            // Returned as ExecuteCommand produced it; no empty list is substituted here.
            return list;
        }

        /// <summary>
        /// Returns only unmatched rows (IsMatched = 0) with the given hash, the same filter as the
        /// fourth step of GetMessageIdByHash, but with all columns and every matching row.
        /// </summary>
        public static IList<MessageMatchingViewInternal> GetMessageByIsMatchAndHash([In] string hash)
        {
            IList<MessageMatchingViewInternal> list = null;
            string query = @" SELECT
			        MM.[MessageId], M.[ConversationId], M.[MessageType], M.[CreatedOn], M.[Body],
			        M.[DeletedDate], M.[IsRead], M.[StatusType], M.[Priority], M.[MessageBoxType],
			        M.[IsLocked], M.[ErrorCode], M.[Sender], M.[Subject], M.[Size], M.[FailureCause],
			        M.[SourceType], M.[ContentEncodingType], M.[IsFromSecondary], M.[IsDeleted],
			        M.[IsSavedToStore], M.[IsIncoming], M.[IsSpamReported], M.[ToAddress],
			        MM.[LocalMessageId],MM.[UID],MM.[WELNEFENMessageId],MM.[WELNEFENMessageDumpKey],
			        MM.[WifiStoreDumpKey],MM.[Hash],MM.[IsMatched],MM.[MessageDumpedType]
            FROM MESSAGE M
            INNER JOIN MESSAGEMAPPING MM
            ON M.Id == MM.MessageId
            WHERE MM.Hash=? AND MM.IsMatched=0
            ";
            try
            {
                using (EntityManager<MessageMatchingViewInternal> em = new EntityManager<MessageMatchingViewInternal>())
                {
                    // The hash is bound as a parameter, so a null or blank hash is simply sent to
                    // SQLite rather than short-circuited as in GetMessageIdByHash.
                    list = em.ExecuteCommand<MessageMatchingViewInternal>(query, hash);
                }
            }
            catch (Exception e)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + e.ToString(), LoggerType.Error, true);
                throw;
            }
            return list;
        }

        /// <summary>
        /// Returns every joined row whose mapping carries the given WELNEFENMessageDumpKey, with no
        /// retry.
        /// </summary>
        public static IList<MessageMatchingViewInternal> GetMessageByWELNEFENMessageDumpKey([In] string welnefenMessageDumpKey)
        {
            IList<MessageMatchingViewInternal> list = null;
            string query = @" SELECT
			        MM.[MessageId], M.[ConversationId], M.[MessageType], M.[CreatedOn], M.[Body],
			        M.[DeletedDate], M.[IsRead], M.[StatusType], M.[Priority], M.[MessageBoxType],
			        M.[IsLocked], M.[ErrorCode], M.[Sender], M.[Subject], M.[Size], M.[FailureCause],
			        M.[SourceType], M.[ContentEncodingType], M.[IsFromSecondary], M.[IsDeleted],
			        M.[IsSavedToStore], M.[IsIncoming], M.[IsSpamReported], M.[ToAddress],
			        MM.[LocalMessageId],MM.[UID],MM.[WELNEFENMessageId],MM.[WELNEFENMessageDumpKey],
			        MM.[WifiStoreDumpKey],MM.[Hash],MM.[IsMatched],MM.[MessageDumpedType]
            FROM MESSAGE M
            INNER JOIN MESSAGEMAPPING MM
            ON M.Id == MM.MessageId
            WHERE MM.WELNEFENMessageDumpKey=?
            ";
            try
            {
                using (EntityManager<MessageMatchingViewInternal> em = new EntityManager<MessageMatchingViewInternal>())
                {
                    // ExecuteCommand binds the key in place of the single ? placeholder.
                    list = em.ExecuteCommand<MessageMatchingViewInternal>(query, welnefenMessageDumpKey);
                }
            }
            catch (Exception e)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + e.ToString(), LoggerType.Error, true);
                throw;
            }
            return list;
        }

        /// <summary>
        /// Returns every joined row whose mapping carries the given WifiStoreDumpKey, with no
        /// retry.
        /// </summary>
        public static IList<MessageMatchingViewInternal> GetMessageByWifiStoreDumpKey([In] string wifiStoreDumpKey)
        {
            IList<MessageMatchingViewInternal> list = null;
            string query = @" SELECT
			        MM.[MessageId], M.[ConversationId], M.[MessageType], M.[CreatedOn], M.[Body],
			        M.[DeletedDate], M.[IsRead], M.[StatusType], M.[Priority], M.[MessageBoxType],
			        M.[IsLocked], M.[ErrorCode], M.[Sender], M.[Subject], M.[Size], M.[FailureCause],
			        M.[SourceType], M.[ContentEncodingType], M.[IsFromSecondary], M.[IsDeleted],
			        M.[IsSavedToStore], M.[IsIncoming], M.[IsSpamReported], M.[ToAddress],
			        MM.[LocalMessageId],MM.[UID],MM.[WELNEFENMessageId],MM.[WELNEFENMessageDumpKey],
			        MM.[WifiStoreDumpKey],MM.[Hash],MM.[IsMatched],MM.[MessageDumpedType]
            FROM MESSAGE M
            INNER JOIN MESSAGEMAPPING MM
            ON M.Id == MM.MessageId
            WHERE MM.WifiStoreDumpKey=?
            ";
            try
            {
                using (EntityManager<MessageMatchingViewInternal> em = new EntityManager<MessageMatchingViewInternal>())
                {
                    // ExecuteCommand binds the key in place of the single ? placeholder.
                    list = em.ExecuteCommand<MessageMatchingViewInternal>(query, wifiStoreDumpKey);
                }
            }
            catch (Exception e)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + e.ToString(), LoggerType.Error, true);
                throw;
            }
            return list;
        }

        /// <summary>
        /// Returns all joined rows for a WELNEFENMessageId, whereas GetMessageIdByWELNEFENMessageId
        /// above yields only an id and is retried.
        /// </summary>
        public static IList<MessageMatchingViewInternal> GetMessageByWELNEFENMessageId([In] string welnefenMessageId)
        {
            IList<MessageMatchingViewInternal> list = null;
            string query = @" SELECT
			        MM.[MessageId], M.[ConversationId], M.[MessageType], M.[CreatedOn], M.[Body],
			        M.[DeletedDate], M.[IsRead], M.[StatusType], M.[Priority], M.[MessageBoxType],
			        M.[IsLocked], M.[ErrorCode], M.[Sender], M.[Subject], M.[Size], M.[FailureCause],
			        M.[SourceType], M.[ContentEncodingType], M.[IsFromSecondary], M.[IsDeleted],
			        M.[IsSavedToStore], M.[IsIncoming], M.[IsSpamReported], M.[ToAddress],
			        MM.[LocalMessageId],MM.[UID],MM.[WELNEFENMessageId],MM.[WELNEFENMessageDumpKey],
			        MM.[WifiStoreDumpKey],MM.[Hash],MM.[IsMatched],MM.[MessageDumpedType]
                FROM MESSAGE M
                INNER JOIN MESSAGEMAPPING MM
                ON M.Id == MM.MessageId
                WHERE MM.WELNEFENMessageId=?";
            try
            {
                using (EntityManager<MessageMatchingViewInternal> em = new EntityManager<MessageMatchingViewInternal>())
                {
                    // ExecuteCommand binds the id in place of the single ? placeholder.
                    list = em.ExecuteCommand<MessageMatchingViewInternal>(query, welnefenMessageId);
                }
            }
            catch (Exception e)
            {
                // Same log-and-rethrow handling as the other list queries, with no retry.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + e.ToString(), LoggerType.Error, true);
                throw;
            }
            return list;
        }
    }
}
