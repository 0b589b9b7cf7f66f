/*
 * Stores key/value settings. SaveSettings works as an upsert: it asks SettingsDbQueries whether
 * the key exists, then calls UpdateSettings or InsertSettings. Input the methods reject returns
 * -1. Insert, Update and Delete log exceptions without rethrowing, so -1 also stands for a failed
 * database call; otherwise the result is the EntityManager call's return value.
 */
using System;
using System.Runtime.InteropServices;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class SettingsDbOperations
    {
         /// <summary>
         /// A null record returns -1 before any lookup; otherwise the result is whatever the chosen
         /// insert or update returns.
         /// </summary>
         public static int SaveSettings([In]SettingsRecord settings)
         {
            int retVal = -1;
            if (settings == null)
            {
                return retVal;
            }


            if (SettingsDbQueries.IsSettingsExisits(settings.Key)){
                retVal = SettingsDbOperations.UpdateSettings( settings);
            }
            else
            {
                retVal = SettingsDbOperations.InsertSettings( settings);
            }
            return retVal;
        }

        public static int InsertSettings([In]SettingsRecord settings)
        {
            int result = -1;
            if (settings == null)
            {
                return result;
            }
            // A record is rejected only when both Key and Value are blank. A blank Value with a
            // usable Key is stored as an empty string, so Value "  " is saved as "".
            if (String.IsNullOrWhiteSpace(settings.Key) && String.IsNullOrWhiteSpace(settings.Value))
            {
                return result;
            }

            try
            {
                if (String.IsNullOrWhiteSpace(settings.Value))
                {
                    settings.Value = "";
                }
                using (EntityManager<SettingsRecord> db = new EntityManager<SettingsRecord>())
                {
                    result = db.Insert(settings);
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);

            }
            return result;
        }

        /// <summary>
        /// Requires a non-blank Key. Returns db.Update's result, or -1 when the call throws.
        /// </summary>
        public static int UpdateSettings([In]SettingsRecord settings)
        {
            int result = -1;
            if (settings == null)
            {
                return result;
            }
            if (String.IsNullOrWhiteSpace(settings.Key))
            {
                return result;
            }
            try
            {
                using (EntityManager<SettingsRecord> db = new EntityManager<SettingsRecord>())
                {
                    result = db.Update(settings);
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);

            }
            return result;
        }

        /// <summary>
        /// Uses the same guards as UpdateSettings and returns db.Delete's result, or -1.
        /// </summary>
        public static int DeleteSettings([In]SettingsRecord settings)
        {
            int result = -1;
            if (settings == null)
            {
                return result;
            }
            if (String.IsNullOrWhiteSpace(settings.Key))
            {
                return result;
            }
            try
            {
                using (EntityManager<SettingsRecord> db = new EntityManager<SettingsRecord>())
                {
                    result = db.Delete(settings);
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
            }
            return result;
        }
    }
}
