/*
 * Writes rows of the BackupStoreCheckPoint table through EntityManager. One method inserts a whole
 * record, four methods update a single column, and one updates all four progress columns together.
 * Each update builds a parameterised UPDATE whose "?" placeholders are filled in order from a
 * parallel parameter list. The update runs only when the record's StoreConversationId is not
 * blank, so that column picks the row. Every method returns -1 for a null record and 0 when the
 * statement is skipped or throws; exceptions are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class BackupStoreCheckPointOperations
    {
        /// <summary>
        /// Returns whatever EntityManager.Insert returns for the record. A failure is logged and
        /// leaves the result at 0, so callers can tell a null argument (-1) from a failed insert
        /// (0).
        /// </summary>
        public static Int32 InsertBackupStoreCheckPoint(BackupStoreCheckPointRecord backupStoreCheckPoint)
        {
            if (backupStoreCheckPoint == null) return -1;
            Int32 retVal = 0;
            try
            {
                // The EntityManager is created for this call only and disposed by the using block
                // once the insert finishes.
                using (EntityManager<BackupStoreCheckPointRecord> entity = new EntityManager<BackupStoreCheckPointRecord>())
                {
                    retVal = entity.Insert(backupStoreCheckPoint);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
            }
            return retVal;
        }

        /// <summary>
        /// Sets only LastRecordedMessageId for the row whose StoreConversationId matches the
        /// record's. The other checkpoint columns in that row keep their stored values.
        /// </summary>
        public static Int32 UpdateBackupStoreCheckPointByLastRecordedMessageId(BackupStoreCheckPointRecord backupStoreCheckPoint)
        {
            if (backupStoreCheckPoint == null) return -1;
            StringBuilder query = new StringBuilder();
            List<Object> paramList = new List<Object>();
            Int32 retVal = 0;
            query.Append("UPDATE [BackupStoreCheckPoint]");
            query.Append(" SET ");
            query.Append(" [LastRecordedMessageId]=? ");
            // Placeholders are positional, so parameters are added in the same order: the SET
            // value first, then StoreConversationId.
            paramList.Add(backupStoreCheckPoint.LastRecordedMessageId);

            // Example: StoreConversationId "conv-1" yields "UPDATE [BackupStoreCheckPoint] SET
            // [LastRecordedMessageId]=?  WHERE StoreConversationId=? " with two parameters. A
            // null, empty or whitespace id adds no WHERE clause.
            if (!String.IsNullOrWhiteSpace(backupStoreCheckPoint.StoreConversationId))
            {
                query.Append(" WHERE StoreConversationId=? ");
                paramList.Add(backupStoreCheckPoint.StoreConversationId);
            }

            string updateQuery = query.ToString();
            // Without a WHERE clause the statement would change every row in the table. It is
            // therefore skipped, and the method returns 0 without creating an EntityManager.
            if (!String.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE"))
            {
                try
                {
                    using (EntityManager<BackupStoreCheckPointRecord> entity = new EntityManager<BackupStoreCheckPointRecord>())
                    {
                        // The result is whatever ExecuteNonQuery returns for this statement. An
                        // exception is logged and the result stays 0.
                        retVal = entity.ExecuteNonQuery(updateQuery, paramList.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Follows the same pattern as the LastRecordedMessageId update but writes only
        /// IsInitialBackupDone for the matching StoreConversationId.
        /// </summary>
        public static Int32 UpdateBackupStoreCheckPointByIsInitialBackupDone(BackupStoreCheckPointRecord backupStoreCheckPoint)
        {
            if (backupStoreCheckPoint == null) return -1;
            StringBuilder query = new StringBuilder();
            List<Object> paramList = new List<Object>();
            Int32 retVal = 0;
            query.Append("UPDATE [BackupStoreCheckPoint]");
            query.Append(" SET ");
            query.Append(" [IsInitialBackupDone]=? ");
            paramList.Add(backupStoreCheckPoint.IsInitialBackupDone);

            if (!String.IsNullOrWhiteSpace(backupStoreCheckPoint.StoreConversationId))
            {
                query.Append(" WHERE StoreConversationId=? ");
                paramList.Add(backupStoreCheckPoint.StoreConversationId);
            }

            string updateQuery = query.ToString();
            if (!String.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE"))
            {
                try
                {
                    using (EntityManager<BackupStoreCheckPointRecord> entity = new EntityManager<BackupStoreCheckPointRecord>())
                    {
                        retVal = entity.ExecuteNonQuery(updateQuery, paramList.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes only IsUIDMappingDone for the matching StoreConversationId. It uses the same -1
        /// and 0 return rules and the same skip when the id is blank.
        /// </summary>
        public static Int32 UpdateBackupStoreCheckPointByIsUIDMappingDone(BackupStoreCheckPointRecord backupStoreCheckPoint)
        {
            if (backupStoreCheckPoint == null) return -1;
            StringBuilder query = new StringBuilder();
            List<Object> paramList = new List<Object>();
            Int32 retVal = 0;
            query.Append("UPDATE [BackupStoreCheckPoint]");
            query.Append(" SET ");
            query.Append(" [IsUIDMappingDone]=? ");
            paramList.Add(backupStoreCheckPoint.IsUIDMappingDone);

            if (!String.IsNullOrWhiteSpace(backupStoreCheckPoint.StoreConversationId))
            {
                query.Append(" WHERE StoreConversationId=? ");
                paramList.Add(backupStoreCheckPoint.StoreConversationId);
            }

            string updateQuery = query.ToString();
            if (!String.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE"))
            {
                try
                {
                    using (EntityManager<BackupStoreCheckPointRecord> entity = new EntityManager<BackupStoreCheckPointRecord>())
                    {
                        retVal = entity.ExecuteNonQuery(updateQuery, paramList.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes only IsBackupDone for the matching StoreConversationId and leaves the other
        /// columns as stored.
        /// </summary>
        public static Int32 UpdateBackupStoreCheckPointByIsBackupDone(BackupStoreCheckPointRecord backupStoreCheckPoint)
        {
            if (backupStoreCheckPoint == null) return -1;
            StringBuilder query = new StringBuilder();
            List<Object> paramList = new List<Object>();
            Int32 retVal = 0;
            query.Append("UPDATE [BackupStoreCheckPoint]");
            query.Append(" SET ");
            query.Append(" [IsBackupDone]=? ");
            paramList.Add(backupStoreCheckPoint.IsBackupDone);

            if (!String.IsNullOrWhiteSpace(backupStoreCheckPoint.StoreConversationId))
            {
                query.Append(" WHERE StoreConversationId=? ");
                paramList.Add(backupStoreCheckPoint.StoreConversationId);
            }

            string updateQuery = query.ToString();
            if (!String.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE"))
            {
                try
                {
                    using (EntityManager<BackupStoreCheckPointRecord> entity = new EntityManager<BackupStoreCheckPointRecord>())
                    {
                        retVal = entity.ExecuteNonQuery(updateQuery, paramList.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                }
            }
            return retVal;
        }


        /// <summary>
        /// Public entry point. It passes null for the shared EntityManager, so the update runs on
        /// an EntityManager created just for this call.
        /// </summary>
        public static Int32 UpdateBackupStoreCheckPoint(BackupStoreCheckPointRecord backupStoreCheckPoint)
        {
            return UpdateBackupStoreCheckPoint(backupStoreCheckPoint, null);
        }

        /// <summary>
        /// Writes LastRecordedMessageId, IsInitialBackupDone, IsBackupDone and IsUIDMappingDone in
        /// one statement, so all four fields of the record overwrite the stored row, not just the
        /// ones that changed. A non-null existingEntity lets the statement run on an EntityManager
        /// the caller already holds.
        /// </summary>
        internal static Int32 UpdateBackupStoreCheckPoint(BackupStoreCheckPointRecord backupStoreCheckPoint, EntityManager<BackupStoreCheckPointRecord> existingEntity)
        {
            if (backupStoreCheckPoint == null) return -1;
            StringBuilder query = new StringBuilder();
            List<Object> paramList = new List<Object>();
            bool isDataModified = false;
            Int32 retVal = 0;
            query.Append("UPDATE [BackupStoreCheckPoint]");
            query.Append(" SET ");
            query.Append(" [LastRecordedMessageId]=? ");
            paramList.Add(backupStoreCheckPoint.LastRecordedMessageId);
            isDataModified = true;
            // Commas separate the SET assignments. The four values go into paramList in the same
            // order as their placeholders, and StoreConversationId, when present, becomes the
            // fifth parameter.
            query.Append(",");
            query.Append(" [IsInitialBackupDone]=? ");
            paramList.Add(backupStoreCheckPoint.IsInitialBackupDone);
            query.Append(",");
            query.Append(" [IsBackupDone]=? ");
            paramList.Add(backupStoreCheckPoint.IsBackupDone);
            query.Append(",");
            query.Append(" [IsUIDMappingDone]=? ");
            paramList.Add(backupStoreCheckPoint.IsUIDMappingDone);

            if (!String.IsNullOrWhiteSpace(backupStoreCheckPoint.StoreConversationId))
            {
                query.Append(" WHERE StoreConversationId=? ");
                paramList.Add(backupStoreCheckPoint.StoreConversationId);
            }

            string updateQuery = query.ToString();
            // As in the single-column updates, a blank StoreConversationId means no WHERE clause,
            // so the update is skipped and 0 is returned.
            if (!String.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE") && isDataModified)
            {
                try
                {
                    // The caller's EntityManager is used but not disposed here, because it is not
                    // wrapped in a using block; its lifetime stays with the caller.
                    if (existingEntity != null)
                    {
                        retVal = existingEntity.ExecuteNonQuery(updateQuery, paramList.ToArray());
                    }
                    else
                    {
                        // With no shared EntityManager, a new one is created for this single
                        // statement and disposed right after it.
                        using (EntityManager<BackupStoreCheckPointRecord> entity = new EntityManager<BackupStoreCheckPointRecord>())
                        {
                            retVal = entity.ExecuteNonQuery(updateQuery, paramList.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
                }
            }
            return retVal;
        }
    }
}
