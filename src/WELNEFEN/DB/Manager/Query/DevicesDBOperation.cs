/*
 * Runs write statements against the Device table through EntityManager<DeviceRecord>: inserting a
 * record, setting FailedAttempts or LoginToken, and deleting the rows for one OTTProfileId or all
 * rows. The internal methods take an optional existing manager. When it is null they open their
 * own in a using block and dispose it. Otherwise they run on the caller's manager and leave its
 * disposal to the caller, so several calls can share one manager. Every method logs any exception
 * through DBLogger and rethrows it.
 */
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Utility;
using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class DevicesDBOperation
    {
        /// <summary>
        /// Insert device info into database. 
        /// </summary>
        internal static bool InsertDevice(DeviceRecord device, EntityManager<DeviceRecord> exitingEntity)
        {
            // Once the try block is entered, the method either returns true or throws, because the
            // catch always rethrows.
            bool result = false;
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<DeviceRecord> deviceManager = new EntityManager<DeviceRecord>())
                    {
                        deviceManager.Insert(device);
                        result = true;
                    }
                }
                else
                {
                    exitingEntity.Insert(device);
                    result = true;
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                // A bare throw passes the logged exception on to the caller with its original
                // stack trace intact.
                throw;
            }
            return result;
        }

        /// <summary>
        ///  Update FailedAttempt into database.
        /// </summary>
        internal static bool UpdateFailedAttemptByOTTProfileId(int failedAttempts, string oTTProfileId, EntityManager<DeviceRecord> exitingEntity)
        {
            bool result = false;
            // The placeholders bind by position, so failedAttempts fills the first ? and
            // oTTProfileId the second. Every Device row with that profile id receives the same
            // count.
            string query = "UPDATE [Device] SET [FailedAttempts] = ? WHERE OTTProfileId=?;";
            try
            {
                if(exitingEntity == null)
                {
                    using (EntityManager<DeviceRecord> deviceManager = new EntityManager<DeviceRecord>())
                    {
                        // The result is true only when ExecuteNonQuery returns more than zero. A
                        // zero return gives false rather than an exception.
                        result = (deviceManager.ExecuteNonQuery(query, failedAttempts, oTTProfileId) > 0);
                    }
                }
                else
                {
                    result = (exitingEntity.ExecuteNonQuery(query, failedAttempts, oTTProfileId) > 0);
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                result = false;
                throw;
            }
            return result;
        }

        /// <summary>
        /// Unlike the internal methods, this one always opens and disposes its own manager.
        /// newLoginToken is passed before deviceID to match the order of the ? placeholders.
        /// </summary>
        public static bool UpdateLoginTokenByDeviceID(string deviceID, string newLoginToken)
        {
            bool result = false;
            string query = "UPDATE [Device] SET [LoginToken] = ? WHERE DeviceId=?;";
            try
            {
                using (EntityManager<DeviceRecord> deviceManager = new EntityManager<DeviceRecord>())
                {
                    // result stays false when ExecuteNonQuery returns zero.
                    if (deviceManager.ExecuteNonQuery(query, newLoginToken, deviceID) > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                throw;
            }
            return result;
        }



        /// <summary>
        ///Delete device based on OTTProfileId.
        /// </summary>
        internal static bool DeleteDevicesByOTTProfileId(string oTTProfileId, EntityManager<DeviceRecord> exitingEntity)
        {
            bool result = false;
            // Deletes every row for the profile id. The value returned by ExecuteNonQuery is
            // ignored, so true comes back even when nothing was deleted.
            string query = "DELETE FROM [Device] WHERE OTTProfileId=? ;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<DeviceRecord> deviceManager = new EntityManager<DeviceRecord>())
                    {
                        deviceManager.ExecuteNonQuery(query, oTTProfileId);
                        result = true;
                    }
                }
                else
                {
                    exitingEntity.ExecuteNonQuery(query, oTTProfileId);
                    result = true;
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                throw;
            }
            return result;
        }

        public static bool DeleteAllDevice()
        {
            bool result = false;
            // Without a WHERE clause this clears the whole Device table. Like the profile delete,
            // it reports true whenever the statement ran without throwing.
            string query = "DELETE FROM [Device] ;";
            try
            {
                using (EntityManager<DeviceRecord> deviceManager = new EntityManager<DeviceRecord>())
                {
                    deviceManager.ExecuteNonQuery(query);
                    result = true;
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                throw;
            }
            return result;
        }
    }
}
