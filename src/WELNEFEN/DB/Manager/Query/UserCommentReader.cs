/*
 * Reads UserComment rows and counts for a message, identified by MessageId together with
 * OTTMessageId and optionally narrowed by emoticon or OTTProfileId. Each method runs its query
 * inside a delegate handed to RetryMethodOperation.RetryMethod and returns whatever that call
 * returns. The delegate opens and disposes its own EntityManager. Most delegates log any exception
 * through DBLogger and rethrow it, so RetryMethod still sees the failure. The grouping queries map
 * their rows onto EmoticonCountItem, and the rest onto UserCommentRecord.
 */
using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;
using System.Collections.Generic;

namespace WELNEFEN.DB.Manager.Query
{
public sealed class UserCommentReader
    {
        /// <summary>
        /// Counts the comments whose MessageId and OTTMessageId both match the record. The other
        /// fields of userComment are not read.
        /// </summary>
        internal static int GetUserCountByOTTMessageIdAndMessageId(UserCommentRecord userComment)
        {
            // The delegate captures count and writes the scalar into it. The value returned,
            // however, is whatever RetryMethod returns, and that overwrites the -1.
            int count = -1;
            count = RetryMethodOperation.RetryMethod<int>(() =>
            {
                try
                {
                    string query = "SELECT COUNT(*) FROM [UserComment] WHERE MessageId= ? AND OTTMessageId = ?;";
                    using (EntityManager<UserCommentRecord> userCommentManager = new EntityManager<UserCommentRecord>())
                    {
                        // ExecuteScalar<int> reads the single COUNT(*) value, which is zero when
                        // no row matches.
                        count = userCommentManager.ExecuteScalar<int>(query, userComment.MessageId, userComment.OTTMessageId);
                    }
                }
                catch (System.Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                    throw;
                }
                return count;
            });
            return count;
        }

        /// <summary>
        /// Takes only MessageId and OTTMessageId from the record. The int/string overload below
        /// also groups per profile.
        /// </summary>
        public static IList<EmoticonCountItem> GetCountGroupByEmotIcon(UserCommentRecord userComment)
        {
            IList<EmoticonCountItem> lstUserComment;
            // lstUserComment is captured and assigned inside the delegate, but the value returned
            // to the caller is the one RetryMethod passes back.
            lstUserComment = RetryMethodOperation.RetryMethod<IList<EmoticonCountItem>>(() =>
            {  //assigining from the function
                try
                {
                    // Returns one row per distinct Emoticon for the message. For comments with
                    // emoticons A, A and B the result is (A, 2) and (B, 1). COUNT(Emoticon) skips
                    // NULLs, so a group of NULL emoticons appears with a count of 0.
                    string query = @"SELECT Emoticon, COUNT(Emoticon) AS [EmotIconCount]
                                    FROM UserComment
                                    WHERE ([MessageId] = ? AND[OTTMessageId] = ? )
                                    GROUP BY[Emoticon]";
                    using (EntityManager<EmoticonCountItem> dbManager = new EntityManager<EmoticonCountItem>())
                    {
                        lstUserComment = dbManager.ExecuteCommand<EmoticonCountItem>(query, userComment.MessageId, userComment.OTTMessageId);
                    }
                }
                catch (System.Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                    throw;
                }
                return lstUserComment;
            }
           );
            return lstUserComment;
        }

        public static IList<EmoticonCountItem> GetCountGroupByEmotIcon(int messageId, string oTTMessageId)
        {
            IList<EmoticonCountItem> lstUserComment;
            lstUserComment = RetryMethodOperation.RetryMethod<IList<EmoticonCountItem>>(() =>
            {  //assigining from the function
                try
                {
                    // Grouping by OTTProfileId and Emoticon yields one row per profile and
                    // emoticon. If profile P1 used A twice and P2 used A once, the result holds
                    // (A, 2, P1) and (A, 1, P2) instead of a single (A, 3).
                    string query = @"SELECT Emoticon, COUNT(Emoticon) AS [EmotIconCount], OTTProfileId
                                    FROM UserComment  where [MessageId] =? AND [OTTMessageId] = ?  GROUP BY [OTTProfileId], [Emoticon]";
                    using (EntityManager<EmoticonCountItem> dbManager = new EntityManager<EmoticonCountItem>())
                    {
                        lstUserComment = dbManager.ExecuteCommand<EmoticonCountItem>(query, messageId, oTTMessageId);
                    }
                }
                catch (System.Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                    throw;
                }
                return lstUserComment;
            }
           );
            return lstUserComment;
        }

