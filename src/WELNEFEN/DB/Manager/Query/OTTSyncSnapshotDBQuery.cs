using DataBaseManagerUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// OTTSyncSnapshotDBQuery class is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only OTTSyncSnapshot
    /// </summary>
    public static class OTTSyncSnapshotDBQuery
    {
        /// <summary>
        /// GetOTTSyncSnapshot method is used to check OTTSyncSnapshot exist or not and to get max and min time
        /// </summary>
        /// <param name="OTTGroupId"></param>
        /// <param name="maxTime"></param>
        /// <param name="minTime"></param>
        /// <returns>true or false</returns>
        public static bool GetOTTSyncSnapshot(string OTTGroupId, out DateTimeOffset maxTime, out DateTimeOffset minTime)
        {
            bool status = false;
            // The out values default to the current time so they are always assigned. They hold
            // stored times only when the method returns true.
            maxTime = DateTimeOffset.Now;
            minTime = DateTimeOffset.Now;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            string SQLiteQuery = SqliteLinqQuery.OTTSyncSnapshotTable.Where(i => i.OTTGroupId == OTTGroupId).ToString();
            IList<OTTSyncSnapshot> SyncSnapshots = SqliteDataAccess.Query<OTTSyncSnapshot>(SQLiteQuery);
            // Only the first matching snapshot is read. Any further rows for the same OTTGroupId
            // are ignored.
            if (SyncSnapshots != null && SyncSnapshots.Count() > 0)
            {
                status = true;
                maxTime = SyncSnapshots[0].MaxTime;
                minTime = SyncSnapshots[0].MinTime;
            }
            return status;
        }

        /// <summary>
        /// IsOTTSyncSnapshotExistsByOTTGroupId method is used to check whether OTTSyncSnapshot exist by OTTgroupId or not
        /// </summary>
        /// <param name="OTTGroupId"></param>
        /// <returns>read status about exist or not</returns>
        public static bool IsOTTSyncSnapshotExistsByOTTGroupId(string OTTGroupId)
        {
            bool status = false;
            // The call overwrites these initial values and they are never read. Only the return
            // value decides the result.
            DateTimeOffset maxTime = DateTimeOffset.Now;
            DateTimeOffset minTime = DateTimeOffset.Now;
            if (GetOTTSyncSnapshot(OTTGroupId, out maxTime, out minTime))
            {
                status = true;
            }
            return status;
        }
    }
}
