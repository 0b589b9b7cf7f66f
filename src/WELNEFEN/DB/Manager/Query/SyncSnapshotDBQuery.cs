using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;
using WELNEFEN.Global.Utility;


namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// SyncSnapshotDBQuery class is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only SyncSnapshot
    /// </summary>
    public static class SyncSnapshotDBQuery
    {
        /// <summary>
        /// GetSyncSnapshot method is used to get MinUID and MaxUID
        /// </summary>
        /// <param name="conversationID"></param>
        /// <param name="maxUID"></param>
        /// <param name="minUID"></param>
        /// <returns>true or false</returns>
        public static bool GetSyncSnapshot(string conversationID, out int maxUID, out int minUID)
        {
            // Returns false when the conversation has no snapshot, and both outputs then stay 0.
            // If several rows share the id, the first row's values are used.
            bool status = false;
            maxUID = 0;
            minUID = 0;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The LINQ builder renders the filter as SQL text, which is then run against
            // LocalConstants.DB_NAME.
            string SQLiteQuery = SqliteLinqQuery.SyncSnapshotTable.Where(i => i.ConversationId == conversationID).ToString();
            IList<SyncSnapshot> SyncSnapshots = SqliteDataAccess.Query<SyncSnapshot>(SQLiteQuery);
            if (SyncSnapshots != null && SyncSnapshots.Count() > 0)
            {
                status = true;
                maxUID = SyncSnapshots[0].MaxUID;
                minUID = SyncSnapshots[0].MinUID;
            }
            return status;
        }

        /// <summary>
        /// IsSyncSnapshotExists method is used to check whether SyncSnapshot exist or not
        /// </summary>
        /// <param name="ConversationID"></param>
        /// <returns>read status about exist or not</returns>
        public static bool IsSyncSnapshotExists(string ConversationID)
        {
            bool status = false;
            int MaxUid;
            int MinUid;
            // Existence means GetSyncSnapshot found a row. The UID values it returns are
            // discarded.
            if (GetSyncSnapshot(ConversationID, out MaxUid, out MinUid))
            {
                status = true;
            }
            return status;
        }
    }
}
