using System;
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
    /// ThemeRecipientDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only ThemeRecipient
    /// </summary>
    public sealed class ThemeRecipientDBQuery
    {
        /// <summary>
        /// GetAllThemeRecipients method is used to get all ThemeRecipients
        /// </summary>
        /// <returns>List object</returns>
        public static IList<ThemeRecipient> GetAllThemeRecipients()
        {
            Log.Debug(" GetAllThemeRecipients");
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // No filter is applied, so this reads every row in the ThemeRecipient table.
            String FetchAllThemeRecipients = SqliteLinqQuery.ThemeRecipientTable.ToString();
            return SqliteDataAccess.Query<ThemeRecipient>(FetchAllThemeRecipients);
        }

        /// <summary>
        /// GetAllThemeRecipients method is used to get all ThemeRecipients
        /// </summary>
        /// <param name="ThemeId">ThemeId is a Theme Table Primary key</param>
        /// <returns>List object</returns>
        public static IList<ThemeRecipient> GetAllThemeRecipients(int ThemeId)
        {
            // This overload narrows the same table read to one theme.
            Log.Debug(" GetAllThemeRecipients");
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // ToString() renders the lambda filter into the SQL text that Query then runs.
            String FetchAllThemeRecipients = SqliteLinqQuery.ThemeRecipientTable.Where(i => i.ThemeId == ThemeId).ToString();
            return SqliteDataAccess.Query<ThemeRecipient>(FetchAllThemeRecipients);
        }


        /// <summary>
        /// GetThemeRecipientById method is used to get ThemeRecipient by themeRecipientId
        /// </summary>
        /// <param name="themeRecipientId">themeRecipientId is a primary key</param>
        /// <returns>ThemeRecipient object</returns>
        public static ThemeRecipient GetThemeRecipientById(int themeRecipientId)
        {
            Log.Debug(" GetThemeRecipientById");
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The filter is on the primary key, so at most one row is expected.
            String FetchThemeRecipientById = SqliteLinqQuery.ThemeRecipientTable.Where(i => i.ID == themeRecipientId).ToString();
            IList<ThemeRecipient> ThemeRecipientList = SqliteDataAccess.Query<ThemeRecipient>(FetchThemeRecipientById);

            ThemeRecipient themeRecipient = null;
            // A null or empty result gives null. If several rows came back, only the first is
            // returned.
            if (ThemeRecipientList != null && ThemeRecipientList.Count() > 0)
            {
                themeRecipient = ThemeRecipientList[0];
            }
            return themeRecipient;
        }
    }
}
