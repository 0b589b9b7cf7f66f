/*
 * Writes Theme rows. SaveTheme routes by Id: 0 means a new record and goes to InsertTheme, and any
 * other value goes to UpdateTheme. The update builds its SET list at run time from only the fields
 * that carry a value, so blank strings and negative numeric or enum fields leave the stored column
 * untouched. The insert first replaces blank strings with empty ones, then hands the whole record
 * to EntityManager.Insert. Both methods log an error and return false instead of throwing.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
using WELNEFEN.DB.Manager.Tables;
using System.Text;
using System.Collections.Generic;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Common.Data;

namespace WELNEFEN.DB.Manager.Query
{
    internal sealed class ThemeDbOperations
    {
        public static Boolean SaveTheme(ThemeRecord theme)
        {
            if (theme == null)
            {
                return false;
            }

            // An Id of 0 is taken as not yet stored. Negative ids go to UpdateTheme, which rejects
            // them later because it requires Id greater than 0.
            if (theme.Id == 0)
            {
                return InsertTheme(theme);
            }

            return UpdateTheme(theme);
        }

        public static Boolean UpdateTheme(ThemeRecord theme)
        {
            if (theme == null)
                return false;
            if (theme.Id == 0)
                return false;
            Boolean isUpdate = false;

            // list collects the bound values in the same order as the ? placeholders appended to
            // qrybuilder; every optional clause must add to both, or the parameters shift out of
            // place.
            List<object> list = new List<object>();
            StringBuilder qrybuilder = new StringBuilder();
            qrybuilder.Append("UPDATE [Theme]");
            qrybuilder.Append(" SET ");
            // Name is always written, even when null or blank, and it opens the SET list so every
            // later clause can start with a comma.
            qrybuilder.Append(" [Name]=? ");
            list.Add(theme.Name);

          

            // The enum is cast to int so that a negative value acts as "not set"; any value of 0
            // or higher is written. For example, ThemeType 2 appends ", [ThemeType]=?" and binds
            // 2.
            if ((int)theme.ThemeType >= 0)
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [ThemeType]=? ");
                list.Add(theme.ThemeType);
            }

            // Strings that are null, empty or whitespace are skipped rather than written, so this
            // method cannot clear a stored string column.
            if (!string.IsNullOrWhiteSpace(theme.BackgroundColor))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundColor]=? ");
                list.Add(theme.BackgroundColor);
            }

            if (!string.IsNullOrWhiteSpace(theme.BackgroundImagePath1))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundImagePath1]=? ");
                list.Add(theme.BackgroundImagePath1);
            }

            if (!string.IsNullOrWhiteSpace(theme.BackgroundImagePath2))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundImagePath2]=? ");
                list.Add(theme.BackgroundImagePath2);
            }

            if (!string.IsNullOrWhiteSpace(theme.BackgroundImagePath3))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundImagePath3]=? ");
                list.Add(theme.BackgroundImagePath3);
            }
            if (!string.IsNullOrWhiteSpace(theme.BackgroundImagePath4))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundImagePath4]=? ");
                list.Add(theme.BackgroundImagePath4);
            }
            if (!string.IsNullOrWhiteSpace(theme.BackgroundImagePath5))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundImagePath5]=? ");
                list.Add(theme.BackgroundImagePath5);
            }
            if (!string.IsNullOrWhiteSpace(theme.BackgroundImagePath6))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BackgroundImagePath6]=? ");
                list.Add(theme.BackgroundImagePath6);
            }


            if ((int)theme.BubbleType >= 0)
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [BubbleType]=? ");
                list.Add(theme.BubbleType);
            }
            if (!string.IsNullOrWhiteSpace(theme.FontFamily))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [FontFamily]=? ");
                list.Add(theme.FontFamily);
            }
            // A FontSize of 0 is still written; only negative sizes are skipped.
            if (theme.FontSize >= 0)
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [FontSize]=? ");
                list.Add(theme.FontSize);
            }
            if (!string.IsNullOrWhiteSpace(theme.HeaderBackgroundColor))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [HeaderBackgroundColor]=? ");
                list.Add(theme.HeaderBackgroundColor);
            }
            if (!string.IsNullOrWhiteSpace(theme.HeaderForegroundColor1))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [HeaderForegroundColor1]=? ");
                list.Add(theme.HeaderForegroundColor1);
            }
            if (!string.IsNullOrWhiteSpace(theme.HeaderForegroundColor2))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [HeaderForegroundColor2]=? ");
                list.Add(theme.HeaderForegroundColor2);
            }
            if (!string.IsNullOrWhiteSpace(theme.HeaderForegroundColor3))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [HeaderForegroundColor3]=? ");
                list.Add(theme.HeaderForegroundColor3);
            }
            if (!string.IsNullOrWhiteSpace(theme.HeaderForegroundColor4))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [HeaderForegroundColor4]=? ");
                list.Add(theme.HeaderForegroundColor4);
            }
            if (!string.IsNullOrWhiteSpace(theme.HeaderForegroundColor5))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [HeaderForegroundColor5]=? ");
                list.Add(theme.HeaderForegroundColor5);
            }
           
            if (!string.IsNullOrWhiteSpace(theme.HeaderForegroundColor6))
            {
                qrybuilder.Append(",");
                qrybuilder.Append(" [HeaderForegroundColor6]=? ");
                list.Add(theme.HeaderForegroundColor6);
            }
          
            // ShowAvatar is always written, since it has no "not set" value.
            qrybuilder.Append(",");
            qrybuilder.Append(" [ShowAvatar]=? ");
            list.Add(theme.ShowAvatar);
            
            // Id is bound last, after every SET value, to match the WHERE placeholder at the end
            // of the statement.
            if (theme.Id > 0)
            {
                qrybuilder.Append(" WHERE Id=? ");
                list.Add(theme.Id);

            }
            else
            {
                return false;
            }
            String qry = qrybuilder.ToString();
            // The WHERE check ensures the UPDATE never runs without a filter, which would rewrite
            // every Theme row.
            if (!string.IsNullOrWhiteSpace(qry) && qry.Contains("WHERE"))
            {
                try
                {
                    using (var entity = new EntityManager<ThemeRecord>(ConnectionBehavior.NewSharedConnection))
                    {
                        entity.ExecuteNonQuery(qry, list.ToArray());
                    }
                    // This reflects only that no exception occurred; the affected-row count is not
                    // read, so an Id with no matching row still returns true.
                    isUpdate = true;
                }
                catch (Exception ex)
                {
                    Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                }

            }
            return isUpdate;
        }
        public static Boolean InsertTheme(ThemeRecord theme)
        {
            if (theme == null)
                return false;
            Boolean isInsert = false;

            try
            {
                // Blank string fields are normalised to empty strings on the passed record itself,
                // so the caller's object is changed even if the insert then fails.
                if (string.IsNullOrWhiteSpace(theme.BackgroundColor))
                {
                    theme.BackgroundColor = "";
                }
                if (string.IsNullOrWhiteSpace(theme.BackgroundImagePath1))
                {
                    theme.BackgroundImagePath1 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.BackgroundImagePath2))
                {
                    theme.BackgroundImagePath2 = "";

                }
                if (string.IsNullOrWhiteSpace(theme.BackgroundImagePath3))
                {
                    theme.BackgroundImagePath3 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.BackgroundImagePath4))
                {
                    theme.BackgroundImagePath4 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.BackgroundImagePath5))
                {
                    theme.BackgroundImagePath5 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.BackgroundImagePath6))
                {
                    theme.BackgroundImagePath6 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.FontFamily))
                {
                    theme.FontFamily = "";
                }
                if (string.IsNullOrWhiteSpace(theme.HeaderBackgroundColor))
                {
                    theme.HeaderBackgroundColor = "";
                }
                if (string.IsNullOrWhiteSpace(theme.HeaderForegroundColor6))
                {
                    theme.HeaderForegroundColor6 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.HeaderForegroundColor5))
                {
                    theme.HeaderForegroundColor5 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.HeaderForegroundColor4))
                {
                    theme.HeaderForegroundColor4 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.HeaderForegroundColor3))
                {
                    theme.HeaderForegroundColor3 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.HeaderForegroundColor2))
                {
                    theme.HeaderForegroundColor2 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.HeaderForegroundColor1))
                {
                    theme.HeaderForegroundColor1 = "";
                }
                if (string.IsNullOrWhiteSpace(theme.Name))
                {
                    theme.Name = "";
                }

                // The whole record goes to Insert; no negative-value filtering is done here,
                // unlike in UpdateTheme.
                using (var entity = new EntityManager<ThemeRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    entity.Insert(theme);
                }
                // As in the update, true means no exception was thrown; the value returned by
                // Insert is not checked.
                isInsert = true;
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return isInsert;
        }

        public static Boolean DeleteTheme(ThemeRecord theme)
        {
            return false;
        }
    }
}
