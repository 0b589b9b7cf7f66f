/*
 * Writes OTTConfig entries to the database, storing a key's list of values as OTTConfigExtend rows
 * when the entry has no single value. SaveOTTConfig checks whether the key already exists and
 * sends the record to UpdateOTTConfig or the single-record InsertOTTConfig, while the list
 * overload inserts a batch. Each write runs inside RetryMethodOperation.RetryMethod with its own
 * connection and one transaction covering both tables, so extend rows and the main row commit or
 * roll back together. On an exception the transaction is rolled back and the error is logged and
 * rethrown. The entity managers and the connection are released in finally.
 */
using System;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// This class provide all DB operation related to the table named "[OTTConfig]"
    /// </summary>
    public sealed class OttConfigWriter
    {
        /// <summary>
        /// This method insert or update OTTConfig
        /// </summary>
        /// <param name="oTTConfig">oTTConfig</param>
        /// <returns>return 1 if Inserted, -1 if not Inserted successfully</returns>
        public static int SaveOTTConfig(OttConfigRecord oTTConfig)
        {
            // Stays -1 when the record is null; otherwise it takes whatever the chosen update or
            // insert path returns.
            int affectedRow = -1;
            if (oTTConfig == null)
            {
                return affectedRow;
            }

            // The existence check runs before, and outside, the write's transaction: a key that is
            // present is updated in place, and an absent one is inserted. Because the argument is
            // a single OttConfigRecord, the call below binds to the private single-record
            // overload, not the list one.
            if (OttConfigQuery.IsOTTConfigKeyExisits(oTTConfig.Key))
            {
                affectedRow = UpdateOTTConfig(oTTConfig);
            }
            else
            {
                affectedRow = InsertOTTConfig(oTTConfig);
            }

            return affectedRow;
        }

        /// <summary>
        /// This public method insert multiple record in "[OTTConfig]".
        /// </summary>
        /// <param name="ottConfigs">list of config items</param>
        /// <returns>return row count, affected by this operation.</returns>
        public static int InsertOTTConfig(IList<OttConfigRecord> ottConfigs)
        {

            int affectedRow = -1;

            // Unlike the single-record paths, a null or empty batch is rejected with an exception
            // instead of -1, and an empty list is also reported as ArgumentNullException.
            if (ottConfigs == null || ottConfigs.Count < 1)
            {
                throw new ArgumentNullException("ottConfigs");
            }

            affectedRow = RetryMethodOperation.RetryMethod(() =>
            {
                SQLiteConnection connection = null;
                EntityManager<OttConfigRecord> entity = null;
                EntityManager<OttConfigExtendRecord> entityExtend = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    // One transaction spans the whole batch, so a failure on any record undoes
                    // every record inserted before it.
                    connection.BeginTransaction();

                    // Starts true so that a batch whose entries all skip the list branch is judged
                    // only by its main-row inserts.
                    bool isInserted = true;

                    foreach (OttConfigRecord ottConfig in ottConfigs)
                    {
                        //insert multiple value config if exists.
                        if (string.IsNullOrWhiteSpace(ottConfig.Value) && ottConfig.IgnoreProp_ListOfValues != null && ottConfig.IgnoreProp_ListOfValues.Count > 0)
                        {
                            // A record takes the list path only when Value is null, empty or
                            // whitespace and the list has at least one item. Value is then set to
                            // an empty string on the caller's own record, and that change stays
                            // even if the transaction later rolls back.
                            ottConfig.Value = "";   // to empty the old single values
                            entityExtend = new EntityManager<OttConfigExtendRecord>(connection);
                            foreach (string multiValue in ottConfig.IgnoreProp_ListOfValues) // Read the value from ignored list only.
                            {
                                OttConfigExtendRecord ottConfigExtend = new OttConfigExtendRecord();
                                ottConfigExtend.Key = ottConfig.Key;
                                ottConfigExtend.Value = multiValue;
                                // Each list item becomes one extend row that shares the config's
                                // key; for example, key K with values a and b gives the rows (K,a)
                                // and (K,b).
                                isInserted = OttConfigExtendDbOperations.InsertOTTConfigExtend(ottConfigExtend, entityExtend);
                                if (!isInserted)
                                {
                                    break;
                                }
                            }
                            if (!isInserted)
                            {
                                // The inner break only leaves the value loop; this second break
                                // leaves the record loop, so no main row is written for a record
                                // whose list failed.
                                break;
                            }
                        }

                        //insert the config itself.
                        entity = new EntityManager<OttConfigRecord>(connection);
                        // Holds the row count of the latest insert, so after a successful commit
                        // the method returns the last record's count, not a total for the batch.
                        affectedRow = entity.Insert(ottConfig);
                        // An insert that reports fewer than one row marks the whole batch as
                        // failed.
                        if (affectedRow < 1)
                        {
                            isInserted = false;
                            break;
                        }
                    }
                    if (isInserted)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                        // Any failure, whether in an extend row or a main row, is reported as -1
                        // after the rollback.
                        affectedRow = -1;
                    }

                    return affectedRow;
                }
                catch (Exception ex)
                {
                    if (connection != null)
                    {
                        connection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                    // Rethrown after rollback and logging, so the exception reaches
                    // RetryMethodOperation.RetryMethod and the caller.
                    throw;
                }
                finally
                {
                    if (entity != null)
                    {
                        entity.Dispose();
                    }
                    if (entityExtend != null)
                    {
                        entityExtend.Dispose();
                    }
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }, 50);

            return affectedRow;
        }

        /// <summary>
        /// This private method insert OTTConfig.
        /// </summary>
        /// <param name="ottConfig">object of type OttConfigRecord</param>
        /// <returns>return -1 if not inserted successfully or > 1</returns>
        private static int InsertOTTConfig(OttConfigRecord ottConfig)
        {
            int affectedRow = -1;
            // A null record and, below, a blank key are rejected with -1 before any connection is
            // opened.
            if (ottConfig == null)
            {
                return affectedRow;
            }

            if (String.IsNullOrWhiteSpace(ottConfig.Key))
            {
                return affectedRow;
            }

            affectedRow = RetryMethodOperation.RetryMethod(() =>
            {
                if (String.IsNullOrEmpty(ottConfig.Key))
                {
                    return -1;
                }

                SQLiteConnection connection = null;
                EntityManager<OttConfigRecord> entity = null;
                EntityManager<OttConfigExtendRecord> entityExtend = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    // Uses the same list-path condition as the batch insert: extend rows are
                    // written first, then the main row is written with an empty Value.
                    if (string.IsNullOrWhiteSpace(ottConfig.Value) && ottConfig.IgnoreProp_ListOfValues != null && ottConfig.IgnoreProp_ListOfValues.Count > 0)
                    {
                        ottConfig.Value = "";   // to empty the old single values
                        entityExtend = new EntityManager<OttConfigExtendRecord>(connection);
                        foreach (string multiValue in ottConfig.IgnoreProp_ListOfValues)     // Read the value from ignored list only.
                        {
                            OttConfigExtendRecord ottConfigExtend = new OttConfigExtendRecord();
                            ottConfigExtend.Key = ottConfig.Key;
                            ottConfigExtend.Value = multiValue;
                            bool isInserted = OttConfigExtendDbOperations.InsertOTTConfigExtend(ottConfigExtend, entityExtend);
                            if (!isInserted)
                            {
                                // A failed extend insert undoes the whole write at once and
                                // returns -1 without touching the main table.
                                connection.Rollback();
                                return -1;
                            }
                        }
                    }

                    //For Normal Config Key/Value
                    entity = new EntityManager<OttConfigRecord>(connection);
                    affectedRow = entity.Insert(ottConfig);
                    // Commits only when the main insert reports at least one row. A zero result
                    // rolls back the extend rows written above and is returned as it is, 0 rather
                    // than -1.
                    if (affectedRow >= 1)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                    }

                    return affectedRow;
                }
                catch (Exception ex)
                {
                    if (connection != null)
                    {
                        connection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                    throw;
                }
                finally
                {
                    if (entity != null)
                    {
                        entity.Dispose();
                    }
                    if (entityExtend != null)
                    {
                        entityExtend.Dispose();
                    }
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }, 50);

            return affectedRow;
        }


        /// <summary>
        /// This private method update OTTConfig.
        /// </summary>
        /// <param name="ottConfig">object of type OttConfigRecord</param>
        /// <returns>return -1 if not updated successfully or > 1</returns>
        private static int UpdateOTTConfig(OttConfigRecord ottConfig)
        {
            int affectedRow = -1;
            // As in the insert path, a null record or blank key returns -1 before any connection
            // is opened.
            if (ottConfig == null)
            {
                return affectedRow;
            }

            if (String.IsNullOrWhiteSpace(ottConfig.Key))
            {
                return affectedRow;
            }

            affectedRow = RetryMethodOperation.RetryMethod(() =>
            {
                if (String.IsNullOrEmpty(ottConfig.Key))
                {
                    return -1;
                }

                SQLiteConnection connection = null;
                EntityManager<OttConfigRecord> entity = null;
                EntityManager<OttConfigExtendRecord> entityExtend = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    //For Updating as multiple values
                    if (string.IsNullOrWhiteSpace(ottConfig.Value) && ottConfig.IgnoreProp_ListOfValues != null && ottConfig.IgnoreProp_ListOfValues.Count > 0)
                    {
                        entityExtend = new EntityManager<OttConfigExtendRecord>(connection);
                        // Existing extend rows for the key are deleted before the new list is
                        // written, inside the same transaction, so the stored list is replaced
                        // rather than added to; the delete's result is not checked. When Value is
                        // non-empty this branch is skipped and any old extend rows remain.
                        OttConfigExtendDbOperations.DeleteOTTConfigExtendByKey(ottConfig.Key, entityExtend);

                        ottConfig.Value = "";
                        foreach (string multiValue in ottConfig.IgnoreProp_ListOfValues)
                        {
                            OttConfigExtendRecord ottConfigExtend = new OttConfigExtendRecord();
                            ottConfigExtend.Key = ottConfig.Key;
                            ottConfigExtend.Value = multiValue;
                            bool isInserted = OttConfigExtendDbOperations.InsertOTTConfigExtend(ottConfigExtend, entityExtend);
                            if (!isInserted) { connection.Rollback(); return -1; }
                        }
                    }

                    //For Updating as normal key/value
                    entity = new EntityManager<OttConfigRecord>(connection);
                    // On the list path the main row is updated with an empty Value, otherwise with
                    // the supplied single value. Commit needs at least one affected row, so an
                    // update that matches nothing also undoes the extend replacement above.
                    affectedRow = entity.Update(ottConfig);
                    if (affectedRow >= 1)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                    }

                    return affectedRow;
                }
                catch (Exception ex)
                {
                    if (connection != null)
                    {
                        connection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                    throw;
                }
                finally
                {
                    if (entity != null)
                    {
                        entity.Dispose();
                    }
                    if (entityExtend != null)
                    {
                        entityExtend.Dispose();
                    }
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }, 50);

            return affectedRow;
        }


        /// <summary>
        /// This public method delete all records from "[OTTConfig]".
        /// </summary>
        /// <returns>return count, affected by query</returns>
        public static int DeleteAllOTTConfig()
        {
            int affectedRow = -1;
            // Declared outside the lambda, so it is shared across retries and reassigned on each
            // attempt.
            bool isDeleted = false;

            affectedRow = RetryMethodOperation.RetryMethod(() =>
            {
                SQLiteConnection connection = null;
                EntityManager<OttConfigRecord> entity = null;
                EntityManager<OttConfigExtendRecord> entityExtend = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    //Extend Table OTTConfigExtend
                    entityExtend = new EntityManager<OttConfigExtendRecord>(connection);
                    // The extend table is cleared first; if that reports failure, the main table
                    // is left untouched and -1 is returned.
                    isDeleted = OttConfigExtendDbOperations.DeleteOTTConfigExtend(entityExtend);
                    if (!isDeleted)
                    {
                        connection.Rollback();
                        return -1;
                    }

                    //For Normal Key/value
                    String sql = "DELETE FROM [OTTConfig];";
                    entity = new EntityManager<OttConfigRecord>(connection);
                    // Removes every main-table row; the returned count covers only this table, not
                    // the extend rows.
                    affectedRow = entity.ExecuteNonQuery(sql);

                    // Commits without checking the count, so a table that is already empty still
                    // commits and returns 0.
                    connection.Commit();
                    return affectedRow;
                }
                catch (Exception ex)
                {
                    if (connection != null)
                    {
                        connection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                    throw;
                }
                finally
                {
                    if (entity != null)
                    {
                        entity.Dispose();
                    }
                    if (entityExtend != null)
                    {
                        entityExtend.Dispose();
                    }
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }, 50);

            return affectedRow;
        }
    }
}
