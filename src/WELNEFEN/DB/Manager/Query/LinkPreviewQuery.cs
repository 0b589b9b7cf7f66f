/*
 * Reads rows of the LinkPreview table through a new direct EntityManager opened for each call,
 * filtering by message, by message and url, by every message in a conversation, or not at all. The
 * existence check runs its query inside RetryMethodOperation.RetryMethod and rethrows after
 * logging, whereas the three list readers log failures and return null instead of throwing.
 * Non-positive ids return before any database access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class LinkPreviewQuery
    {
        #region "Public methods"

        /// <summary>
        /// Returns false without querying when messageId is zero or negative; otherwise true only
        /// if a row matches both MessageId and url. For example, (0, any url) gives false at once,
        /// while (12, a url) gives true only when such a row is stored.
        /// </summary>
        public static bool IsLinkPreviewExist(int messageId, string linkText)
        {
            bool nRet = false;
            if (messageId <= 0)
            {
                return nRet;
            }

            try
            {
                // The lookup is handed to RetryMethodOperation.RetryMethod along with the value
                // 50; any exception that still escapes is logged and rethrown, so callers must
                // handle it.
                nRet = RetryMethodOperation.RetryMethod<bool>(() =>
                {
                    bool _isExist = false;
                    string query = @"SELECT *
                             FROM [LinkPreview]
                             WHERE MessageId=? AND url=?";

                    using (EntityManager<LinkPreviewRecord> entityManager = new EntityManager<LinkPreviewRecord>(ConnectionBehavior.Direct))
                    {
                        // Only whether a record comes back matters; the selected columns are not
                        // read.
                        var record = entityManager.FirstOrDefault(query, messageId, linkText);
                        if (record != null)
                        {
                            _isExist = true;
                        }
                    }

                    return _isExist;
                }, 50);
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                throw;
            }

            return nRet;
        }

        /// <summary>
        /// Returns null, not an empty list, both for a non-positive messageId and when the query
        /// throws, so callers must check for null; a valid id with no rows gives an empty list.
        /// </summary>
        public static IList<LinkPreviewRecord> GetLinkPreviewByMessageId(int messageId)
        {
            List<LinkPreviewRecord> lstLinks = null;
            if (messageId <= 0)
            {
                return lstLinks;
            }

            string query = @"SELECT *
                             FROM [LinkPreview]
                             WHERE MessageId=?";
            try
            {
                using (EntityManager<LinkPreviewRecord> entityManager = new EntityManager<LinkPreviewRecord>(ConnectionBehavior.Direct))
                {
                    // ToList copies the rows into a list before the using block disposes the
                    // manager.
                    lstLinks = entityManager.ExecuteCommand<LinkPreviewRecord>(query, messageId).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
            }

            return lstLinks;
        }

        /// <summary>
        /// Loads every LinkPreview row with no filter; on failure the error is logged and null is
        /// returned.
        /// </summary>
        public static IList<LinkPreviewRecord> GetAllLinkPreview()
        {
            List<LinkPreviewRecord> lstLinks = null;
            string query = @"SELECT *
                             FROM [LinkPreview]";
            try
            {
                using (EntityManager<LinkPreviewRecord> entityManager = new EntityManager<LinkPreviewRecord>(ConnectionBehavior.Direct))
                {
                    lstLinks = entityManager.ExecuteCommand<LinkPreviewRecord>(query).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
            }

            return lstLinks;
        }

        public static IList<LinkPreviewRecord> GetLinkPreviewByConversationId(int conversationId)
        {
            List<LinkPreviewRecord> lstLinks = null;
            if (conversationId <= 0)
            {
                return lstLinks;
            }

            // The subquery collects the Id of every Message in the conversation, and previews are
            // matched to it through their MessageId.
            string query = @"SELECT * 
                            FROM [LinkPreview]
                            WHERE MessageId IN (SELECT Id 
                                                FROM [Message] 
                                                WHERE ConversationId=?)";
            try
            {
                using (EntityManager<LinkPreviewRecord> entityManager = new EntityManager<LinkPreviewRecord>(ConnectionBehavior.Direct))
                {
                    lstLinks = entityManager.ExecuteCommand<LinkPreviewRecord>(query, conversationId).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
            }

            return lstLinks;
        }

        #endregion "Public methods"
    }
}
