/*
 * Reads Theme rows through short-lived shared-connection EntityManager instances. It offers an
 * existence test by name, a full listing and a lookup by name. Each method logs any database error
 * and falls back to a neutral result instead of throwing: false, an empty list or null.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
using WELNEFEN.DB.Manager.Tables;
using System.Collections.Generic;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Common.Data;

namespace WELNEFEN.DB.Manager.Query
{
    internal sealed class ThemeDbQueries
    {
        public static Boolean IsThemeExists(String themeName)
        {
            // Null or empty names return false without touching the database; a whitespace-only
            // name is still queried.
            if (String.IsNullOrEmpty(themeName))
            {
                return false;
            }
            try
            {
                using (var entity = new EntityManager<ThemeRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    int id = entity.ExecuteScalar<int>(
                        "Select Id from Theme where Name = ?", themeName);
                    // Existence is judged by an Id greater than 0, so a row whose Id is 0 or
                    // negative counts as absent.
                    if (id>0)
                    {
                        return true;
                    }

                    return false;
                }

            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return false;
        }

        public static IList<ThemeRecord> GetAllThemes()
        {
            // The list starts empty so that a failure still returns a usable empty collection
            // rather than null.
            IList<ThemeRecord> themes = new List<ThemeRecord>();
            try
            {
                using (var entity = new EntityManager<ThemeRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    themes = entity.GetAll();
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return themes;
        }

        public static ThemeRecord GetThemeByName(String themeName)
        {
            try
            {
                using (var entity = new EntityManager<ThemeRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    return entity.FirstOrDefault("Select * from Theme where Name = ?", themeName);
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            // This line is reached only after an exception; a normal lookup returns directly from
            // inside the using block.
            return null;
        }
    }
}
