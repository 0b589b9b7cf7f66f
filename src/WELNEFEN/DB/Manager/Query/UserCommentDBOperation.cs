/*
 * Adds, toggles off or replaces one profile's emoticon reaction on a message inside a single
 * transaction. It first looks up an existing row by MessageId, OTTMessageId and OTTprofileId
 * through UserCommentDBQuery. Depending on that row and the emoticon sent, it saves a new row,
 * deletes the old one or overwrites its emoticon. Every path ends in CommitTrans or RollbackTrans
 * and returns SUCCESS_CODE or FAILURE_CODE.
 */
using System;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// UserCommentDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only UserComment
    /// </summary>
    public sealed class UserCommentDBOperation
    {
        public static int TransInsertOrRemoveEmoticon(UserComment userComment)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            try
            {
                SqliteDataAccess.BeginTrans();
                if (userComment != null)
                {
                    // The lookup goes through UserCommentDBQuery, which opens its own
                    // SqliteDataAccess rather than using this one. FirstOrDefault keeps only the
                    // first match. A null list makes it throw, which lands in the catch below.
                    UserComment extUserComment = UserCommentDBQuery.GetUserCommentByMessageAndProfile(userComment.MessageId, userComment.OTTMessageId, userComment.OTTprofileId).FirstOrDefault();
                    if (extUserComment == null)
                    {
                        SqliteDataAccess.Save<UserComment>(userComment);
                        SqliteDataAccess.CommitTrans();
                        return DataBaseManagerConstants.SUCCESS_CODE;
                    }
                    else
                    {
                        // The lookup already filtered on OTTprofileId, so this normally holds.
                        // Otherwise the transaction is rolled back and FAILURE_CODE is returned.
                        if (extUserComment.OTTprofileId == userComment.OTTprofileId)
                        {
                            // Sending the same emoticon twice toggles it off. A profile that
                            // reacted with a heart and sends a heart again has its row deleted.
                            if (extUserComment.Emoticon == userComment.Emoticon)
                            {
                                // The delete matches all four columns, so it removes every row for
                                // this message, profile and emoticon, not only the one found.
                                String DeleteUserCommentQuery = SqliteLinqQuery.UserCommentTable.Where(i => i.MessageId == userComment.MessageId && i.OTTMessageId == userComment.OTTMessageId
                                                                                                         && i.OTTprofileId == userComment.OTTprofileId && i.Emoticon == userComment.Emoticon).Delete().ToString();
                                if (SqliteDataAccess.Execute(DeleteUserCommentQuery) != DataBaseManagerConstants.SUCCESS_CODE)
                                {
                                    SqliteDataAccess.RollbackTrans();
                                    return DataBaseManagerConstants.FAILURE_CODE;
                                }
                                else
                                {
                                    SqliteDataAccess.CommitTrans();
                                    return DataBaseManagerConstants.SUCCESS_CODE;
                                }
                            }
                            else
                            {
                                // A different emoticon overwrites the existing row and sets
                                // LastModifiedDate to the current UTC time instead of adding a
                                // second row.
                                extUserComment.Emoticon = userComment.Emoticon;
                                extUserComment.LastModifiedDate = DateTime.UtcNow;
                                SqliteDataAccess.Save<UserComment>(extUserComment);
                                SqliteDataAccess.CommitTrans();
                                return DataBaseManagerConstants.SUCCESS_CODE;
                            }
                        }
                        else
                        {
                            SqliteDataAccess.RollbackTrans();
                            return DataBaseManagerConstants.FAILURE_CODE;
                        }
                    }
                }
                // Reached only when userComment is null. The empty transaction is committed and
                // reported as success.
                SqliteDataAccess.CommitTrans();
                return DataBaseManagerConstants.SUCCESS_CODE;
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, save or delete rolls the transaction back and
                // maps to FAILURE_CODE. The exception itself is discarded.
                SqliteDataAccess.RollbackTrans();
                return DataBaseManagerConstants.FAILURE_CODE;
            }
        }
    }
}
