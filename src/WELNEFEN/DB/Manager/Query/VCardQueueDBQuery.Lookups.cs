using System;
using System.Linq;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// VCardQueueDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only VCardQueue
    /// </summary>
    public sealed class VCardQueueDBQuery
    {
        /// <summary>
        /// IsVCardQueueExist method is used to check whether a VCardQueue exist with attachmentId and FullPath
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <param name="FullPath"></param>
        /// <returns>true or false</returns>
        public static bool IsVCardQueueExist(int attachmentId, string FullPath)
        {
            bool returnvalue = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // A match needs both FilePath and AttachmentId. Only Ids are fetched, because only the
            // count is used.
            string VCardQueueQuery = SqliteLinqQuery.VCardQueueTable.Where(i => i.FilePath == FullPath && i.AttachmentId == attachmentId).Select(i => i.Id).ToString();
            List<int> VCardQueueIdList = SqliteDataAccess.Query<int>(VCardQueueQuery);
            if (VCardQueueIdList.Count > 0)
            {
                returnvalue = true;
            }
            return returnvalue;
        }

        /// <summary>
        /// GetLast_N_VCardFromQueue method is used to get Last_N_VCardFromQueue
        /// </summary>
        /// <param name="lastNIndex">lastNIndex</param>
        /// <returns>List of VCardQueue object</returns>
        public static IList<VCardQueue> GetLast_N_VCardFromQueue(int lastNIndex)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Example: with Ids 1 to 10 and lastNIndex 3, the inner query takes 10, 9, 8 by
            // descending Id, and the outer query reorders them to 8, 9, 10. The result is the
            // newest N rows, oldest first.
            string VCardQueueQuery = SqliteLinqQuery.VCardQueueTable.OrderByDescending(i => i.Id).ToString();
            VCardQueueQuery = String.Concat("SELECT * FROM ( ", VCardQueueQuery);
            // In SQLite a negative LIMIT means no limit, so a negative lastNIndex returns every
            // row.
            VCardQueueQuery = String.Concat(VCardQueueQuery, string.Format(" LIMIT {0}", lastNIndex));
            VCardQueueQuery = String.Concat(VCardQueueQuery, " ) AS A ORDER BY Id ASC");
            return SqliteDataAccess.Query<VCardQueue>(VCardQueueQuery);
        }
    }
}
