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
    /// ThemeDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only Theme
    /// </summary>
    public sealed class ThemeDBQuery
    {
        /// <summary>
        /// GetAllThemes method is used to get all Themes
        /// </summary>
        /// <returns>List(Theme)</returns>
        public static IList<Theme> GetAllThemes()
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // No filter is applied, so this returns every row of Theme.
            String FetchAllThemes = SqliteLinqQuery.ThemeTable.ToString();
            return SqliteDataAccess.Query<Theme>(FetchAllThemes);
        }

        /// <summary>
        /// GetThemeById method is used to get Theme by themeId
        /// </summary>
        /// <param name="themeId">themeId from database</param>
        /// <returns>Theme object</returns>
        public static Theme GetThemeById(int themeId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            String FetchThemeById = SqliteLinqQuery.ThemeTable.Where(i => i.ID == themeId).ToString();
            IList<Theme> ThemeList = SqliteDataAccess.Query<Theme>(FetchThemeById);

            Theme theme = null;
            // Null when no theme has this id.
            if (ThemeList != null && ThemeList.Count() > 0)
            {
                theme = ThemeList[0];
            }
            return theme;
        }

        /// <summary>
        /// GetThemeByName method is use to get Theme by themeName
        /// </summary>
        /// <param name="themeName"></param>
        /// <returns>Theme object</returns>
        public static Theme GetThemeByName(string themeName)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Names are not checked for uniqueness here. When several themes share a name, the
            // first row returned is used.
            String FetchThemeById = SqliteLinqQuery.ThemeTable.Where(i => i.Name == themeName).ToString();
            IList<Theme> ThemeList = SqliteDataAccess.Query<Theme>(FetchThemeById);

            Theme theme = null;
            if (ThemeList != null && ThemeList.Count() > 0)
            {
                theme = ThemeList[0];
            }
            return theme;
        }

        /// <summary>
        /// IsThemeExists method is use to check whether a Theme exist with themeName or not
        /// </summary>
        /// <param name="themeName"></param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool IsThemeExists(string themeName)
        {
            Theme theme = GetThemeByName(themeName);
            // A theme whose stored Name is empty counts as not existing.
            if (theme != null && theme.Name.Length > 0) return true;
            else return false;
        }
    }
}
