using DataBaseManagerUtilities;
using System;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static Logging.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// OTTSyncSnapshotDBOperation class is used to provide methods to write or update or remove CRUD operations
    /// related to only OTTSyncSnapshotDBOperation
    /// </summary>
    public static class OTTSyncSnapshotDBOperation
    {
        /// <summary>
        /// SaveOTTSyncSnapshot method is used to Save OTT SyncSnapshot
        /// </summary>
        /// <param name="OTTGroupId"></param>
        /// <param name="MaxTime"></param>
        /// <param name="MinTime"></param>
        /// <returns>True or False</returns>
        public static bool SaveOTTSyncSnapshot(string OTTGroupId, DateTimeOffset MaxTime, DateTimeOffset MinTime)
        {
            // Stays false unless Save reports SUCCESS_CODE.
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // A snapshot holds the group id together with both time bounds, so each save writes
            // all three at once.
            OTTSyncSnapshot oTTSyncSnapshot = new OTTSyncSnapshot { OTTGroupId = OTTGroupId, MaxTime = MaxTime, MinTime = MinTime };
            int ResultValue = SqliteDataAccess.Save<OTTSyncSnapshot>(oTTSyncSnapshot);
            // Any result other than SUCCESS_CODE leaves status false, so callers see a plain true
            // or false.
            if (ResultValue == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }
    }
}