        /// <summary>
        /// Returns the full UserComment rows for the message whose Emoticon equals the given value.
        /// The parameters bind in the order messageId, oTTMessageId, emoticon.
        /// </summary>
        public static IList<UserCommentRecord> GetUserCommentByOTTMessageId(int messageId, string oTTMessageId, string emoticon)
        {
            IList<UserCommentRecord> lstUserComment;
            lstUserComment = RetryMethodOperation.RetryMethod<IList<UserCommentRecord>>(() =>
            {  //assigining from the function
                try
                {
                    string query = @"SELECT *
                                    FROM UserComment
                                    WHERE ([MessageId] = ? AND[OTTMessageId] = ?  and [Emoticon] = ? )";
                    using (EntityManager<UserCommentRecord> dbManager = new EntityManager<UserCommentRecord>())
                    {
                        lstUserComment = dbManager.ExecuteCommand<UserCommentRecord>(query, messageId, oTTMessageId, emoticon);
                    }
                }
                catch (System.Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                    throw;
                }
                return lstUserComment;
            }
           );
            return lstUserComment;
        }

        /// <summary>
        /// Runs the same query without the emoticon filter, so every comment row for the message is
        /// returned.
        /// </summary>
        public static IList<UserCommentRecord> GetUserCommentByOTTMessageId(int messageId, string oTTMessageId)
        {

            IList<UserCommentRecord> lstUserComment;
            lstUserComment = RetryMethodOperation.RetryMethod<IList<UserCommentRecord>>(() =>
            {  //assigining from the function
                try
                {
                    string query = @"SELECT *
                                    FROM UserComment
                                    WHERE ([MessageId] = ? AND[OTTMessageId] = ? )";
                    using (EntityManager<UserCommentRecord> dbManager = new EntityManager<UserCommentRecord>())
                    {
                        lstUserComment = dbManager.ExecuteCommand<UserCommentRecord>(query, messageId, oTTMessageId);
                    }
                }
                catch (System.Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                    throw;
                }
                return lstUserComment;
            }
           );
            return lstUserComment;
        }

        /// <summary>
        /// Narrows the message's comments to those of one OTTProfileId. The three values bind in
        /// the order they are passed.
        /// </summary>
        public static IList<UserCommentRecord> GetUserCommentByMessageAndProfile(int messageId, string oTTMessageId, string oTTProfileId)
        {

            IList<UserCommentRecord> lstUserComment;
            lstUserComment = RetryMethodOperation.RetryMethod<IList<UserCommentRecord>>(() =>
            {  //assigining from the function
                try
                {
                    string query = @"SELECT *
                                    FROM UserComment
                                    WHERE ([MessageId] = ? AND [OTTMessageId] = ?  AND [OTTProfileId] = ?)";
                    using (EntityManager<UserCommentRecord> dbManager = new EntityManager<UserCommentRecord>())
                    {
                        lstUserComment = dbManager.ExecuteCommand<UserCommentRecord>(query, messageId, oTTMessageId, oTTProfileId);
                    }
                }
                catch (System.Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                    throw;
                }
                return lstUserComment;
            }
           );
            return lstUserComment;
        }

        /// <summary>
        /// Whether the profile has already commented on the message
        /// </summary>
        internal static bool IsAnyComentAlreadyExist(UserCommentRecord userComment)
        {
            // Unlike the other methods, this delegate has no try/catch, so exceptions reach
            // RetryMethod without being logged here. It also matches only MessageId and
            // OTTProfileId and ignores OTTMessageId.
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                string query = "SELECT COUNT(*) FROM [UserComment] WHERE MessageId= ? AND OTTProfileId = ?;";
                using (EntityManager<UserCommentRecord> userCommentManager = new EntityManager<UserCommentRecord>())
                {
                    // Any count above zero gives true, so several comments by the same profile
                    // still produce true.
                    return userCommentManager.ExecuteScalar<int>(query, userComment.MessageId, userComment.OTTProfileId) > 0;
                }
            });
        }
    }
}
