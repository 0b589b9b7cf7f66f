/*
 * Lists the distinct message ids that still have rows in AttachmentTemp, each of which can be
 * passed to AttachmentTempOperations.DeleteAttachmentForMessageId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Class AttachmentTempQuery
    /// </summary>
    public static class AttachmentTempQuery
    {
        /// <summary>
        /// Gets the distinct message ids of the temporary attachments.
        /// </summary>
        /// <returns>IList{int}.</returns>

        public static IList<int> GetAttachment()
        {
            IList<int> lstOfAttachments = new List<int>();
            string selectQuery = "SELECT DISTINCT MessageId From AttachmentTemp";
            try
            {
                using (EntityManager<AttachmentTempRecord> manager = new EntityManager<AttachmentTempRecord>())
                {
                    // Each result row is mapped to AttachmentTempRecord and only MessageId is
                    // kept; on any error the empty list created above is returned.
                    lstOfAttachments = manager.ExecuteCommand<AttachmentTempRecord>(selectQuery).Select(e => e.MessageId).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex, LoggerType.ERROR, true, "", "", 0);
            }
            return lstOfAttachments;


        }

    }
}
