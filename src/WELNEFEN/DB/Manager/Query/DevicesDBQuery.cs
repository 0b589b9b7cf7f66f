/*
 * Reads DeviceRecord rows from the Device table, either all of them or those for one OTTProfileId.
 * Each call opens and disposes its own EntityManager, and logs then rethrows any exception.
 */
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using System;
using System.Linq;
using WELNEFEN.Global.Common.Data;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class DevicesDBQuery
    {

        /// <summary>
        /// Get lis of Devices. 
        /// </summary>
        public static IList<DeviceRecord> GetDevices()
        {
            IList<DeviceRecord> _deviceList = null;
            try
            {
                using (EntityManager<DeviceRecord> deviceManager = new EntityManager<DeviceRecord>())
                {
                    // ToList enumerates the rows inside the using block, before the manager is
                    // disposed, so the returned List holds its own copy of the records.
                    _deviceList = deviceManager.GetAll().ToList();
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                throw;
            }
            // The initial null is never returned: either the list is assigned or the exception
            // propagates.
            return _deviceList;
        }

        public static IList<DeviceRecord> GetDeviceByOTTProfileId(string oTTProfileId)
        {
            IList<DeviceRecord> _deviceList = null;
            // A single ? placeholder binds oTTProfileId, and the result is a list holding every
            // matching row.
            string query = "SELECT * FROM [Device] WHERE OTTProfileId=? ;";
            try
            {
                using (EntityManager<DeviceRecord> deviceManager = new EntityManager<DeviceRecord>())
                {
                    _deviceList = deviceManager.ExecuteCommand<DeviceRecord>(query, oTTProfileId);
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                throw;
            }
            return _deviceList;
        }
    }
}
