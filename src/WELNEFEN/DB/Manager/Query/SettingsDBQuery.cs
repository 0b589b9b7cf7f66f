using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// SettingsDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only Settings
    /// </summary>
    public sealed class SettingsDBQuery
    {
        /// <summary>
        ///  GetSettingValueByKey method is used to get value from DataBase based on key
        /// </summary>
        /// <param name="key"> key </param>
        /// <returns> value in string</returns>
        public static string GetSettingValueByKey(string key)
        {
            // Starts empty, so a missing key gives "" rather than null.
            string StringValue = "";
            Settings Settings = null;
            WELNEFEN.DB.SQLiteWrapper.SqliteDataAccess SqliteDataAccess = new WELNEFEN.DB.SQLiteWrapper.SqliteDataAccess(LocalConstants.DB_NAME);
            string sqlQuery = SqliteLinqQuery.SettingsTable.Where(i => i.STRINGKEY == key).ToString();
            List<Settings> SettinsgList = SqliteDataAccess.Query<Settings>(sqlQuery);
            if (SettinsgList != null)
            {
                if (SettinsgList.Count > 0)
                {
                    Settings = SettinsgList[0];
                    // VALUE is returned as stored, so a stored null still comes back as null.
                    StringValue = Settings.VALUE;
                }
            }
            return StringValue;
        }

        public static bool IsSettingsExisits(string key)
        {
            bool status = false;
            string SettingsValue = GetSettingValueByKey(key);
            // Null and empty both count as absent. A key stored with VALUE "" reports false, the
            // same as a key that was never written.
            if (SettingsValue != null)
            {
                if (SettingsValue.Length > 0)
                {
                    status = true;
                }
            }
            return status;
        }

        public static string GetInstalledAppVersion()
        {
            // These helpers return "" when the setting has never been written.
            return GetSettingValueByKey(DataBaseManagerConstants.Installed_App_Version);
        }

        public static string GetFeaturesSupported()
        {
            return GetSettingValueByKey(DataBaseManagerConstants.FeaturesSupported);
        }

        public static string GetIsLoginTokenEncrypted()
        {
            return GetSettingValueByKey(DataBaseManagerConstants.IsLoginTokenEncrypted);
        }
    }
}
