/*
 * Writes UserComment rows that record a profile's emoticon or comment on a message.
 * TransInsertOrRemoveEmoticon toggles a reaction inside one transaction: when a comment already
 * exists it deletes it and, if an emoticon is supplied, inserts the new one; otherwise it simply
 * inserts. After committing it reads back the message's comment count. The insert, update and
 * delete helpers take an optional EntityManager, so they can join a caller's transaction, or open
 * a separate connection of their own when given null.
 */
using System;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
namespace WELNEFEN.DB.Manager.Query
{
    public sealed class UserCommentWriter
    {
        /// <summary>
        /// This method Add or remove Emoticon
        /// </summary>
        /// <param name="userComment">DB.Manager.Tables.UserCommentRecord </param>
        /// <returns>count of comments for the message, or -1 if nothing was changed</returns>
        public static int TransInsertOrRemoveEmoticon(UserCommentRecord userComment)
        {
            // Stays -1 when nothing is committed; otherwise it is replaced by the count read after
            // the commit.
            int totalNotification = -1;
            var isInsertedorDeleted = RetryMethodOperation.RetryMethod(() =>
            {
                // && binds tighter than ||, so a non-null record is rejected only when
                // OTTMessageId and OTTProfileId are both empty and MessageId is negative. Any one
                // identifier lets it go on. Returning false here skips the count query.
                if ((userComment == null) || string.IsNullOrEmpty(userComment.OTTMessageId) &&
                    string.IsNullOrEmpty(userComment.OTTProfileId) && userComment.MessageId < 0)
                {
                    return false;
                }
                SQLiteConnection connection = null;
                EntityManager <UserCommentRecord> entity = null;
                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();
                    // Existence is checked through UserCommentReader before the entity manager is
                    // bound to this connection.
                    bool recordExists =UserCommentReader.IsAnyComentAlreadyExist(userComment);
                    // True when the incoming Emoticon is null or empty, which makes the
                    // existing-record branch a pure removal.
                    bool isEmoticon = string.IsNullOrEmpty(userComment.Emoticon);
                    entity = new EntityManager<UserCommentRecord>(connection);
                    var isInsertedorDelePosted = false;
                    if (recordExists)
                    {
                        //Delete the record first
                        isInsertedorDelePosted = DeleteUserCommentByEmotiIcon(userComment, entity);

                        // With a non-empty emoticon the deleted row is replaced by the new one, so
                        // the flag reflects the insert. With an empty emoticon the flag reflects
                        // whether the delete removed any row.
                        if (!isEmoticon)
                        {
                            isInsertedorDelePosted=InsertUserComment(userComment, entity);

                        }
                    }
                    else
                    {
                        //Insert New record if not exists
                        isInsertedorDelePosted=InsertUserComment(userComment, entity);
                    }

                    // If nothing was deleted or inserted, the transaction is rolled back and false
                    // is returned, which leaves the count at -1.
                    if (isInsertedorDelePosted)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                        return false;
                    }
                    return isInsertedorDelePosted;
                }
                catch (Exception ex)
                {
                    if (connection != null)
                    {
                        connection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                    throw;
                }
                finally
                {
                    if (entity != null)
                    {
                        entity.Dispose();
                    }
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }, 50);
            if (isInsertedorDeleted)
            {
                // The count is read only for a committed change, after the connection has been
                // closed.
                totalNotification = UserCommentReader.GetUserCountByOTTMessageIdAndMessageId(userComment);
            }
            return totalNotification;
        }

