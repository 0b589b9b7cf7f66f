/*
 * Reads enrollment data. One method returns every EnrollmentInfo row. The other takes the first
 * row from the same read and attaches that profile's devices through DevicesDBQuery. Errors are
 * logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class EnrollmentInfoDbQueries
    {
        public static IList<EnrollmentInfoRecord> GetEnrollmentInfo()
        {
            IList<EnrollmentInfoRecord> einfo = null;

            try
            {
                using (EntityManager<EnrollmentInfoRecord> einfoEM = new EntityManager<EnrollmentInfoRecord>())
                {
                    einfo = einfoEM.GetAll().ToList<EnrollmentInfoRecord>();
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
                throw;
            }
            return einfo;
        }
        /// <summary>
        /// Returns null when the table is empty. Devices are loaded after the enrollment manager is
        /// disposed, using the chosen row's OTTProfileId, and are stored in IgnoreProp_Devices.
        /// </summary>
        public static EnrollmentInfoRecord GetEnrollmentInfoWithDevices()
        {
            EnrollmentInfoRecord einfo = null;

            try
            {
                using (EntityManager<EnrollmentInfoRecord> einfoEM = new EntityManager<EnrollmentInfoRecord>())
                {
                    einfo = einfoEM.GetAll().FirstOrDefault<EnrollmentInfoRecord>();
                }
                if(einfo != null)
                {
                    einfo.IgnoreProp_Devices = DevicesDBQuery.GetDeviceByOTTProfileId(einfo.OTTProfileId);
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
                throw;
            }
            return einfo;
        }
    }
}
