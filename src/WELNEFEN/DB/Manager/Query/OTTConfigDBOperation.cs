using System.Collections.Generic;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// OTTConfigDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only OTTConfig
    /// </summary>
    public sealed class OTTConfigDBOperation
    {
        /// <summary>
        /// DeleteAllOTTConfig method is used to delete all OTTConfigs
        /// </summary>
        /// <returns>return status for success or failure transaction</returns>
        public static int DeleteAllOTTConfig()
        {
            // Removes every OTTConfig row, not only the rows of one key. The wrapper's status code
            // is returned unchanged.
            WELNEFEN.DB.SQLiteWrapper.SqliteDataAccess SqliteDataAccess = new WELNEFEN.DB.SQLiteWrapper.SqliteDataAccess(LocalConstants.DB_NAME);
            return SqliteDataAccess.DeleteAll<OTTConfig>();
        }

        /// <summary>
        /// InsertOTTConfig method is used to Save OTTConfigs
        /// </summary>
        /// <param name="ottConfigs"> List of OTT config objects</param>
        /// <returns>return status for success or failure transaction</returns>
        public static int InsertOTTConfig(IList<OTTConfig> ottConfigs)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The whole list goes to the wrapper in one call, so the caller gets one status for
            // the list and none per item.
            return SqliteDataAccess.Insert(ottConfigs);
        }

        /// <summary>
        /// SaveOTTConfig method is used to save one OTTConfig
        /// </summary>
        /// <param name="oTTConfig">oTTConfig object</param>
        /// <returns> returns status for success or failure transaction</returns>
        public static int SaveOTTConfig(OTTConfig oTTConfig)
        {
            // Takes a single object, unlike InsertOTTConfig, which takes a list.
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            return SqliteDataAccess.Save<OTTConfig>(oTTConfig);
        }
    }
}