        /// <summary>
        /// This private method inserts userComment
        /// </summary>
        /// <param name="userComment">UserCommentRecord object</param>
        /// <returns>return false if not inserted successfully or > 1</returns>
        internal static bool InsertUserComment(UserCommentRecord userComment, EntityManager<UserCommentRecord> exitingEntity)
        {
            bool isInserted = false;
            try
            {
                // With no entity supplied, the insert uses its own connection and commits apart
                // from any transaction; with one, it joins that manager's connection.
                if (exitingEntity == null)
                {
                    using (EntityManager<UserCommentRecord> EntityUserComment = new EntityManager<UserCommentRecord>(ConnectionBehavior.SeparateConnection))
                    {
                        EntityUserComment.Insert(userComment);
                        isInserted = true;
                    }

                }
                else
                {
                    // Failures surface as exceptions, so this helper never returns false; the
                    // caller's rollback handles them.
                    exitingEntity.Insert(userComment);
                    isInserted = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }
            return isInserted;
        }

        /// <summary>
        /// This Method Update User Comment Based on Message Id and OTT Profile Id.
        /// </summary>
        /// <param name="oTTProfileId">OTT Profile Id of the comment to update</param>
        /// <param name="exitingEntity">EntityManager of UserCommentRecord</param>
        /// <returns>bool</returns>
        internal static bool UpdateUserCommentByOTTProfileId(string deliveryStatusId,string messageId,string oTTProfileId, string comment,string emoticon,DateTimeOffset createdDateTime, EntityManager<UserCommentRecord> exitingEntity)
        {
            bool isUpdated = false;
            // The eight arguments bind to the placeholders in order, with oTTProfileId and
            // messageId repeated for the WHERE clause, so every row for that profile on that
            // message is overwritten.
            string sql = @"UPDATE [UserComment] SET [OTTMessageId] = ? , [MessageId] = ?, [OTTProfileId] = ? ,
                                                        [Comment] = ?  , [Emoticon] = ? , [CreatedDateTime] =?
                                                        WHERE OTTProfileId=? AND MessageId=?;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<UserCommentRecord> EntityUserComment = new EntityManager<UserCommentRecord>(ConnectionBehavior.SeparateConnection))
                    {
                        // Reports true only when at least one row matched.
                        if (EntityUserComment.ExecuteNonQuery(sql, deliveryStatusId,messageId, oTTProfileId, comment, emoticon, createdDateTime, oTTProfileId, messageId) > 0)
                        {
                            isUpdated = true;
                        }
                    }
                }
                else
                {
                    if (exitingEntity.ExecuteNonQuery(sql, deliveryStatusId, messageId, oTTProfileId, comment, emoticon, createdDateTime, oTTProfileId, messageId) > 0)
                    {
                        isUpdated = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                isUpdated = false;
                throw;
            }
            return isUpdated;
        }

        /// <summary>
        /// This method Delete User Comment Based on Message Id and OTT Profile Id.
        /// </summary>
        /// <param name="userComment">UserCommentRecord</param>
        /// <param name="exitingEntity">EntityManager of UserCommentRecord</param>
        /// <returns>bool</returns>
        internal static bool DeleteUserCommentByEmotiIcon(UserCommentRecord userComment, EntityManager<UserCommentRecord> exitingEntity)
        {
            bool isDeleted = false;
            // Removes every row for this profile on this message, not only the row with a
            // particular emoticon.
            string sql = @"DELETE FROM [UserComment] WHERE MessageId= ?  AND OTTProfileId=? ;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<UserCommentRecord> EntityUserComment = new EntityManager<UserCommentRecord>(ConnectionBehavior.SeparateConnection))
                    {
                        if (EntityUserComment.ExecuteNonQuery(sql, userComment.MessageId,userComment.OTTProfileId,
                            userComment.OTTMessageId) > 0)
                        {
                            isDeleted = true;
                        }
                    }
                }
                else
                {
                    // Inside TransInsertOrRemoveEmoticon this runs on the shared entity, so the
                    // delete stays uncommitted until the caller commits.
                    if (exitingEntity.ExecuteNonQuery(sql, userComment.MessageId,userComment.OTTProfileId,
                        userComment.OTTMessageId ) > 0)
                    {
                        isDeleted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }
            return isDeleted;
        }
    }
}
