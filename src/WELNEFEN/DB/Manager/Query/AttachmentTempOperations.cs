/*
 * Manages the AttachmentTemp table, which AttachmentOperations fills with copies of records whose
 * files it could not delete. Records are inserted one at a time, and DeleteAttachmentForMessageId
 * loads a message's rows, tries to delete their thumbnail and main files from the same folders
 * AttachmentOperations uses, and then removes the rows. Unlike AttachmentOperations, failed file
 * deletions here are only logged, not recorded again.
 */
using System;
using System.Collections.Generic;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation;
using Windows.Storage;

namespace WELNEFEN.DB.Manager.Query
{
    public static class AttachmentTempOperations
    {
        /// <summary>
        ///      Insert Attachment
        /// </summary>
        /// <param name="attachmentTemp">The temporary attachment record.</param>
        /// <returns>True if adding is succeefull else returns false</returns>
        public static bool InsertAttachment(AttachmentTempRecord attachmentTemp)
        {
            // Null throws; otherwise success means exactly one inserted row, and database errors
            // are logged and yield false.
            if (attachmentTemp == null)
            {
                throw new ArgumentNullException("AttachmentTemp", "AttachmentTemp cannot be null");
            }

            bool returnValue = false;
            try
            {
                using (EntityManager<AttachmentTempRecord> manager = new EntityManager<AttachmentTempRecord>())
                {
                    if (manager.Insert(attachmentTemp) == 1)
                    {
                       returnValue = true;

                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes the attachment files.
        /// </summary>
        /// <param name="lstOfAttachments">The LST of attachments.</param>
        private static void DeleteAttachmentFiles(List<AttachmentTempRecord> lstOfAttachments)
        {
            if (lstOfAttachments != null)
            {
                if (lstOfAttachments.Count >0 )
                {
                    foreach (var attachment in lstOfAttachments)
                    {
                        // Each file deletion has its own try, so a failed thumbnail still lets the
                        // main file be tried, and one record's failure does not stop the rest.
                        try
                        {
                            if (!string.IsNullOrEmpty(attachment.ThumbnailPath))
                            {
                                StorageFolder folder = GlobalConstants.WELNEFENRootFolder.GetFolderAsync("Thumbnails").AsTask().Result;
                                // The name is the text after the last backslash, looked up in the
                                // Thumbnails folder; a path without a backslash is used whole.
                                string file = attachment.ThumbnailPath.Substring(attachment.ThumbnailPath.LastIndexOf("\\") + 1);
                                folder.GetFileAsync(file).AsTask().Result.DeleteAsync().AsTask().Wait();
                            }                           
                        }
                        catch (Exception ex)
                        {
                            DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
                        }

                        try
                        {
                            if (!string.IsNullOrEmpty(attachment.FilePath))
                            {
                                string attachmentFolderType = string.Empty;
                                // Mirrors the type-to-folder mapping in AttachmentOperations;
                                // types not listed leave the folder empty and the file is skipped.
                                switch (attachment.AttachmentType)
                                {
                                    case AttachmentType.Image:
                                    case AttachmentType.Doodle:
                                        attachmentFolderType = "Images";
                                        break;
                                    case AttachmentType.Audio:
                                        attachmentFolderType = "Audio";
                                        break;
                                    case AttachmentType.Video:
                                        attachmentFolderType = "Video";
                                        break;
                                    case AttachmentType.Link:
                                        attachmentFolderType = "LinkIcons";
                                        break;
                                    case AttachmentType.VCard:
                                    case AttachmentType.VCardDefaultMyself:
                                    case AttachmentType.VCardAddMyself:
                                        attachmentFolderType = "VCard";
                                        break;
                                }

                                if (!string.IsNullOrEmpty(attachmentFolderType))
                                {
                                    StorageFolder folder = GlobalConstants.WELNEFENRootFolder.GetFolderAsync(attachmentFolderType).AsTask().Result;
                                    string file = attachment.FilePath.Substring(attachment.FilePath.LastIndexOf("\\") + 1);
                                    folder.GetFileAsync(file).AsTask().Result.DeleteAsync().AsTask().Wait();

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the files kept for a message's temporary attachments, then their rows
        /// </summary>
        public static bool DeleteAttachmentForMessageId(int messageId)
        {
            bool returnValue = false;
            try
            {
                using (EntityManager<AttachmentTempRecord> manager = new EntityManager<AttachmentTempRecord>())
                {
                    List<AttachmentTempRecord> lstOfAttachments = manager.ExecuteCommand("SELECT * FROM [AttachmentTemp] WHERE [MessageId] = ?", messageId);
                    // Files are deleted before the rows; since DeleteAttachmentFiles swallows its
                    // errors, the rows are removed even when a file remains, and no new record of
                    // that failure is kept.
                    DeleteAttachmentFiles(lstOfAttachments);
                    manager.ExecuteNonQuery("DELETE FROM [AttachmentTemp] WHERE [MessageId] = ?", messageId);
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
            }
            // False only if the manager, query or delete threw.
            return returnValue;
        }
    }
}
