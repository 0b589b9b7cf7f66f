/*
 * Upserts the snapshot row for a conversation, which holds its highest and lowest UID. Like the
 * OTT variant, it checks SyncSnapshotDBQuery for an existing row to choose INSERT or UPDATE. It
 * can also run the statement on an EntityManager the caller supplies instead of opening its own.
 * Errors are logged and reported as false, not thrown.
 */
namespace WELNEFEN.DB.Manager.Query
{
    using System;
    using WELNEFEN.DB.SQLiteWrapper;
    using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
    using WELNEFEN.DB.Manager.Tables;
    using WELNEFEN.Global.Log;

    internal static class SyncSnapshotDbOperations
    {
        internal static Boolean SaveSyncSnapshot(String ConversationID, Int64 MaxUID, Int64 MinUID, EntityManager<EventQueueRecord> existingEntity)
        {
            Boolean isSave = false;
            String qry = "";
            bool isSyncSnapshotExist = SyncSnapshotDBQuery.IsSyncSnapshotExists(
                ConversationID);
            if (!isSyncSnapshotExist)
            {
                qry = "INSERT INTO [SyncSnapshot] ([ConversationID],[MaxUID],[MinUID]) " +
                        "Values (?,?,?)";
            }
            else
            {
                qry = "UPDATE [SyncSnapshot] SET [ConversationID] = ?, [MaxUID] = ?, [MinUID] = ? WHERE " +
                      "[ConversationID]=?;";
            }

            try
            {
                // A caller-supplied entity manager is used as is and is not disposed here, so its
                // lifetime stays with the caller; otherwise a new one is opened and disposed by
                // the using block.
                if (existingEntity != null)
                {
                    if (!isSyncSnapshotExist)
                    {
                        existingEntity.ExecuteNonQuery(qry,
                            ConversationID,
                            MaxUID,
                            MinUID);
                    }
                    else
                    {
                        // For the UPDATE, ConversationID is bound twice: first as the SET value
                        // and last for the WHERE placeholder.
                        existingEntity.ExecuteNonQuery(qry,
                            ConversationID,
                            MaxUID,
                            MinUID,
                            ConversationID);
                    }
                }
                else
                {
                    using (var entity = new EntityManager<SyncSnapshotRecord>(ConnectionBehavior.NewSharedConnection))
                    {
                        if (!isSyncSnapshotExist)
                        {
                            entity.ExecuteNonQuery(qry,
                                ConversationID,
                                MaxUID,
                                MinUID);
                        }
                        else
                        {
                            entity.ExecuteNonQuery(qry,
                                ConversationID,
                                MaxUID,
                                MinUID,
                                ConversationID);
                        }
                    }
                }
                // True here means only that no exception was thrown; the row count from
                // ExecuteNonQuery is ignored, so an UPDATE that touched no rows still reports
                // success.
                isSave = true;
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return isSave;
        }
    }
}
