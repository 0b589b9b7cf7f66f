/*
 * Writes rows of the MessageMapping table: one insert, six field updates keyed by local message
 * id, hash, UID or message id, an update of LocalMessageId guarded by an existence check, and a
 * delete by message id. Every method takes an optional EntityManager; when one is passed the
 * statement runs on it and the caller keeps ownership, which lets several calls share one
 * connection, and when it is null a direct manager is opened and disposed for that single call.
 * Update results are true only when at least one row changed. The six field updates log and
 * rethrow exceptions, while the insert, the guarded update and the delete log them and return
 * false.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    internal static class MessageMappingOperations
    {
        #region "Internal methods"

        /// <summary>
        /// Returns false for a null record or when the insert throws; otherwise true once Insert
        /// returns. Before inserting, null, empty or whitespace-only dump keys are replaced by
        /// string.Empty, so for example a WifiStoreDumpKey of three spaces is stored as an empty
        /// string; the passed record itself is modified, and the caller sees that change
        /// afterwards.
        /// </summary>
        internal static bool InsertMessageMapping(MessageMappingRecord messageMapping, EntityManager<MessageMappingRecord> existingEntity)
        {
            if (messageMapping == null)
            {
                return false;
            }

            bool nRet = false;

            try
            {
                #region Set Default for Empty Message

                if (string.IsNullOrWhiteSpace(messageMapping.WELNEFENMessageDumpKey))
                {
                    messageMapping.WELNEFENMessageDumpKey = string.Empty;
                }

                if (string.IsNullOrWhiteSpace(messageMapping.WifiStoreDumpKey))
                {
                    messageMapping.WifiStoreDumpKey = string.Empty;
                }

                #endregion Set Default for Empty Message

                #region insert Message

                // With a caller-supplied manager the insert runs under whatever connection or
                // transaction state that manager holds, and the manager is not disposed here.
                if (existingEntity != null)
                {
                    existingEntity.Insert(messageMapping);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        entityManager.Insert(messageMapping);
                    }
                }

                nRet = true;

                #endregion insert Message
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
            }

            return nRet;
        }

        /// <summary>
        /// Sets Hash and IsMatched on every row whose LocalMessageId equals localMsgId and returns
        /// true if at least one row changed; no match gives false without an exception, while a
        /// database error is logged and rethrown.
        /// </summary>
        internal static bool UpdateHashByLocalMessageId(string localMsgId, bool isMatched, string hash, EntityManager<MessageMappingRecord> existingEntity)
        {
            bool nRet = false;

            // The ? placeholders are positional, so the arguments must be passed as hash,
            // isMatched, localMsgId, an order that differs from the method's own parameter order.
            string query = @"UPDATE [MessageMapping] SET [Hash] = ? , [IsMatched] = ? WHERE LocalMessageId=?;";
            // The -1 start value is overwritten by a successful ExecuteNonQuery; if the call
            // throws, the method rethrows before rows is checked.
            int rows = -1;
            try
            {
                if (existingEntity != null)
                {
                    rows = existingEntity.ExecuteNonQuery(query, hash, isMatched, localMsgId);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        rows = entityManager.ExecuteNonQuery(query, hash, isMatched, localMsgId);
                    }
                }

                if (rows > 0)
                {
                    nRet = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                throw;
            }

            return nRet;
        }


        /// <summary>
        /// Writes LocalMessageId and IsMatched only on rows matching both Hash and MessageId, so
        /// the same hash under another message is left untouched; true means at least one row
        /// changed.
        /// </summary>
        internal static bool UpdateLocalMessageIdByHash(string localMsgId, bool isMatched, string hash, int messageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            bool nRet = false;

            string query = @"UPDATE [MessageMapping] SET [LocalMessageId] = ? , [IsMatched] = ? WHERE Hash = ? AND MessageId = ? ;";
            int rows = -1;
            try
            {
                if (existingEntity != null)
                {
                    rows = existingEntity.ExecuteNonQuery(query, localMsgId, isMatched, hash, messageId);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        rows = entityManager.ExecuteNonQuery(query, localMsgId, isMatched, hash, messageId);
                    }
                }

                if (rows > 0)
                {
                    nRet = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                throw;
            }

            return nRet;
        }

        /// <summary>
        /// Keyed by UID: stores hash, welnefenMessageId and isMatched, passed in the placeholder
        /// order Hash, WELNEFENMessageId, IsMatched, UID; gives false when no row has that UID and
        /// rethrows on database errors.
        /// </summary>
        internal static bool UpdateHashByUID(int uid, string welnefenMessageId, bool isMatched, string hash, EntityManager<MessageMappingRecord> existingEntity)
        {
            bool nRet = false;

            string query = @"UPDATE [MessageMapping] SET [Hash] = ? , [WELNEFENMessageId] = ? , [IsMatched] = ? WHERE UID=?;";
            int rows = -1;
            try
            {
                if (existingEntity != null)
                {
                    rows = existingEntity.ExecuteNonQuery(query, hash, welnefenMessageId, isMatched, uid);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        rows = entityManager.ExecuteNonQuery(query, hash, welnefenMessageId, isMatched, uid);
                    }
                }

                if (rows > 0)
                {
                    nRet = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                throw;
            }

            return nRet;
        }

        /// <summary>
        /// The counterpart of UpdateHashByUID: the row is found by Hash together with MessageId and
        /// receives the UID, WELNEFENMessageId and IsMatched values; arguments follow the
        /// placeholder order uid, welnefenMessageId, isMatched, hash, messageId.
        /// </summary>
        internal static bool UpdateUIdByHash(int uid, string welnefenMessageId, bool isMatched, string hash, int messageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            bool nRet = false;

            string query = @"UPDATE [MessageMapping] SET [UID] = ? , [WELNEFENMessageId] = ? , [IsMatched] = ? WHERE Hash=? AND MessageId = ?;";
            int rows = -1;
            try
            {
                if (existingEntity != null)
                {
                    rows = existingEntity.ExecuteNonQuery(query, uid, welnefenMessageId, isMatched, hash, messageId);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        rows = entityManager.ExecuteNonQuery(query, uid, welnefenMessageId, isMatched, hash, messageId);
                    }
                }

                if (rows > 0)
                {
                    nRet = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                throw;
            }

            return nRet;
        }

        /// <summary>
        /// Like UpdateUIdByHash but matches on MessageId alone, so every mapping row of that
        /// message receives the same UID, WELNEFENMessageId and IsMatched values.
        /// </summary>
        internal static bool UpdateUIdByMessageId(int uid, string welnefenMessageId, bool isMatched, int messageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            bool nRet = false;

            string query = @"UPDATE [MessageMapping] SET [UID] = ? , [WELNEFENMessageId] = ? , [IsMatched] = ? WHERE MessageId = ?;";
            int rows = -1;
            try
            {
                if (existingEntity != null)
                {
                    rows = existingEntity.ExecuteNonQuery(query, uid, welnefenMessageId, isMatched, messageId);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        rows = entityManager.ExecuteNonQuery(query, uid, welnefenMessageId, isMatched, messageId);
                    }
                }

                if (rows > 0)
                {
                    nRet = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                throw;
            }

            return nRet;
        }

        /// <summary>
        /// Sets Hash and WELNEFENMessageId for every row of the message and leaves IsMatched as it
        /// was, unlike the other hash updates.
        /// </summary>
        internal static bool UpdateHashByMessageId(int messageId, string hash, string WELNEFENMessageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            bool nRet = false;

            string query = @"UPDATE [MessageMapping] SET [Hash] = ? , [WELNEFENMessageId] = ? WHERE MessageId=?;";
            int rows = -1;
            try
            {
                if (existingEntity != null)
                {
                    rows = existingEntity.ExecuteNonQuery(query, hash, WELNEFENMessageId, messageId);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        rows = entityManager.ExecuteNonQuery(query, hash, WELNEFENMessageId, messageId);
                    }
                }

                if (rows > 0)
                {
                    nRet = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                throw;
            }

            return nRet;
        }

        /// <summary>
        /// Writes localMessageId into the rows selected by MessageId. A non-positive messageId
        /// returns false at once; otherwise the update runs only when
        /// MessageMappingQuery.MessageIdExists reports the id, so an unknown id also returns false.
        /// Exceptions are logged and swallowed, giving false, unlike the six field updates above.
        /// </summary>
        internal static bool UpdateMessageMappingByLocalMessageId(int messageId, string localMessageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            if (messageId <= 0)
            {
                return false;
            }

            bool nRet = false;

            if (messageId > 0)
            {
                try
                {
                    // The existence check is made through MessageMappingQuery, not through
                    // existingEntity.
                    if (MessageMappingQuery.MessageIdExists(messageId))
                    {
                        string query = @"UPDATE [MessageMapping] SET [LocalMessageId] = ? WHERE MessageId=?;";
                        if (existingEntity != null)
                        {
                            if (existingEntity.ExecuteNonQuery(query, localMessageId, messageId) > 0)
                            {
                                nRet = true;
                            }
                        }
                        else
                        {
                            using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                            {
                                if (entityManager.ExecuteNonQuery(query, localMessageId, messageId) > 0)
                                {
                                    nRet = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                }
            }

            return nRet;
        }

        /// <summary>
        /// Deletes every mapping row of the message and returns true whenever the statement runs
        /// without throwing, even if no row matched; any exception is logged and gives false.
        /// messageId is not range-checked, so a zero or negative value deletes only rows that carry
        /// that value.
        /// </summary>
        internal static bool DeleteMessageMappingByMessageId(int messageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            bool nRet = false;

            try
            {
                string query = @"DELETE FROM [MessageMapping] WHERE MessageId=?;";

                // On a caller-supplied manager no transaction is begun here, so the delete runs
                // under whatever state that manager already has.
                if (existingEntity != null)
                {
                    existingEntity.ExecuteNonQuery(query, messageId);
                }
                else
                {
                    using (EntityManager<MessageMappingRecord> entityManager = new EntityManager<MessageMappingRecord>(ConnectionBehavior.Direct))
                    {
                        // Parameters are: sql query, sql parameters (example: (query, 3,5,7) )
                        entityManager.BeginTransaction();
                        entityManager.ExecuteNonQuery(query, messageId);
                        // If ExecuteNonQuery throws, CommitTransaction is skipped and the using
                        // block disposes the manager before the catch logs the error.
                        entityManager.CommitTransaction();
                    }
                }

                nRet = true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
            }

            return nRet;
        }

        #endregion "Internal methods"

    }
}
