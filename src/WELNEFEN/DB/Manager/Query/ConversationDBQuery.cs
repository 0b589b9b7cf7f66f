using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Reads the [Conversation] table. The flag includeDeleting also returns the conversations that are being deleted.
    /// </summary>
    public static class ConversationDBQuery
    {
        /// <summary>
        /// Excludes conversations that are being deleted.
        /// </summary>
        public static ConversationRecord GetConversationByConversationId(int conversationId)
        {
            return GetConversationByConversationId(conversationId, false);
        }

        public static ConversationRecord GetConversationByConversationId(int conversationId, bool includeDeleting)
        {
            // Returns null when nothing matches. Rows are ordered by [Id], so among duplicates the
            // lowest Id is returned.
            return GetConversations("[Id] = ?", includeDeleting, conversationId).FirstOrDefault();
        }

        public static ConversationRecord GetConversationByMessageId(int messageId)
        {
            // Always includes deleting conversations. Returns null if the message or its
            // conversation does not exist.
            return GetConversations("[Id] = (SELECT [ConversationId] FROM [Message] WHERE [Id] = ?)", true, messageId).FirstOrDefault();
        }

        public static ConversationRecord GetConversationByOTTGroupId(string oTTGroupId, bool includeDeleting)
        {
            return GetConversations("[OTTGroupId] = ?", includeDeleting, oTTGroupId).FirstOrDefault();
        }

        public static ConversationRecord GetConversationByDisplayConversationId(string displayConversationId, bool includeDeleting)
        {
            return GetConversationListByDisplayConversationId(displayConversationId, includeDeleting).FirstOrDefault();
        }

        public static IList<ConversationRecord> GetConversationListByDisplayConversationId(string displayConversationId, bool includeDeleting)
        {
            return GetConversations("[DisplayConversationId] = ?", includeDeleting, displayConversationId);
        }

        public static int GetConversationIdByDisplayConversationId(string displayConversationId)
        {
            ConversationRecord conversation = GetConversationByDisplayConversationId(displayConversationId, false);
            // 0 means not found, or only a deleting conversation matched.
            return conversation == null ? 0 : conversation.Id;
        }

        public static IList<int> GetListOfMuteOrUnMuteWELNEFENConversationIds(bool isMute)
        {
            return GetConversations("[IsMute] = ?", false, isMute).Select(conversation => conversation.Id).ToList();
        }

        public static int TotalUnReadCount()
        {
            using (EntityManager<ConversationRecord> manager = new EntityManager<ConversationRecord>(ConnectionBehavior.NonExclusive))
            {
                // IFNULL turns the NULL sum over no rows into 0. There is no catch here, so
                // exceptions reach the caller.
                return manager.ExecuteScalar<int>("SELECT IFNULL(SUM([UnreadCount]), 0) FROM [Conversation] WHERE [IsDeleting] = 0");
            }
        }

        /// <summary>
        /// The condition is spliced into the SQL and must hold exactly one ? bound to value. The
        /// IsDeleting filter is ANDed after it, so a condition using OR needs its own parentheses.
        /// </summary>
        private static IList<ConversationRecord> GetConversations(string condition, bool includeDeleting, object value)
        {
            try
            {
                using (EntityManager<ConversationRecord> manager = new EntityManager<ConversationRecord>(ConnectionBehavior.NonExclusive))
                {
                    return manager.ExecuteCommand("SELECT * FROM [Conversation] WHERE " + condition + (includeDeleting ? "" : " AND [IsDeleting] = 0") + " ORDER BY [Id]", value);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                // Rethrown after logging, so callers see the failure rather than an empty result.
                throw;
            }
        }
    }
}
