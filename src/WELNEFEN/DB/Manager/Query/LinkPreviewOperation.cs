/*
 * Stores link previews for messages in the LinkPreview table: it updates the text fields of a
 * message's preview, inserts a preview, and deletes previews by message id. Each method runs on a
 * passed EntityManager when one is given, so it can join the caller's transaction. The insert and
 * the update open their own Default-behaviour manager otherwise. Errors here are logged and
 * swallowed, so callers see only false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class LinkPreviewOperation
    {
        internal static bool UpdateLinkPreview(LinkPreviewRecord linkPreview, EntityManager<LinkPreviewRecord> existingEntity)
        {
            bool retStatus = false;
            // Both Id and MessageId must be positive, even though the statement filters on
            // MessageId alone.
            if (linkPreview == null || linkPreview.Id <= 0 || linkPreview.MessageId <= 0)
            {
                return retStatus;
            }

            // valuesList must stay in the same order as the ? placeholders appended below:
            // Description, Title, FavouriteIconPath, MessageId. Adding a column means appending
            // its text and its value together.
            var valuesList = new List<object>();
            StringBuilder strQueryCommandBuilder = new StringBuilder();
            strQueryCommandBuilder.Append("UPDATE [LinkPreview]");
            strQueryCommandBuilder.Append(" SET ");

            strQueryCommandBuilder.Append(" [Description]=? ");
            valuesList.Add(linkPreview.Description);

            strQueryCommandBuilder.Append(",");
            strQueryCommandBuilder.Append(" [Title]=? ");
            valuesList.Add(linkPreview.Title);

            strQueryCommandBuilder.Append(",");
            strQueryCommandBuilder.Append(" [FavouriteIconPath]=? ");
            valuesList.Add(linkPreview.FavouriteIconPath);

            // Every LinkPreview row with this MessageId is updated, so a message with two preview
            // rows gets both overwritten with the same values.
            strQueryCommandBuilder.Append(" WHERE MessageId=? ");
            valuesList.Add(linkPreview.MessageId);

            string strQueryCommand = strQueryCommandBuilder.ToString();


            int nRowAffected = -1;
            if (!String.IsNullOrWhiteSpace(strQueryCommand) && !String.IsNullOrEmpty(strQueryCommand))
            {
                try
                {
                    if (existingEntity == null)
                    {
                        using (EntityManager<LinkPreviewRecord> manager = new EntityManager<LinkPreviewRecord>(ConnectionBehavior.Default))
                        {
                            nRowAffected = manager.ExecuteNonQuery(strQueryCommand, valuesList.ToArray());
                        }
                    }
                    else
                    {
                        nRowAffected = existingEntity.ExecuteNonQuery(strQueryCommand, valuesList.ToArray());
                    }

                    // Zero rows affected, as for a MessageId with no preview, returns false.
                    if (nRowAffected > 0)
                    {
                        retStatus = true;
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                }
            }

            return retStatus;
        }

        internal static bool InsertLinkPreview(LinkPreviewRecord linkPreview, EntityManager<LinkPreviewRecord> existingEntity)
        {
            bool retStatus = false;
            // A MessageId of zero or less returns false before any insert.
            if (linkPreview?.MessageId <= 0)
            {
                return retStatus;
            }
            try
            {
                if (existingEntity != null)
                {
                    // Success requires exactly one inserted row.
                    if (existingEntity.Insert(linkPreview) == 1)
                    {
                        retStatus = true;
                    }
                }
                else
                {
                    using (EntityManager<LinkPreviewRecord> manager = new EntityManager<LinkPreviewRecord>(ConnectionBehavior.Default))
                    {
                        if (manager.Insert(linkPreview) == 1)
                        {
                            retStatus = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return retStatus;
        }

        /// <summary>
        /// Works only inside a caller's manager: with a null existingEntity nothing is deleted and
        /// false is returned.
        /// </summary>
        internal static bool DeleteLinkPreview(int messageId, EntityManager<LinkPreviewRecord> existingEntity)
        {
            bool retStatus = false;

            try
            {
                string strSQL = "DELETE FROM [LinkPreview] WHERE MessageId=?;";
                // Any return of -1 or more counts as success, so deleting for a message that has
                // no preview still returns true.
                if (existingEntity != null && existingEntity.ExecuteNonQuery(strSQL, messageId) >= -1)
                {
                    retStatus = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }


            return retStatus;
        }
    }
}
