/*
 * Reads the LinkQueue table, running each query on its own Default-behaviour manager. The list
 * queries log errors and return null, and also return null for a non-positive message id, so
 * callers must handle null as well as an empty list. IsLinkQueueExist instead runs inside
 * RetryMethodOperation.RetryMethod and rethrows whatever reaches it after logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class LinkQueueQuery
    {
        public static IList<LinkQueueRecord>? GetAllLinkQueue()
        {
            List<LinkQueueRecord>? linkQueueList = null;

            string strQueryCMD = @"SELECT *
                             FROM [LinkQueue]";
            try
            {
                using (EntityManager<LinkQueueRecord> manager = new EntityManager<LinkQueueRecord>(ConnectionBehavior.Default))
                {
                    // ToList materializes every queued row before the manager is disposed.
                    linkQueueList = manager.ExecuteCommand<LinkQueueRecord>(strQueryCMD).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return linkQueueList;
        }

        public static IList<LinkQueueRecord>? GetAllLinkQueueByMessageId(int messageId)
        {
            List<LinkQueueRecord>? linkQueueList = null;
            // Message ids of zero or less return null, not an empty list.
            if (messageId <= 0)
            {
                return linkQueueList; 
            }

            string strQueryCMD = @"SELECT *
                             FROM [LinkQueue]
                             WHERE MessageId=?";
            try
            {
                using (EntityManager<LinkQueueRecord> manager = new EntityManager<LinkQueueRecord>(ConnectionBehavior.Default))
                {
                    linkQueueList = manager.ExecuteCommand<LinkQueueRecord>(strQueryCMD, messageId).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return linkQueueList;
        }

        public static IList<LinkQueueRecord>? GetLast_N_LinkQueues(int lastNIndex)
        {
            List<LinkQueueRecord>? linkQueuesList = null;

            // Newest first by Id: with Ids 1 to 10 and lastNIndex 3, the result is 10, 9, 8. In
            // SQLite a negative LIMIT places no limit, so such a value returns every row.
            string strQueryCMD = @"SELECT * FROM [LinkQueue]
                                ORDER BY Id Desc LIMIT ?";
            try
            {
                using (EntityManager<LinkQueueRecord> manager = new EntityManager<LinkQueueRecord>(ConnectionBehavior.Default))
                {
                    linkQueuesList = manager.ExecuteCommand<LinkQueueRecord>(strQueryCMD,lastNIndex).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return linkQueuesList;
        }

        public static bool IsLinkQueueExist(int messageId, string linkText)
        {
            bool nRet = false;
            // Non-positive message ids return false without querying.
            if (messageId <= 0)
            {
                return nRet;
            }
            try
            {
                nRet = RetryMethodOperation.RetryMethod(() =>
                {
                    bool nRetVal = false;
                    // The CASE column puts rows whose LinkText equals linkText first, so even when
                    // a message has more than 50 queued links a match falls inside the LIMIT 50
                    // window. Parameters bind in order: linkText for the CASE, then messageId for
                    // WHERE.
                    string strQueryCMD = @"SELECT *, (CASE WHEN LinkText == ? THEN 1 ELSE 0 END) AS 'bLinkTextMatches'
                                        FROM [LinkQueue]
                                        WHERE MessageId=?
                                        ORDER BY bLinkTextMatches Desc
                                        LIMIT 50";
                    using (EntityManager<LinkQueueRecord> manager = new EntityManager<LinkQueueRecord>(ConnectionBehavior.Default))
                    {

                        var lstResult = manager.ExecuteCommand<LinkQueueRecord>(strQueryCMD, linkText, messageId);
                        if (lstResult is null)
                        {
                            return nRetVal;
                        }
                        else
                        {
                            // The exact match is confirmed again in memory. For message 7 with
                            // links "a" and "b", asking for "b" sorts that row first and returns
                            // true, while asking for "c" returns false.
                            var matchCount = lstResult.Where(x => x.LinkText == linkText).Count();
                            return matchCount > 0 ? true : false;
                        }

                    }
                }, 50, 0);


            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                throw;
            }

            return nRet;
        }
    }
}
