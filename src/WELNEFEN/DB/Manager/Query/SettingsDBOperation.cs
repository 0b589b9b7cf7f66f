/*
 * Thin write wrappers for the Settings table. Each method opens its own SqliteDataAccess on
 * LocalConstants.DB_NAME and passes the object to the matching generic wrapper call. It returns
 * that call's int code unchanged, so callers compare it with DataBaseManagerConstants themselves.
 */
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// SettingsDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only Settings
    /// </summary>
    public sealed class SettingsDBOperation
    {
        /// <summary>
        /// No null check or transaction is applied here, so the outcome depends entirely on the
        /// wrapper's Save.
        /// </summary>
        public static int SaveSettings(Settings settings)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            return SqliteDataAccess.Save<Settings>(settings);
        }

        public static int UpdateSettings(Settings settings)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            return SqliteDataAccess.Update<Settings>(settings);
        }

        public static int InsertSettings(Settings settings)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            return SqliteDataAccess.Insert<Settings>(settings);
        }

        /// <summary>
        /// Each method builds a separate data-access instance, so consecutive calls never share a
        /// transaction.
        /// </summary>
        public static int DeleteSettings(Settings settings)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            return SqliteDataAccess.Delete<Settings>(settings);
        }
    }
}
