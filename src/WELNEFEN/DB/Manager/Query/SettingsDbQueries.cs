/*
 * Looks up one setting value by key, returning an empty string for a blank key or when the read
 * fails.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed partial class SettingsDbQueries
    {
        /// <summary>
        /// Reads through GetSettingValueFromDB inside RetryMethodOperation.RetryMethod. A
        /// SQLiteException that escapes it yields an empty string without logging. Any other
        /// exception is logged and leaves the empty-string default in place.
        /// </summary>
        public static string GetSettingValueByKey([In]string key)
        {
            string settingValue = string.Empty;

            if (string.IsNullOrWhiteSpace(key))
            {
                return settingValue;
            }

            try
            {
                settingValue = RetryMethodOperation.RetryMethod(() =>
                {
                    return SettingsDbQueries.GetSettingValueFromDB(key);
                });
            }
            catch (SQLiteException)
            {
                settingValue = string.Empty;
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
            }

            return settingValue;
        }
    }
}
