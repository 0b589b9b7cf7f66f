using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using Logging;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// ThemeDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only Theme
    /// </summary>
    public sealed class ThemeDBOperation
    {
        /// <summary>
        /// InsertTheme method is used to insert a Theme into database
        /// </summary>
        /// <param name="theme">Theme object</param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool InsertTheme(Theme theme)
        {
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            int result = (SqliteDataAccess.Insert<Theme>(theme));

            // Any result other than exactly SUCCESS_CODE is reported as failure. Each method opens
            // its own SqliteDataAccess.
            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        /// UpdateTheme method is used to update a Theme
        /// </summary>
        /// <param name="theme">Theme object</param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool UpdateTheme(Theme theme)
        {
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            int result = (SqliteDataAccess.Update<Theme>(theme));

            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        /// SaveTheme method is used to Save a Theme into database
        /// </summary>
        /// <param name="theme">Theme object</param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool SaveTheme(Theme theme)
        {
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The choice between insert and update is left to SqliteDataAccess.Save; this method
            // only maps its result code.
            int result = (SqliteDataAccess.Save<Theme>(theme));

            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        ///DeleteTheme method is used to delete a Theme from database
        /// </summary>
        /// <param name="theme">Theme object</param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool DeleteTheme(Theme theme)
        {
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            int result = (SqliteDataAccess.Delete<Theme>(theme));

            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }
    }
}
