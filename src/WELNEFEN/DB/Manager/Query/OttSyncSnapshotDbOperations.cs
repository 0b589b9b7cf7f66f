/*
 * Upserts the single snapshot row kept per OTT group id, which holds a maximum and a minimum
 * timestamp. It first asks OTTSyncSnapshotDBQuery whether a row exists for the id, then picks an
 * INSERT or an UPDATE and binds matching parameters. The statement runs on a fresh
 * shared-connection EntityManager. Unlike the sibling save methods, a database error here is
 * logged and then rethrown rather than turned into false.
 */
namespace WELNEFEN.DB.Manager.Query
{
    using System;
    using WELNEFEN.DB.SQLiteWrapper;
    using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
    using WELNEFEN.DB.Manager.Tables;
    using WELNEFEN.Global.Log;
    using WELNEFEN.Global.Common.Data;

    internal static class OttSyncSnapshotDbOperations
    {
        public static Boolean SaveOTTSyncSnapshot(String OTTGroupId, DateTimeOffset MaxTime, DateTimeOffset MinTime)
        {
            Boolean isSave = false;
            String qry = String.Empty;
            int rowAffectted = -1;
            // The existence check runs before the try and outside it, so an exception from this
            // call is not logged by this method. The choice between INSERT and UPDATE rests on the
            // state read here.
            bool isOTTSyncSnapshotExist = OTTSyncSnapshotDBQuery.IsOTTSyncSnapshotExistsByOTTGroupId(
                OTTGroupId);
            if (!isOTTSyncSnapshotExist)
            {
                qry = "INSERT INTO [OTTSyncSnapshot] ([OTTGroupId],[MaxTime],[MinTime]) " + "Values (?,?,?)";
            }
            else
            {
                qry = "UPDATE [OTTSyncSnapshot] SET [OTTGroupId] = ? , [MaxTime] = ?, [MinTime] = ? WHERE " +
                      "[OTTGroupId]=?;";
            }

            try
            {
                using (var entity = new EntityManager<OttSyncSnapshotRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    if (!isOTTSyncSnapshotExist)
                    {
                        rowAffectted = entity.ExecuteNonQuery(qry,
                            OTTGroupId,
                            MaxTime,
                            MinTime);
                    }
                    else
                    {
                        // The UPDATE binds four values: the three new column values, then
                        // OTTGroupId again for the WHERE clause, so the argument order must follow
                        // the placeholders.
                        rowAffectted = entity.ExecuteNonQuery(qry,
                            OTTGroupId,
                            MaxTime,
                            MinTime,
                            OTTGroupId);
                    }
                }
                // Success means at least one row was reported as affected; an UPDATE that matches
                // no row yields 0 and so returns false.
                if (rowAffectted >= 1)
                {
                    isSave = true;
                }
                else
                {
                    isSave = false;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                // The rethrow keeps the original stack trace, so callers see the failure instead
                // of receiving false for a database error.
                throw;
            }
            return isSave;
        }
    }
}
