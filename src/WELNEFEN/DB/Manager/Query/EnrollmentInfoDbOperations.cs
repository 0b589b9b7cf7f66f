/*
 * Writes enrollment data: one public method inserts an enrollment record together with its device
 * records in a single transaction, and three internal helpers insert, refresh UpdatedOn or delete
 * by OTTProfileId. The helpers share one pattern. When the caller passes an EntityManager they run
 * on it, so the statement joins that manager's connection and any transaction on it. When it is
 * null they open and dispose their own manager. Every method logs an exception through DBLogger
 * and rethrows it.
 */
using System;
using System.Runtime.InteropServices;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class EnrollmentInfoDbOperations
    {
        /// <summary>
        /// Inserts the devices first, each through DevicesDBOperation.InsertDevice on one shared
        /// device manager, and inserts the enrollment row only after that, all on one connection
        /// and one transaction. The whole body runs inside RetryMethodOperation.RetryMethod, and
        /// exceptions are rethrown into it after rollback.
        /// </summary>
        public static bool TransInsertEnrollmentInfo([In]EnrollmentInfoRecord enrollmentInfo)
        {
            return RetryMethodOperation.RetryMethod(() =>
            {
                // Stays false unless the enrollment insert succeeds and Commit runs, so a null
                // record returns false without opening a connection.
                bool isInserted = false;
                if (enrollmentInfo == null)
                {
                    return isInserted;
                }

                SQLiteConnection connection = null;
                EntityManager<EnrollmentInfoRecord> enrollmentEm = null;
                EntityManager<DeviceRecord> deviceEm = null;
                try
                {
                    connection = ConnectionManager.GetConnection();
                    // Both entity managers are built on this one connection, so device and
                    // enrollment inserts share the transaction and one Rollback undoes all of
                    // them.
                    connection.BeginTransaction();
                    bool isDeviceInserted = false;

                    if (enrollmentInfo.IgnoreProp_Devices != null)
                    {
                        deviceEm = new EntityManager<DeviceRecord>(connection);
                        foreach (DeviceRecord device in enrollmentInfo.IgnoreProp_Devices)
                        {
                            if (device != null)
                            {
                                isDeviceInserted = DevicesDBOperation.InsertDevice(device, deviceEm);
                                // The first device that fails rolls back the devices already
                                // inserted and returns false; the finally block still disposes the
                                // device manager.
                                if (!isDeviceInserted)
                                {
                                    connection.Rollback();
                                    connection.Close();
                                    DBLogger.Log.LogMessage("Transaction Rolling Back - InsertDevice Failed!! at TransInsertEnrollmentInfo()", LoggerType.WARNING, false);
                                    return isInserted;
                                }
                            }
                        }
                    }

                    // Any device failure has already returned, so this flag is true only if at
                    // least one non-null device was inserted. With a null device list, or one
                    // holding only nulls, the enrollment row is not inserted and false is
                    // returned.
                    if (isDeviceInserted)
                    {
                        enrollmentEm = new EntityManager<EnrollmentInfoRecord>(connection);
                        // A positive insert count commits devices and enrollment together; zero or
                        // less rolls both back.
                        if (enrollmentEm.Insert(enrollmentInfo) > 0)
                        {
                            isInserted = true;
                            connection.Commit();
                        }
                        else
                        {
                            isInserted = false;
                            connection.Rollback();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The connection is null only if GetConnection itself threw, and then there is
                    // nothing to roll back.
                    if (connection != null)
                    {
                        connection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                    throw;
                }
                finally
                {
                    if (enrollmentEm != null)
                    {
                        enrollmentEm.Dispose();
                    }
                    if (deviceEm != null)
                    {
                        deviceEm.Dispose();
                    }
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
                return isInserted;
            });
        }
        /// <summary>
        /// Returns true once Insert returns without throwing; the insert count is not checked, so
        /// the method either yields true or throws.
        /// </summary>
        internal static bool InsertEnrollmentInfo(EnrollmentInfoRecord enrollmentInfo, EntityManager<EnrollmentInfoRecord> exitingEntity)
        {
            bool isInserted = false;
            try
            {

                if (exitingEntity == null)
                {
                    using (EntityManager<EnrollmentInfoRecord> em = new EntityManager<EnrollmentInfoRecord>())
                    {
                        em.Insert(enrollmentInfo);
                        isInserted = true;
                        return isInserted;
                    }
                }

                //using the passed entity manager object to execute the query 
                exitingEntity.Insert(enrollmentInfo);
                isInserted = true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                throw;
            }
            return isInserted;
        }
        /// <summary>
        /// Binds UpdatedOn first and OTTProfileId second, matching the placeholders. Returns true
        /// only if at least one row changed, so an unknown id gives false.
        /// </summary>
        internal static bool UpdateEnrollmentInfoById(DateTimeOffset updatedOn, string oTTProfileId, EntityManager<EnrollmentInfoRecord> exitingEntity)
        {
            bool isUpdated = false;
            string strSql = @"UPDATE [EnrollmentInfo] SET [UpdatedOn] = ? WHERE OTTProfileId=?;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<EnrollmentInfoRecord> em = new EntityManager<EnrollmentInfoRecord>())
                    {
                        if (em.ExecuteNonQuery(strSql, new object[] { updatedOn, oTTProfileId }) > 0)
                        {
                            isUpdated = true;
                        }
                        return isUpdated;
                    }
                }

                //using the passed entity manager object to execute the query
                if (exitingEntity.ExecuteNonQuery(strSql, new object[] { updatedOn, oTTProfileId }) > 0)
                {
                    isUpdated = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                isUpdated = false;
                throw;
            }
            return isUpdated;
        }
        /// <summary>
        /// Returns true whenever the statement runs, even if no row matched the id.
        /// </summary>
        internal static bool DeleteEnrollmentInfoByOTTProfileId(string oTTProfileId, EntityManager<EnrollmentInfoRecord> exitingEntity)
        {
            bool isDeleted = false;
            string strSql = @"DELETE FROM [EnrollmentInfo] WHERE OTTProfileId=? ;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<EnrollmentInfoRecord> em = new EntityManager<EnrollmentInfoRecord>())
                    {
                        em.ExecuteNonQuery(strSql, new object[] { oTTProfileId });
                        isDeleted = true;
                        return isDeleted;
                    }
                }

                //using the passed entity manager object to execute the query
                exitingEntity.ExecuteNonQuery(strSql, new object[] { oTTProfileId });
                isDeleted = true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                throw;
            }
            return isDeleted;
        }

    }
}
