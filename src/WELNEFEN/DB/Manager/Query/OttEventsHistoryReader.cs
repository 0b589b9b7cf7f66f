using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// This class provide all DB operation related to the table named "[OTTEventsHistory]"
    /// </summary>
    public static class OttEventsHistoryReader
    {
        /// <summary>
        /// GetAllOTTEventHistory
        /// </summary>
        /// <returns>return list of OTT event history.</returns>
        public static IList<OttEventsHistoryRecord> GetAllOTTEventHistory()
        {            
            List<OttEventsHistoryRecord> ottEventsHistoryList = null;
            try
            {
                // Each call opens its own connection, released when the entity is disposed.
                using (EntityManager<OttEventsHistoryRecord> entity = new EntityManager<OttEventsHistoryRecord>(ConnectionBehavior.SeparateConnection))
                {
                    // ToList reads every row while the entity is still open. The result is never
                    // null, but may be empty.
                    ottEventsHistoryList = entity.GetAll().ToList();
                }

            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }

            return ottEventsHistoryList;
        }        
    }
}
