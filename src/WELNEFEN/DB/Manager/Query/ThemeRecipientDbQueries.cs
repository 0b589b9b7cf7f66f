/*
 * Reads ThemeRecipient rows, either all of them or only those linked to one theme id, each time
 * through a short-lived shared-connection EntityManager. Errors are logged and an empty list is
 * returned instead of an exception.
 */
namespace WELNEFEN.DB.Manager.Query
{
    using System;
    using WELNEFEN.DB.SQLiteWrapper;
    using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
    using WELNEFEN.DB.Manager.Tables;
    using System.Collections.Generic;
    using WELNEFEN.Global.Log;

    internal sealed class ThemeRecipientDbQueries
    {
        /// <summary>
        /// Returns all ThemeRecipients
        /// </summary>
        /// <returns></returns>
        public static IList<ThemeRecipientRecord> GetAllThemeRecipients()
        {
            // The list is initialised empty so a failed read returns it instead of null.
            IList<ThemeRecipientRecord> themeRecipients = new List<ThemeRecipientRecord>();
            try
            {
                using (var entity = new EntityManager<ThemeRecipientRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    themeRecipients = entity.GetAll();
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return themeRecipients;
        }

        public static IList<ThemeRecipientRecord> GetAllThemeRecipients(int ThemeId)
        {
            IList<ThemeRecipientRecord> themeRecipients = new List<ThemeRecipientRecord>();
            try
            {
                // The theme id is bound as a parameter rather than written into the SQL text.
                string query = "Select * from ThemeRecipient WHERE[ThemeRecipient].[ThemeId]=? ";
                using (var entity = new EntityManager<ThemeRecipientRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    // ExecuteCommand maps each result row to a ThemeRecipientRecord; its result
                    // replaces the empty default only when the call completes without an
                    // exception.
                    themeRecipients = entity.ExecuteCommand<ThemeRecipientRecord>(query, ThemeId);
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return themeRecipients;

        }
    }
}
