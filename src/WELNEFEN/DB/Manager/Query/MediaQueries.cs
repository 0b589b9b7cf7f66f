/*
 * Reads WELNEFENMedia rows through EntityManager on the default shared connection. One method
 * fetches a single row by its primary key, and the other fetches every row that matches a
 * notification id and attachment type. Both use parameterized SELECT statements, and both log any
 * exception and rethrow it rather than swallowing it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Common.Enums;
using System.Runtime.InteropServices;

namespace WELNEFEN.DB.Manager.Query
{
    internal static class MediaQueries
    {
        /// <summary>
        /// Get WELNEFENMedia by Id
        /// </summary>
        /// <param name="Id">type of int</param>
        /// <returns>returns a WELNEFENMedia</returns>
        public static WelnefenMediaRecord GetWELNEFENMediaById([In] int Id)
        {
            WelnefenMediaRecord WELNEFENMedia = null;
            // Ids below 1 throw before any query runs, so 0 and negative ids never reach the
            // database.
            if (Id < 1)
            {
                throw new ArgumentOutOfRangeException("WELNEFENMedia", "WELNEFENMedia Id should be greater than zero");
            }
            String strQuery = @"SELECT *
                                FROM [WELNEFENMedia]
                                WHERE Id=?";
            try
            {
                using (var mngr = new EntityManager<WelnefenMediaRecord>(ConnectionBehavior.DefaultSharedConnection))
                {
                    // The Id is bound to the "?" placeholder, and when the query returns no rows
                    // the method returns null.
                    List<WelnefenMediaRecord> lstWELNEFENMedia = mngr.ExecuteCommand<WelnefenMediaRecord>(strQuery, new object[] { Id });
                    if (lstWELNEFENMedia != null && lstWELNEFENMedia.Count > 0)
                    {
                        // Only the first matching row is returned. Id is the filter column, so at
                        // most one row is expected.
                        WELNEFENMedia = lstWELNEFENMedia.FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                // The exception is rethrown after logging, so callers never get the null default
                // when the query itself fails.
                throw;
            }
            return WELNEFENMedia;
        }


        /// <summary>
        /// Get the list of WELNEFENMedia by NotificationId
        /// </summary>
        /// <param name="notificationId">type of string</param>
        /// <param name="attachmentType">type of AttachmentType</param>
        /// <returns>returns a list of WELNEFENMedia</returns>
        public static IList<WelnefenMediaRecord> GetWELNEFENMediaByNotificationId([In] String notificationId, [In] AttachmentType attachmentType)
        {
            List<WelnefenMediaRecord> lstWELNEFENMedia = new List<WelnefenMediaRecord>();
            try
            {
                String strQuery = @"SELECT *
                                        FROM [WELNEFENMedia] 
                                        WHERE [NotificationId] = ? AND [AttachmentType] = ?";
                using (var mngr = new EntityManager<WelnefenMediaRecord>(ConnectionBehavior.DefaultSharedConnection))
                {
                    // Both values are bound in the order of their placeholders: notificationId
                    // first, then attachmentType.
                    lstWELNEFENMedia = mngr.ExecuteCommand<WelnefenMediaRecord>(strQuery, new object[] { notificationId, attachmentType });
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                // Because the exception is rethrown, the empty list set up at the start is
                // returned only if ExecuteCommand returns without throwing.
                throw;
            }
            return lstWELNEFENMedia;
        }
    }
}
