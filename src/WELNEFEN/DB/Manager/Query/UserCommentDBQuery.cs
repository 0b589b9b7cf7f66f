/*
 * Read queries for the UserComment table, each built with SqliteLinqQuery and run on a fresh
 * SqliteDataAccess. The two GetCountGroupByEmotIcon overloads return per-emoticon counts for one
 * message as EmoticonCountItem rows, skipping empty and null emoticons. The other methods return
 * UserComment rows filtered by message, emoticon or profile. GetUserCommentByMessageAndProfile is
 * the lookup UserCommentDBOperation uses to choose between adding, removing or changing a
 * reaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using Logging;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// UserCommentDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only UserComment
    /// </summary>
    public sealed class UserCommentDBQuery
    {
        public static IList<EmoticonCountItem> GetCountGroupByEmotIcon(UserComment userComment)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Groups by Emoticon, so each result row holds one emoticon and its count. For
            // example, three thumbs rows and one heart row on the message give two items, with
            // counts 3 and 1. ProfileName and OTTprofileId are selected but not grouped on, so
            // each describes only one row of its group.
            String FetchCountGroupByEmotIconQuery = SqliteLinqQuery.UserCommentTable.Select<UserComment, EmoticonCountItem>(u =>
                new
                {
                    Emoticon = u.Emoticon,
                    ProfileName = u.ProfileName,
                    OTTprofileId = u.OTTprofileId,
                    EmoticonCount = u.Count(),
                }).Where(u => u.MessageId == userComment.MessageId && u.OTTMessageId == userComment.OTTMessageId && u.Emoticon != "" && u.Emoticon != null).GroupBy(u => u.Emoticon).ToString();
            return SqliteDataAccess.Query<EmoticonCountItem>(FetchCountGroupByEmotIconQuery);
        }
        /// <summary>
        /// Builds the same query as the overload above but takes the two message keys directly, so
        /// callers need no UserComment instance.
        /// </summary>
        public static IList<EmoticonCountItem> GetCountGroupByEmotIcon(int messageId, string oTTMessageId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            String FetchCountGroupByEmotIconQuery = SqliteLinqQuery.UserCommentTable.Select<UserComment, EmoticonCountItem>(u =>
                new
                {
                    Emoticon = u.Emoticon,
                    ProfileName = u.ProfileName,
                    OTTprofileId = u.OTTprofileId,
                    EmoticonCount = u.Count(),
                }).Where(u => u.MessageId == messageId && u.OTTMessageId == oTTMessageId && u.Emoticon != "" && u.Emoticon != null).GroupBy(u => u.Emoticon).ToString();
            return SqliteDataAccess.Query<EmoticonCountItem>(FetchCountGroupByEmotIconQuery);
        }
        /// <summary>
        /// Lists every row that reacted to this message with the given emoticon, for example to
        /// show who used it.
        /// </summary>
        public static IList<UserComment> GetUserCommentByOTTMessageId(int messageId, string oTTMessageId, string emoticon)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            String FetchUserCommentQuery = SqliteLinqQuery.UserCommentTable.Where(sp => sp.MessageId == messageId && sp.OTTMessageId == oTTMessageId && sp.Emoticon == emoticon).ToString();
            return SqliteDataAccess.Query<UserComment>(FetchUserCommentQuery);
        }

        /// <summary>
        /// Returns all rows for the message, including those whose Emoticon is empty or null,
        /// unlike the count queries.
        /// </summary>
        public static IList<UserComment> GetUserCommentByOTTMessageId(int messageId, string oTTMessageId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            String FetchUserCommentQuery = SqliteLinqQuery.UserCommentTable.Where(sp => sp.MessageId == messageId && sp.OTTMessageId == oTTMessageId).ToString();
            return SqliteDataAccess.Query<UserComment>(FetchUserCommentQuery);
        }

        /// <summary>
        /// Matches on all three keys. The transactional toggle in UserCommentDBOperation keeps only
        /// the first row of this result.
        /// </summary>
        public static IList<UserComment> GetUserCommentByMessageAndProfile(int messageId, string oTTMessageId, string oTTProfileId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            String FetchUserCommentQuery = SqliteLinqQuery.UserCommentTable.Where(sp => sp.MessageId == messageId && sp.OTTMessageId == oTTMessageId && sp.OTTprofileId == oTTProfileId).ToString();
            return SqliteDataAccess.Query<UserComment>(FetchUserCommentQuery);
        }

        public static UserComment GetUserCommentByOTTProfileId(string oTTProfileId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Filters only by profile, so the row returned is the first of possibly many reactions
            // by that profile across all messages.
            String FetchUserCommentQuery = SqliteLinqQuery.UserCommentTable.Where(sp => sp.OTTprofileId.Equals(oTTProfileId)).ToString();
            IList<UserComment> UserComments = SqliteDataAccess.Query<UserComment>(FetchUserCommentQuery);

            UserComment UserComment = null;
            // A null or empty result yields null rather than an exception, so callers must check
            // before use.
            if (UserComments != null && UserComments.Count > 0)
            {
                UserComment = UserComments[0];
            }
            return UserComment;
        }
    }
}
