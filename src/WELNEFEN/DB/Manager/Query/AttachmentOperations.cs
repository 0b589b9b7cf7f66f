/*
 * Maintains rows of the [Attachment] table through EntityManager<AttachmentRecord>: single
 * inserts, full and partial updates built as UPDATE statements with positional parameters, and
 * deletion of a message's attachments together with their files under
 * GlobalConstants.WELNEFENRootFolder. The internal overloads accept a manager from the caller so
 * the work can share it; they never dispose it, while every other path creates and disposes its
 * own. Most methods log database errors through DBLogger and report false instead of throwing;
 * DeleteAttachmentForMessageId lets them propagate. When a stored file cannot be deleted, the
 * record is copied into AttachmentTemp through AttachmentTempOperations so that the failure is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.Global.Utility;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.DB.Manager.Tables;
using Windows.Storage;
using System.Text;
using Windows.UI.Core;
using Windows.ApplicationModel.Core;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Class AttachmentOperations
    /// </summary>
    public static class AttachmentOperations
    {
        /// <summary>
        /// Inserts the attachment.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <param name="existingEntity">The existing entity.</param>
        /// <returns><c>true</c> if inserted, <c>false</c> otherwise.</returns>
        internal static bool InsertAttachment(WELNEFEN.DB.Manager.Tables.AttachmentRecord attachment, EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> existingEntity)
        {
            bool returnValue = false;

            // A null record yields false here, whereas the public overload throws for the same
            // input.
            if (attachment == null)
            {
                return returnValue;
            }

            try
            {
                // Without a shared manager a short-lived one is created and disposed; a supplied
                // existingEntity stays open and remains the caller's to dispose.
                if (existingEntity == null)
                {
                    using (EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> manager = new EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord>())
                    {
                        // Success means exactly one affected row; any other count leaves the
                        // result false.
                        if (manager.Insert(attachment) == 1)
                        {
                            returnValue = true;
                        }
                    }
                }
                else
                {
                    if (existingEntity.Insert(attachment) == 1)
                    {
                        returnValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so the caller only sees false.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
            }

            return returnValue;
        }

        /// <summary>
        ///      Insert Attachment
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <returns>True if adding is succeefull else returns false</returns>
        public static bool InsertAttachment(AttachmentRecord attachment)
        {
            // Unlike the internal overload, this one rejects bad input by throwing before any
            // database work: null gives ArgumentNullException and an Id of zero or below gives
            // ArgumentOutOfRangeException.
            if (attachment == null)
            {
                throw new ArgumentNullException("Attachment", "Attachment cannot be null");
            }

            if (attachment.Id <= 0)
            {
                throw new ArgumentOutOfRangeException("Attachment.Id", "Attachment Id should be greate than zero");
            }


            bool returnValue = false;
            try
            {
                // Always opens its own manager, disposed at the end of the using block; exactly
                // one inserted row means success, and errors inside are logged and yield false.
                using (EntityManager<AttachmentRecord> manager = new EntityManager<AttachmentRecord>())
                {
                    if (manager.Insert(attachment) == 1)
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
        /// Updates the attachment.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <param name="existingEntity">The existing entity.</param>
        /// <returns><c>true</c> if updated, <c>false</c> otherwise.</returns>
        internal static bool UpdateAttachment(WELNEFEN.DB.Manager.Tables.AttachmentRecord attachment, EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> existingEntity)
        {
            bool returnValue = false;
            // A null record returns false without touching the database.
            if (attachment == null)
            {
                return returnValue;
            }

            string sqlInsertQuery = string.Empty;
            // Each SET clause uses a positional ? placeholder, so values must be added in exactly
            // the order the clauses are appended; moving one without the other writes values into
            // the wrong columns.
            List<object> valuesToInsert = new List<object>();
            StringBuilder updateString = new StringBuilder();
            // Every column is overwritten, including blanks and zeros, so the record must be fully
            // populated; UpdateAttachmentByAttachmentId is the variant that skips empty fields.
            updateString.Append("UPDATE [Attachment]");
            updateString.Append(" SET ");
            updateString.Append(" [MessageId]=? ");
            valuesToInsert.Add(attachment.MessageId);
            updateString.Append(",");
            updateString.Append(" [GroupId]=? ");
            valuesToInsert.Add(attachment.GroupId);
            updateString.Append(",");
            updateString.Append(" [MIMEHeader]=? ");
            valuesToInsert.Add(attachment.MIMEHeader);
            updateString.Append(",");
            updateString.Append(" [AttachmentType]=? ");
            valuesToInsert.Add(attachment.AttachmentType);
            updateString.Append(",");
            updateString.Append(" [IsLocation]=? ");
            valuesToInsert.Add(attachment.IsLocation);
            updateString.Append(",");
            updateString.Append(" [IsSaved]=? ");
            valuesToInsert.Add(attachment.IsSaved);
            updateString.Append(",");
            updateString.Append(" [FileName]=? ");
            valuesToInsert.Add(attachment.FileName);
            updateString.Append(",");
            updateString.Append(" [FilePath]=? ");
            // The path is stored lowercased; the null-conditional keeps a null path as null
            // instead of throwing.
            valuesToInsert.Add(attachment.FilePath?.ToLower());
            updateString.Append(",");
            updateString.Append(" [ThumbnailPath]=? ");
            valuesToInsert.Add(attachment.ThumbnailPath);
            updateString.Append(",");
            updateString.Append(" [ThumbnailFileName]=? ");
            valuesToInsert.Add(attachment.ThumbnailFileName);
            updateString.Append(",");
            updateString.Append(" [Size]=? ");
            valuesToInsert.Add(attachment.Size);
            updateString.Append(",");
            updateString.Append(" [ServerAttachmentId]=? ");
            valuesToInsert.Add(attachment.ServerAttachmentId);
            updateString.Append(",");
            updateString.Append(" [RemoteId]=? ");
            valuesToInsert.Add(attachment.RemoteId);
            updateString.Append(",");
            updateString.Append(" [MediaUrl]=? ");
            valuesToInsert.Add(attachment.MediaUrl);
            updateString.Append(",");
            updateString.Append(" [IsUploaded]=? ");
            valuesToInsert.Add(attachment.IsUploaded);
            updateString.Append(",");
            updateString.Append(" [Width]=? ");
            valuesToInsert.Add(attachment.Width);
            updateString.Append(",");
            updateString.Append(" [Height]=? ");
            valuesToInsert.Add(attachment.Height);
            // The Id is bound last to match the WHERE placeholder; an Id matching no row gives
            // zero affected rows and therefore false.
            updateString.Append(" WHERE Id=? ");
            valuesToInsert.Add(attachment.Id);
            sqlInsertQuery = updateString.ToString();
            int row = -1;
            try
            {
                // A supplied manager is used and left open; otherwise a temporary one is created
                // and disposed.
                if (existingEntity != null)
                {
                    row = existingEntity.ExecuteNonQuery(sqlInsertQuery, valuesToInsert.ToArray());
                }
                else
                {
                    using (EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> manager = new EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord>())
                    {
                        row = manager.ExecuteNonQuery(sqlInsertQuery, valuesToInsert.ToArray());
                    }
                }
                // Any positive affected-row count counts as success.
                if (row > 0)
                {
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
            }
            return returnValue;
        }

        /// <summary>
        /// Updates the attachment by attachment Id.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <returns><c>true</c> if successfull, <c>false</c> otherwise.</returns>
        public static bool UpdateAttachmentByAttachmentId(AttachmentRecord attachment)
        {
            bool returnValue = false;
            // Only null throws; an Id of zero or below is handled later by skipping the update and
            // returning false.
            if (attachment == null)
            {
                throw new ArgumentNullException("Attachment", "Attachment cannot be null or attachment Id should be greater than zero");
            }

            // Set only when a WHERE clause is added, so the statement never runs without a row
            // filter.
            bool isValidCondition = false;

            string sqlInsertQuery = string.Empty;
            List<object> valuesToInsert = new List<object>();
            StringBuilder updateString = new StringBuilder();
            // Builds a partial update: GroupId, IsSaved, IsLocation and IsUploaded are always
            // written, the other listed columns only when they hold a non-blank string or a
            // positive number, so blank or zero values cannot clear stored data; MessageId,
            // RemoteId and the thumbnail columns are never touched. Because GroupId is always the
            // first clause, each later clause can start with a comma. Example: Id 7 with only
            // FileName "a.png" set gives GroupId, IsSaved, IsLocation, FileName, IsUploaded and
            // then WHERE Id, bound to six values in that order.
            updateString.Append("UPDATE [Attachment]");
            updateString.Append(" SET ");
            updateString.Append(" [GroupId]=? ");
            valuesToInsert.Add(attachment.GroupId);
            updateString.Append(",");
            updateString.Append(" [IsSaved]=? ");
            valuesToInsert.Add(attachment.IsSaved);
            updateString.Append(",");
            updateString.Append(" [IsLocation]=? ");
            valuesToInsert.Add(attachment.IsLocation);
            if (!string.IsNullOrWhiteSpace(attachment.MIMEHeader))
            {
                updateString.Append(",");
                updateString.Append(" [MIMEHeader]=? ");
                valuesToInsert.Add(attachment.MIMEHeader);
            }
            if (attachment.AttachmentType > 0)
            {
                updateString.Append(",");
                updateString.Append(" [AttachmentType]=? ");
                valuesToInsert.Add(attachment.AttachmentType);
            }
            if (!string.IsNullOrWhiteSpace(attachment.FileName))
            {
                updateString.Append(",");
                updateString.Append(" [FileName]=? ");
                valuesToInsert.Add(attachment.FileName);
            }
            if (!string.IsNullOrWhiteSpace(attachment.FilePath))
            {
                updateString.Append(",");
                updateString.Append(" [FilePath]=? ");
                // FilePath is lowercased, matching UpdateAttachment.
                valuesToInsert.Add(attachment.FilePath.ToLower());
            }
            if (attachment.Size > 0)
            {
                updateString.Append(",");
                updateString.Append(" [Size]=? ");
                valuesToInsert.Add(attachment.Size);
            }
            if (!string.IsNullOrWhiteSpace(attachment.ServerAttachmentId))
            {
                updateString.Append(",");
                updateString.Append(" [ServerAttachmentId]=? ");
                valuesToInsert.Add(attachment.ServerAttachmentId);
            }
            if (!string.IsNullOrWhiteSpace(attachment.MediaUrl))
            {
                updateString.Append(",");
                updateString.Append(" [MediaUrl]=? ");
                valuesToInsert.Add(attachment.MediaUrl);
            }
            updateString.Append(",");
            updateString.Append(" [IsUploaded]=? ");
            valuesToInsert.Add(attachment.IsUploaded);
            if (attachment.Width > 0)
            {
                updateString.Append(",");
                updateString.Append(" [Width]=? ");
                valuesToInsert.Add(attachment.Width);
            }
            if (attachment.Height > 0)
            {
                updateString.Append(",");
                updateString.Append(" [Height]=? ");
                valuesToInsert.Add(attachment.Height);
            }
            // An Id of zero or below adds no WHERE clause, leaving isValidCondition false so
            // nothing executes and the method returns false.
            if (attachment.Id > 0)
            {
                updateString.Append(" WHERE Id=? ");
                valuesToInsert.Add(attachment.Id);
                isValidCondition = true;
            }
            sqlInsertQuery = updateString.ToString();
            int row = -1;
            // A built statement is never empty, so isValidCondition is the check that decides
            // whether the update runs.
            if (!string.IsNullOrEmpty(sqlInsertQuery) && !string.IsNullOrWhiteSpace(sqlInsertQuery) && isValidCondition)
            {
                try
                {
                    using (EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> manager = new EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord>())
                    {
                        row = manager.ExecuteNonQuery(sqlInsertQuery, valuesToInsert.ToArray());
                    }
                    if (row > 0)
                    {
                        returnValue = true;
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Updates the attachment type by attachment id.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="attachmentId">The attachment id.</param>
        /// <returns><c>true</c> if updated, <c>false</c> otherwise.</returns>
        /// <exception cref="ArgumentNullException">Attachment</exception>
        public static bool UpdateAttachmentTypeByAttachmentId(AttachmentType type, int attachmentId)
        {
            bool returnValue = false;

            // An id below 1 throws ArgumentNullException before the type is considered.
            if (attachmentId < 1)
            {
                throw new ArgumentNullException("Attachment", "attachmentId should be greater than zero");
            }

            // Only the two VCard types are written; any other type returns false without touching
            // the database.
            if (type == AttachmentType.VCardDefaultMyself || type == AttachmentType.VCard)
            {
                bool isValidCondition = false;

                string sqlInsertQuery = string.Empty;
                List<object> valuesToInsert = new List<object>();
                StringBuilder updateString = new StringBuilder();
                updateString.Append("UPDATE [Attachment]");
                updateString.Append(" SET ");
                updateString.Append(" [AttachmentType]=? ");
                valuesToInsert.Add(type);

                // Always true here, since smaller ids already threw above.
                if (attachmentId > 0)
                {
                    updateString.Append(" WHERE Id=? ");
                    valuesToInsert.Add(attachmentId);
                    isValidCondition = true;
                }
                sqlInsertQuery = updateString.ToString();
                int row = -1;
                if (!string.IsNullOrEmpty(sqlInsertQuery) && !string.IsNullOrWhiteSpace(sqlInsertQuery) && isValidCondition)
                {
                    try
                    {
                        using (EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> manager = new EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord>())
                        {
                            // A positive affected-row count means the id existed and the type was
                            // written.
                            row = manager.ExecuteNonQuery(sqlInsertQuery, valuesToInsert.ToArray());
                        }
                        if (row > 0)
                        {
                            returnValue = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Updates the attachment thumbnail file by attachment id.
        /// </summary>
        /// <param name="thumbnail">The thumbnail.</param>
        /// <param name="attachmentId">The attachment id.</param>
        /// <param name="entity">The entity.</param>
        /// <returns><c>true</c> if updated, <c>false</c> otherwise.</returns>
        /// <exception cref="ArgumentNullException">Attachment</exception>
        internal static bool UpdateAttachmentThumbnailFileByAttachmentId(StorageFile thumbnail, int attachmentId, EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> entity)
        {
            bool returnValue = false;

            // A missing manager returns false before the id is checked, so a bad id only throws
            // when a manager is supplied.
            if (entity == null)
            {
                return false;
            }

            if (attachmentId < 1)
            {
                throw new ArgumentNullException("Attachment", "attachmentId should be greater than zero");
            }

            // A null thumbnail returns false, so the later null check always passes.
            if (thumbnail == null)
            {
                return false;
            }

            bool isValidCondition = false;

            string sqlInsertQuery = string.Empty;
            List<object> valuesToInsert = new List<object>();
            StringBuilder updateString = new StringBuilder();
            updateString.Append("UPDATE [Attachment]");
            updateString.Append(" SET ");

            if (thumbnail != null)
            {
                // Path and name come from the StorageFile and are both stored lowercased.
                if (!string.IsNullOrWhiteSpace(thumbnail.Path))
                {
                    updateString.Append(" [ThumbnailPath]=? ");
                    valuesToInsert.Add(thumbnail.Path.ToLower());
                }
                if (!string.IsNullOrWhiteSpace(thumbnail.Name))
                {
                    updateString.Append(",");
                    updateString.Append(" [ThumbnailFileName]=? ");
                    valuesToInsert.Add(thumbnail.Name.ToLower());
                }
            }

            if (attachmentId > 0)
            {
                updateString.Append(" WHERE Id=? ");
                valuesToInsert.Add(attachmentId);
                isValidCondition = true;
            }
            sqlInsertQuery = updateString.ToString();

            if (!string.IsNullOrEmpty(sqlInsertQuery) && !string.IsNullOrWhiteSpace(sqlInsertQuery) && isValidCondition)
            {
                try
                {
                    // The caller's manager is used and not disposed; a positive affected-row count
                    // means success.
                    if (entity.ExecuteNonQuery(sqlInsertQuery, valuesToInsert.ToArray()) > 0)
                    {
                        returnValue = true;
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes the attachment files.
        /// </summary>
        /// <param name="lstOfAttachments">The LST of attachments.</param>
        private static void DeleteAttachmentFiles(List<WELNEFEN.DB.Manager.Tables.AttachmentRecord> lstOfAttachments)
        {
            // A null or empty list does nothing.
            if (lstOfAttachments != null)
            {
                if (lstOfAttachments.Count >0 )
                {
                    foreach (var attachment in lstOfAttachments)
                    {
                        // Records whether the thumbnail step already copied this record to
                        // AttachmentTemp, so the file step does not copy it a second time.
                        bool isInserted = false;
                        try
                        {
                            if (!string.IsNullOrEmpty(attachment.ThumbnailPath))
                            {
                                // The async storage calls are blocked on with Result and Wait, so
                                // failures arrive wrapped in an AggregateException whose
                                // InnerException holds the storage error checked in the catch.
                                StorageFolder folder = GlobalConstants.WELNEFENRootFolder.GetFolderAsync("Thumbnails").AsTask().Result;
                                // Only the file name after the last backslash is used, looked up
                                // in the fixed Thumbnails folder rather than the stored directory.
                                // Example: c:\x\thumbnails\t1.jpg gives t1.jpg; a path without a
                                // backslash gives LastIndexOf -1, so Substring(0) keeps the whole
                                // string.
                                string file = attachment.ThumbnailPath.Substring(attachment.ThumbnailPath.LastIndexOf("\\") + 1);
                                folder.GetFileAsync(file).AsTask().Result.DeleteAsync().AsTask().Wait();
                            }
                        }
                        catch (Exception ex)
                        {
                            DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
                            // A failure whose inner HResult differs from -2147024894 causes the
                            // record to be copied into AttachmentTemp; failures with that HResult,
                            // or without an inner exception, are only logged.
                            if (ex.InnerException != null)
                            {
                                if (ex.InnerException.HResult != -2147024894)
                                {
                                    isInserted = true;
                                    InsertIntoAttachmentTempTable(attachment, isInserted);
                                }
                            }
                        }

                        try
                        {
                            if (!string.IsNullOrEmpty(attachment.FilePath))
                            {
                                string attachmentFolderType = string.Empty;
                                // The folder follows from the type: Image and Doodle share Images,
                                // and all three VCard types share VCard; any type not listed
                                // leaves the folder empty, so the file is left in place.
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
                                    // As with the thumbnail, only the file name is kept and it is
                                    // looked up in the type's folder under
                                    // GlobalConstants.WELNEFENRootFolder.
                                    string file = attachment.FilePath.Substring(attachment.FilePath.LastIndexOf("\\") + 1);
                                    folder.GetFileAsync(file).AsTask().Result.DeleteAsync().AsTask().Wait();

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
                            if (ex.InnerException != null)
                            {
                                if (ex.InnerException.HResult != -2147024894)
                                {
                                    // Skips the copy if the thumbnail step already made one for
                                    // this record, so each record yields at most one
                                    // AttachmentTemp row per call.
                                    if (!isInserted)
                                    {
                                        InsertIntoAttachmentTempTable(attachment, isInserted);
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the into attachment temporary table.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <returns>System.Boolean.</returns>
        private static bool InsertIntoAttachmentTempTable(WELNEFEN.DB.Manager.Tables.AttachmentRecord attachment, bool isInsertedAtThumnail)
        {
            // Only the fields assigned below are carried over into the temporary record.
            AttachmentType attatchmentType = attachment.AttachmentType;
            AttachmentTempRecord attachmentTmp = new AttachmentTempRecord();
            attachmentTmp.AttachmentType = attatchmentType;
            attachmentTmp.FileName = attachment.FileName;
            attachmentTmp.FilePath = attachment.FilePath;
            attachmentTmp.GroupId = attachment.GroupId;
            attachmentTmp.IsLocation = attachment.IsLocation;
            attachmentTmp.IsSaved = attachment.IsSaved;
            attachmentTmp.MessageId = attachment.MessageId;
            attachmentTmp.MIMEHeader = attachment.MIMEHeader;
            attachmentTmp.RemoteId = attachment.RemoteId;
            attachmentTmp.ServerAttachmentId = attachment.ServerAttachmentId;
            attachmentTmp.Size = attachment.Size;
            attachmentTmp.ThumbnailFileName = attachment.ThumbnailFileName;
            attachmentTmp.ThumbnailPath = attachment.ThumbnailPath;
            try
            {
                // The parameter is a value copy, so setting it does not reach the caller; because
                // it is set before the insert, the method returns true whether or not the insert
                // succeeds, and DeleteAttachmentFiles ignores the result.
                isInsertedAtThumnail = true;
                AttachmentTempOperations.InsertAttachment(attachmentTmp);
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true, "", "", 0);
            }
            return isInsertedAtThumnail;
        }

        /// <summary>
        /// Deletes the attachments of a message and their files
        /// </summary>
        internal static bool DeleteAttachmentForMessageId(int messageId, EntityManager<WELNEFEN.DB.Manager.Tables.AttachmentRecord> entity)
        {
            // Rows are read before deletion because their file paths are needed afterwards. A null
            // entity, or any database error here, throws to the caller, since this method has no
            // catch.
            List<WELNEFEN.DB.Manager.Tables.AttachmentRecord> lstOfAttachments = entity.ExecuteCommand("SELECT * FROM [Attachment] WHERE [MessageId] = ?", messageId);
            // Rows are removed before the files; files that then fail to delete are recorded in
            // AttachmentTemp by DeleteAttachmentFiles.
            entity.ExecuteNonQuery("DELETE FROM [Attachment] WHERE [MessageId] = ?", messageId);
            DeleteAttachmentFiles(lstOfAttachments);
            // Returns true whenever no exception escapes, even if some file deletions failed.
            return true;
        }
    }
}
