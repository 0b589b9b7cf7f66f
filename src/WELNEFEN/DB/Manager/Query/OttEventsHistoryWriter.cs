/*
 * Inserts and prunes rows of the OTTEventsHistory table, each call opening its own separate
 * connection through an EntityManager that the using block disposes.
 */
using System;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public static class OttEventsHistoryWriter
    {
        /// <summary>
        /// This public method insert a record in "[OTTEventsHistory]".
        /// </summary>
        /// <param name="ottEventsHistory">DB.Manager.Tables.OttEventsHistoryRecord</param>
        public static Boolean InsertOTTEventsHistory(OttEventsHistoryRecord ottEventsHistory)
        {            
            // Becomes true as soon as Insert returns without throwing; its row count is not
            // checked. Any exception is logged and rethrown, so the method either returns true or
            // throws.
            Boolean isInserted = false;
            try
            {
                using (EntityManager<OttEventsHistoryRecord> entity = new EntityManager<OttEventsHistoryRecord>(ConnectionBehavior.SeparateConnection))
                {
                    entity.Insert(ottEventsHistory);
                    isInserted = true;
                }                
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }

            return isInserted;
        }

        /// <summary>
        /// This method is used to delete all event history record before last number.
        /// </summary>
        /// <param name="Id">delete event history up to and including this Id</param>
        public static Boolean DeleteOTTEventHistory(int Id)
        {
            Boolean isDeleted = false;
            // Removes every history row whose Id is at or below the given value; for example, Id
            // 10 deletes rows 1 through 10. The Id is bound as a parameter.
            String sqlNonQuery = "DELETE FROM [OTTEventsHistory] WHERE Id <= ?";
            
            try
            {
                using (EntityManager<OttEventsHistoryRecord> ottEventsHistoryEntity = new EntityManager<OttEventsHistoryRecord>(ConnectionBehavior.SeparateConnection))
                {
                    // Reports true only when at least one row was deleted; a bound that matches no
                    // rows returns false, not an error.
                    if (ottEventsHistoryEntity.ExecuteNonQuery(sqlNonQuery, Id) > 0)
                    {
                        isDeleted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }

            return isDeleted;
        }
    }
}
