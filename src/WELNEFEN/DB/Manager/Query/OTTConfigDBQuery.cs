using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// OTTConfigDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only OTTConfig
    /// </summary>
    public sealed class OTTConfigDBQuery
    {
        /// <summary>
        ///  GetOTTConfigValueByKey method is used to get value from DataBase based on key
        /// </summary>
        /// <param name="key"> key </param>
        /// <returns> OTTConfig object</returns>
        public static OTTConfig GetOTTConfigValueByKey(string key)
        {
            OTTConfig oTTConfig = null;
            WELNEFEN.DB.SQLiteWrapper.SqliteDataAccess SqliteDataAccess = new WELNEFEN.DB.SQLiteWrapper.SqliteDataAccess(LocalConstants.DB_NAME);
            // Matches STRINGKEY exactly. If several rows share a key, only the first one returned
            // is used.
            string sqlQuery = SqliteLinqQuery.OTTConfigTable.Where(i => i.STRINGKEY == key).ToString();
            List<OTTConfig> OTTConfigList = SqliteDataAccess.Query<OTTConfig>(sqlQuery);
            // A null list and an empty list both give null, so callers see a single "not found"
            // result.
            if (OTTConfigList != null)
            {
                if (OTTConfigList.Count > 0)
                {
                    oTTConfig = OTTConfigList[0];
                }
            }
            return oTTConfig;
        }

        /// <summary>
        /// IsOTTConfigKeyExisits method is used to check key is exisit or not
        /// </summary>
        /// <param name="key">key is OTTConfig name</param>
        /// <returns>bool true or false</returns>
        public static bool IsOTTConfigKeyExisits(string key)
        {
            // A key exists if any row matches it, whatever its value.
            // SettingsDBQuery.IsSettingsExisits also needs a non-empty value.
            OTTConfig oTTConfig = GetOTTConfigValueByKey(key);
            if (oTTConfig != null) return true;
            else return false;
        }

    }
}
