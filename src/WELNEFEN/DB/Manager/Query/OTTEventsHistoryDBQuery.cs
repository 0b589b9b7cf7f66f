using DataBaseManagerUtilities;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    ///  OTTEventsHistoryDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only OTTEventsHistory
    /// </summary>
    public static class OTTEventsHistoryDBQuery
    {
        /// <summary>
        /// GetAllOTTEventHistory method is used to get all the OTTEventsHistory
        /// </summary>
        /// <returns>List of OTTEventsHistory</returns>
        public static IList<OTTEventsHistory> GetAllOTTEventHistory()
        {
            Logging.Log.Debug("GetAllOTTEventHistory");
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The table query has no filter, ordering or limit, so every history row is read.
            string FetchAllOTTEventHistoryQuery = SqliteLinqQuery.OTTEventsHistoryTable.ToString();
            // The whole table is loaded into one list in a single call.
            return SqliteDataAccess.Query<OTTEventsHistory>(FetchAllOTTEventHistoryQuery);
        }
    }
}
