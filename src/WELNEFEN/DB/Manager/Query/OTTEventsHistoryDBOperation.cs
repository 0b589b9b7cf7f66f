using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// OTTEventsHistoryDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only OTTEventsHistory
    /// </summary>
    public static class OTTEventsHistoryDBOperation
    {
        /// <summary>
        /// DeleteOTTEventHistory method is used to Delete OTT Event History based on id
        /// </summary>
        /// <param name="Id">Id is a Primary key of OTTEventsHistory</param>
        /// <returns>Delete Status </returns>
        public static bool DeleteOTTEventHistory(int Id)
        {
            Logging.Log.Debug("DeleteOTTEventHistory");
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The ID filter limits the generated DELETE to the row with this primary key.
            string DeleteOTTEventHistoryQuery = SqliteLinqQuery.OTTEventsHistoryTable.Where(I => I.ID == Id).Delete().ToString();
            SqliteDataAccess.ExecuteDMLQuery(DeleteOTTEventHistoryQuery);
            // ExecuteDMLQuery's outcome is not inspected, so true comes back whenever that call
            // returns.
            return true;
        }

        /// <summary>
        /// InsertOTTEventsHistory method is used to InsertOTT Events HistoryTask
        /// </summary>
        /// <param name="ottEventsHistory">ottEventsHistory object</param>
        /// <returns>Insert status</returns>
        public static bool InsertOTTEventsHistory(OTTEventsHistory ottEventsHistory)
        {
            Logging.Log.Debug("InsertOTTEventsHistory");
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Only SUCCESS_CODE from Insert counts as success; any other result code makes this
            // return false.
            return SqliteDataAccess.Insert(ottEventsHistory) == DataBaseManagerConstants.SUCCESS_CODE;
        }
    }
}
