using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using Logging;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// ThemeRecipientDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only ThemeRecipient
    /// </summary>
    public sealed class ThemeRecipientDBOperation
    {
        /// <summary>
        /// InsertThemeRecipient method is used to insert a ThemeRecipient into database
        /// </summary>
        /// <param name="themeRecipient">ThemeRecipient object</param>
        /// <returns>true or false</returns>
        public static bool InsertThemeRecipient(ThemeRecipient themeRecipient)
        {
            Log.Debug("InsertThemeRecipient");
            bool status = false;
            // Each call builds its own SqliteDataAccess on LocalConstants.DB_NAME, so nothing is
            // held between calls. There is no try/catch in this class, so exceptions from the data
            // access reach the caller.
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            int result = (SqliteDataAccess.Insert<ThemeRecipient>(themeRecipient));

            // Only an exact SUCCESS_CODE maps to true. Any other result becomes false, and the
            // code itself is not passed back.
            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        /// UpdateThemeRecipient method is used to update a ThemeRecipient
        /// </summary>
        /// <param name="themeRecipient">ThemeRecipient object</param>
        /// <returns>true or false</returns>
        public static bool UpdateThemeRecipient(ThemeRecipient themeRecipient)
        {
            Log.Debug("UpdateThemeRecipient");
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            int result = (SqliteDataAccess.Update<ThemeRecipient>(themeRecipient));

            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        /// SaveThemeRecipient method is used to save a ThemeRecipient into database
        /// </summary>
        /// <param name="themeRecipient"></param>
        /// <returns>true or false</returns>
        public static bool SaveThemeRecipient(ThemeRecipient themeRecipient)
        {
            Log.Debug("SaveThemeRecipient");
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Whether this inserts or updates is left to SqliteDataAccess.Save. Unlike
            // InsertThemeRecipient and UpdateThemeRecipient, this method does not choose.
            int result = (SqliteDataAccess.Save<ThemeRecipient>(themeRecipient));

            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        /// SaveAllThemeRecipients method is used to Save all ThemeRecipients
        /// </summary>
        /// <param name="themeRecipients"> List of ThemeRecipient objects</param>
        /// <returns>true or false</returns>
        public static bool SaveAllThemeRecipients(IList<ThemeRecipient> themeRecipients)
        {
            Log.Debug("SaveAllThemeRecipients");
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The whole list goes through one call and comes back as one result code. A false
            // return does not say which item failed.
            int result = (SqliteDataAccess.Save(themeRecipients));

            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }

        /// <summary>
        /// DeleteThemeRecipient method is used to delete a ThemeRecipient from database
        /// </summary>
        /// <param name="themeRecipient"></param>
        /// <returns>true or false</returns>
        public static bool DeleteThemeRecipient(ThemeRecipient themeRecipient)
        {
            Log.Debug("DeleteThemeRecipient");
            bool status = false;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The caller only learns success or failure. The raw result from Delete is not
            // exposed.
            int result = (SqliteDataAccess.Delete<ThemeRecipient>(themeRecipient));

            if (result == DataBaseManagerConstants.SUCCESS_CODE)
            {
                status = true;
            }
            return status;
        }
    }
}
