/*
 * Tracks which conversations have changes, keeping one ConversationsChangesHistory row per
 * ConversationId. Callers can also read the rows back or clear the whole table. Before inserting,
 * the operations class asks the query class whether that id already has a row, and it inserts only
 * when none is found. Repeated calls for the same conversation therefore leave a single row.
 */
using System;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class ConversationsChangesHistoryOperations
    {
        /// <summary>
        /// Returns true when the conversation already has a row or a new row was inserted. Returns
        /// false for a null record, a ConversationId of 0, an insert that reports no row, or a
        /// logged exception.
        /// </summary>
        public static bool InsertConversationsChangesHistory(ConversationsChangesHistoryRecord conversationsChangesHistory)
        {
            bool retVal = false;
            try
            {
                if (conversationsChangesHistory == null || conversationsChangesHistory.ConversationId == 0) return false;

                // IsConversationExist logs its own errors and answers false, so a failed lookup
                // falls through to an insert attempt.
                if (ConversationsChangesHistoryQueries.IsConversationExist(conversationsChangesHistory.ConversationId)) { retVal = true; }
                else
                {
                    using (EntityManager<ConversationsChangesHistoryRecord> entity = new EntityManager<ConversationsChangesHistoryRecord>())
                    {
                        if (entity.Insert(conversationsChangesHistory) > 0)
                        {
                            retVal = true;
                        }
                    }
                }
            }
            catch (Exception expn)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + expn.ToString(), Global.Log.LoggerType.Error, true);
            }
            return retVal;
        }

        /// <summary>
        /// Delete ConversationsChangesHistory
        /// </summary>
        public static bool DeleteAllConversationsChangesHistory()
        {
            bool isChangesCommited = false;
            string deleteQuery = "DELETE FROM [ConversationsChangesHistory];";

            using (EntityManager<ConversationsChangesHistoryRecord> entity = new EntityManager<ConversationsChangesHistoryRecord>())
            {
                // The method returns true once the DELETE has run, whatever number of rows it
                // removed. There is no catch here, so an exception from the statement reaches the
                // caller instead of being logged.
                entity.ExecuteNonQuery(deleteQuery);
                isChangesCommited = true;
            }
            return isChangesCommited;
        }
    }

    public sealed class ConversationsChangesHistoryQueries
    {
        /// <summary>
        /// Reads every row of the table. If the query throws, the error is logged and the empty
        /// list created up front is returned.
        /// </summary>
        public static IList<ConversationsChangesHistoryRecord> GetConversationsChangesHistory()
        {
            List<ConversationsChangesHistoryRecord> listChatInfo = new List<ConversationsChangesHistoryRecord>();
            try
            {
                string sQuery = "SELECT * FROM ConversationsChangesHistory";
                using (EntityManager<ConversationsChangesHistoryRecord> entity = new EntityManager<ConversationsChangesHistoryRecord>())
                {
                    listChatInfo = entity.ExecuteCommand<ConversationsChangesHistoryRecord>(sQuery);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
            }
            return listChatInfo;
        }

        /// <summary>
        /// Returns true only when the SELECT for the given ConversationId returns a non-null list
        /// with at least one row. A null list, an empty list or a logged exception all give false.
        /// </summary>
        internal static bool IsConversationExist(int conversationId)
        {
            bool isExist = false;
            try
            {
                string sQuery = "SELECT * FROM ConversationsChangesHistory WHERE ConversationId = ?";
                using (EntityManager<ConversationsChangesHistoryRecord> entity = new EntityManager<ConversationsChangesHistoryRecord>())
                {
                    List<ConversationsChangesHistoryRecord> listConversationIf = entity.ExecuteCommand<ConversationsChangesHistoryRecord>(sQuery, conversationId);
                    if (listConversationIf != null && listConversationIf.Count > 0)
                    {
                        isExist = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
            }
            return isExist;
        }
    }
}
