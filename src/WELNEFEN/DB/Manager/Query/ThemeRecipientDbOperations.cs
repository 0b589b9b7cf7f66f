/*
 * Saves ThemeRecipient rows using the same scheme as the Theme writes. An Id of 0 routes to an
 * insert of the whole record, and other ids route to an UPDATE built from the fields that have
 * values. SaveAllThemeRecipients saves a list one record at a time through SaveThemeRecipient,
 * each save opening its own EntityManager. Errors are logged and reported as false.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
using WELNEFEN.DB.Manager.Tables;
using System.Collections.Generic;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Common.Data;
using System.Text;

namespace WELNEFEN.DB.Manager.Query
{
    internal sealed class ThemeRecipientDbOperations
    {
        public static Boolean DeleteThemeRecipient(ThemeRecipientRecord themeRecipient)
        {
            return false;
        }

        public static Boolean SaveThemeRecipient(ThemeRecipientRecord themeRecipient)
        {
            if (themeRecipient == null)
            {
                return false;
            }

            if (themeRecipient.Id == 0)
            {
                return InsertThemeRecipient(themeRecipient);
            }

            return UpdateThemeRecipient(themeRecipient);
        }

        public static Boolean UpdateThemeRecipient(ThemeRecipientRecord themeRecipient)
        {
            if (themeRecipient == null)
                return false;
            if (themeRecipient.Id == 0)
                return false;

            // A ThemeId of 0 is rejected because the WHERE clause below filters on both ThemeId
            // and Id.
            if (themeRecipient.ThemeId == 0)
                return false;

            Boolean isUpdate = false;

            List<object> list = new List<object>();
            StringBuilder qrybuilder = new StringBuilder();
            qrybuilder.Append("UPDATE [ThemeRecipient]");
            qrybuilder.Append(" SET ");
            // IsOutgoing is always written and opens the SET list, so every later clause begins
            // with a comma.
            qrybuilder.Append(" [IsOutgoing]=? ");
            list.Add(themeRecipient.IsOutgoing);

            if (!string.IsNullOrWhiteSpace(themeRecipient.BackgroundColor))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundColor]=? ");
                list.Add(themeRecipient.BackgroundColor);
            }

            
            // An Order of 0 is written; only a negative Order is skipped.
            if (themeRecipient.Order >= 0)
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [Order]=? ");
                list.Add(themeRecipient.Order);
            }


           
            // A negative ThemeId gets past the earlier checks but skips the WHERE clause here. The
            // check on the built string below then keeps the UPDATE from running unfiltered, and
            // the method returns false.
            if (themeRecipient.ThemeId > 0)
            {
                qrybuilder.Append(" WHERE ThemeId=?  and Id = ?");
                list.Add(themeRecipient.ThemeId);
                list.Add(themeRecipient.Id);

            }
            String qry = qrybuilder.ToString();
            if (!string.IsNullOrWhiteSpace(qry) && qry.Contains("WHERE"))
            {
                try
                {
                    using (var entity = new EntityManager<ThemeRecipientRecord>(ConnectionBehavior.NewSharedConnection))
                    {
                        entity.ExecuteNonQuery(qry, list.ToArray());
                    }
                    // True means only that no exception was thrown; the affected-row count is not
                    // checked.
                    isUpdate = true;
                }
                catch (Exception ex)
                {
                    Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                }

            }
            return isUpdate;
        }
        public static Boolean InsertThemeRecipient(ThemeRecipientRecord themeRecipient)
        {
            if (themeRecipient == null)
                return false;
            Boolean isInsert = false;

            try
            {
                using (var entity = new EntityManager<ThemeRecipientRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    entity.Insert(themeRecipient);
                }
                isInsert = true;
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return isInsert;
        }

        public static Boolean SaveAllThemeRecipients(IList<ThemeRecipientRecord> themeRecipients)
        {
            // A null or empty list returns false, so an empty batch is not treated as saved.
            if (themeRecipients == null)
                return false;
            if (themeRecipients.Count <= 0)
                return false;

            // The flag starts true and is ANDed with each result, so one failure makes the whole
            // call false while the loop still saves the remaining items. For example, results
            // true, false, true give false.
            Boolean isSaveAll = true;
            foreach (var item in themeRecipients)
            {
                isSaveAll &= SaveThemeRecipient(item);
            }
            return isSaveAll;
        }
    }
}
