/*
 * Writes media records to the WELNEFENMedia table and keeps related rows and stored files in step
 * with them. The insert and update methods either open their own EntityManager on the default
 * shared connection or reuse a manager the caller passes in, so that the work runs on the caller's
 * connection. TransUpdateWELNEFENMedia updates the media row first and then, on the same
 * connection and inside one transaction, the matching attachment, group or profile row, rolling
 * everything back if any step fails. DeleteWELNEFENMediaFiles removes thumbnail and original files
 * from type-specific folders under the root folder. When a delete fails for a reason other than a
 * missing file, the record is copied into the attachment temp table through
 * InsertIntoAttachmentTempTable.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Common.Enums;
using System.Runtime.InteropServices;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Every method logs exceptions through DBLogger. Most of them swallow the exception and report
    /// failure through their return value, while TransUpdateWELNEFENMedia and the two MediaQueries
    /// methods rethrow it.
    /// </summary>
    internal static class MediaOperations
    {
        /// <summary>
        /// HResult of a storage item that could not be found
        /// </summary>
        private const int FileNotFoundHResult = unchecked((int)0x80070002);

        /// <summary>
        /// Insert VMABMedia in Table VMABMedia
        /// </summary>
        /// <param name="WELNEFENMedia">type of VMABMedia</param>
        /// <param name="existingEntity">type of existingEntity</param>
        /// <returns>Is successfully inserted or not</returns>
        internal static bool InsertWELNEFENMedia(WelnefenMediaRecord WELNEFENMedia,
            EntityManager<WelnefenMediaRecord> existingEntity)
        {
            Boolean isInserted = false;
            // A null record is rejected before any connection or manager is created, and the
            // method reports false.
            if (WELNEFENMedia == null)
            {
                return isInserted;
            }

            try
            {
                // With no manager supplied, a temporary manager on the default shared connection
                // is used and disposed. Otherwise the caller's manager runs the insert, so it
                // takes part in whatever connection or transaction that manager holds.
                if (existingEntity == null)
                {
                    using (var mngr = new EntityManager<WelnefenMediaRecord>(ConnectionBehavior.DefaultSharedConnection))
                    {
                        // Success means exactly one affected row, so a result of 0 or of more than
                        // one row both leave isInserted false.
                        if (mngr.Insert(WELNEFENMedia) == 1)
                        {
                            isInserted = true;
                        }
                    }
                }
                else
                {
                    if (existingEntity.Insert(WELNEFENMedia) == 1)
                    {
                        isInserted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers see only a false result.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return isInserted;
        }

        /// <summary>
        /// To Insert WELNEFENMedia
        /// </summary>
        /// <param name="WELNEFENMedia">type as WELNEFENMedia</param>
        /// <returns>Row count as int</returns>
        public static int InsertWELNEFENMedia([In] WelnefenMediaRecord WELNEFENMedia)
        {
            // Unlike the internal overload, which returns false, this overload throws on null.
            if (WELNEFENMedia == null)
            {
                throw new ArgumentNullException("WELNEFENMedia", "WELNEFENMedia cannot be null");
            }
            // Stays -1 when the insert throws, which lets callers tell an exception apart from a
            // zero-row insert.
            int rowAffected = -1;
            try
            {
                using (var mngr = new EntityManager<WelnefenMediaRecord>(ConnectionBehavior.DefaultSharedConnection))
                {
                    // The raw affected-row count from Insert is returned as is, so 1 means one row
                    // was written.
                    rowAffected = mngr.Insert(WELNEFENMedia);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return rowAffected;
        }

        /// <summary>
        /// Update WELNEFENMedia in Table 'WELNEFENMedia' inside transactions
        /// </summary>
        /// <param name="WELNEFENMedia">type of WELNEFENMedia</param>
        /// <returns>On Success returns true; otherwise false</returns>
        public static bool TransUpdateWELNEFENMedia([In] WelnefenMediaRecord WELNEFENMedia)
        {
            // The whole update, including the transaction, runs as a lambda passed to
            // RetryMethodOperation.RetryMethod with the arguments 50 and 0, and the lambda's bool
            // becomes the method's result.
            return RetryMethodOperation.RetryMethod(() =>
            {
                Boolean isUpdated = false;
                // Requires a positive Id and a non-empty NotificationId, because the
                // NotificationId is the key used below to find the related attachment, group or
                // profile row.
                if (WELNEFENMedia == null
                    || WELNEFENMedia.Id <= 0
                    || String.IsNullOrEmpty(WELNEFENMedia.NotificationId))
                {
                    return isUpdated;
                }

                Boolean updatedRecord = false;
                EntityManager<WelnefenMediaRecord> existingWELNEFENMediaManager = null;
                EntityManager<AttachmentRecord> existingAttachmentManager = null;
                EntityManager<GroupRecord> existingGroupManager = null;
                EntityManager<ProfileRecord> existingProfileManager = null;
                SQLiteConnection existingConnection = null;
                String notificationId = WELNEFENMedia.NotificationId;
                try
                {
                    // One connection and one transaction are shared by every manager created
                    // below, so the media update and the related-row update either commit together
                    // or roll back together.
                    existingConnection = ConnectionManager.GetConnection();
                    existingConnection.BeginTransaction();

                    existingWELNEFENMediaManager = new EntityManager<WelnefenMediaRecord>(existingConnection);
                    int affectedRows = existingWELNEFENMediaManager.Update(WELNEFENMedia);
                    // If no media row matched, the transaction is rolled back at once and no
                    // related row is touched.
                    if (affectedRows <= 0)
                    {
                        existingConnection.Rollback();
                        existingConnection.Close();
                        DBLogger.Log.LogMessage("Transaction Rolling Back - TransUpdateWELNEFENMedia Failed!!");
                        return isUpdated;
                    }

                    // Set here so that attachment types not listed in the switch still commit the
                    // media update on its own.
                    isUpdated = true;
                    AttachmentType attachmentType = WELNEFENMedia.AttachmentType;
                    switch (attachmentType)
                    {
                        case AttachmentType.Picture:
                        case AttachmentType.Audio:
                        case AttachmentType.Video:
                        case AttachmentType.File:
                        case AttachmentType.Location:
                        case AttachmentType.Contact:
                            {
                                // The NotificationId is parsed as an integer attachment id. A
                                // non-numeric value makes Convert.ToInt32 throw a FormatException,
                                // which reaches the catch block, rolls back and rethrows.
                                AttachmentRecord attachment =
                                    AttachmentQuery.GetAttachmentByAttachmentId(Convert.ToInt32(notificationId));
                                if (attachment != null)
                                {
                                    attachment.IsSaved = WELNEFENMedia.IsSaved;
                                    attachment.IsDownloaded = WELNEFENMedia.IsDownloaded;
                                    // The attachment takes over the media's saved and downloaded
                                    // flags and its full path.
                                    attachment.FilePath = WELNEFENMedia.FullyQualifiedFilePath;
                                    // FileName is replaced only when the path contains both a dot
                                    // and a backslash. For example, "C:\data\Images\photo.jpg"
                                    // yields "photo.jpg", and a path without a backslash leaves
                                    // the old FileName in place.
                                    if (WELNEFENMedia.FullyQualifiedFilePath != null && WELNEFENMedia.FullyQualifiedFilePath.Contains('.') && WELNEFENMedia.FullyQualifiedFilePath.Contains('\\'))
                                    {
                                        attachment.FileName = WELNEFENMedia.FullyQualifiedFilePath.Split('\\').LastOrDefault();
                                    }
                                    // The attachment manager is built on the transaction's
                                    // connection so that this update falls under the same commit
                                    // or rollback.
                                    existingAttachmentManager = new EntityManager<AttachmentRecord>(existingConnection);
                                    updatedRecord = AttachmentOperations.UpdateAttachment(attachment, existingAttachmentManager);
                                }

                                // This also covers a missing attachment: updatedRecord is still
                                // false, so the media update is rolled back as well.
                                if (!updatedRecord)
                                {
                                    existingConnection.Rollback();
                                    existingConnection.Close();
                                    DBLogger.Log.LogMessage("Transaction Rolling Back - TransUpdateWELNEFENMedia Failed!!");
                                    return isUpdated;
                                }
                                isUpdated = true;
                                break;
                            }
                        case AttachmentType.GroupPicture:
                        case AttachmentType.GroupBackground:
                            {
                                // The group is looked up by the NotificationId used as its OTT
                                // group id.
                                GroupRecord group = GroupQuery.GetGroupByOTTGroupId(notificationId, false);
                                if (group != null)
                                {
                                    // Only the path that matches the media's type is changed.
                                    // GroupPicture sets AvatarPath and GroupBackground sets
                                    // BackgroundPath.
                                    if (AttachmentType.GroupPicture == WELNEFENMedia.AttachmentType)
                                    {
                                        group.AvatarPath = WELNEFENMedia.FullyQualifiedFilePath;
                                    }
                                    else if (AttachmentType.GroupBackground == WELNEFENMedia.AttachmentType)
                                    {
                                        group.BackgroundPath = WELNEFENMedia.FullyQualifiedFilePath;
                                    }
                                    existingGroupManager = new EntityManager<GroupRecord>(existingConnection);
                                    updatedRecord = GroupDbOperations.UpdateGroupByOTTGroupId(group, existingGroupManager);
                                }
                                // A missing group or a failed group update rolls back the whole
                                // transaction.
                                if (!updatedRecord)
                                {
                                    existingConnection.Rollback();
                                    existingConnection.Close();
                                    DBLogger.Log.LogMessage("Transaction Rolling Back - InsertGroup Failed!! at TransInsertMessage()");
                                    return isUpdated;
                                }
                                isUpdated = true;
                                break;
                            }

                        case AttachmentType.BuddyProfilePicture:
                            {
                                // Created on the shared connection before the lookup so that the
                                // avatar path update below runs inside the transaction.
                                existingProfileManager = new EntityManager<ProfileRecord>(existingConnection);
                                ProfileRecord profile = ProfileDbQueries.GetProfileByOTTProfileId(notificationId);
                                if (profile != null)
                                {
                                    // The profile's own OTTProfileId, as read back from the
                                    // lookup, is used as the key for the avatar path update.
                                    updatedRecord = ProfileDbOperations.UpdateProfileAvatarFilePathByOTTProfileId(existingProfileManager, profile.OTTProfileId, WELNEFENMedia.FullyQualifiedFilePath);
                                }
                                if (!updatedRecord)
                                {
                                    existingConnection.Rollback();
                                    existingConnection.Close();
                                    DBLogger.Log.LogMessage("Transaction Rolling Back - InsertGroup Failed!! at TransInsertMessage()");
                                    return isUpdated;
                                }
                                isUpdated = true;
                                break;
                            }
                    }

                    // At this point isUpdated is true on every path that reaches here, because
                    // each failure above returns after its own rollback.
                    if (isUpdated)
                    {
                        existingConnection.Commit();
                    }
                    else
                    {
                        existingConnection.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception rolls back the open transaction and is then rethrown, so it
                    // leaves the lambda and reaches RetryMethod instead of becoming a false
                    // result.
                    if (existingConnection != null)
                    {
                        existingConnection.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                    throw;
                }
                finally
                {
                    // The finally block disposes every manager that was created and closes the
                    // connection on every exit path, including the early returns.
                    if (existingWELNEFENMediaManager != null)
                    {
                        existingWELNEFENMediaManager.Dispose();
                    }

                    if (existingAttachmentManager != null)
                    {
                        existingAttachmentManager.Dispose();
                    }

                    if (existingGroupManager != null)
                    {
                        existingGroupManager.Dispose();
                    }

                    if (existingProfileManager != null)
                    {
                        existingProfileManager.Dispose();
                    }

                    if (existingConnection != null)
                    {
                        existingConnection.Close();
                    }

                }

                // Reached only after the switch completes without an early return or an exception.
                return isUpdated;
            }, 50, 0);
        }

        /// <summary>
        /// To Update WELNEFENMedia in Table WELNEFENMedia
        /// </summary>
        /// <param name="WELNEFENMedia">type as WELNEFENMedia</param>
        /// <returns>On success return true</returns>
        public static bool UpdateWELNEFENMedia([In] WelnefenMediaRecord WELNEFENMedia)
        {
            Boolean isUpdated = false;
            // A null record returns false here, before the try block.
            if (WELNEFENMedia == null)
            {
                return isUpdated; ;
            }

            int affectedRows = -1;
            try
            {
                // A positive Id is required because Update works on an existing row. A
                // non-positive Id returns false without opening a manager.
                if (WELNEFENMedia == null
                    || WELNEFENMedia.Id <= 0)
                {
                    return false;
                }

                using (EntityManager<WelnefenMediaRecord> existingWELNEFENMediaManager = new EntityManager<WelnefenMediaRecord>(ConnectionBehavior.DefaultSharedConnection))
                {
                    affectedRows = existingWELNEFENMediaManager.Update(WELNEFENMedia);
                }

                // Only a positive row count counts as success, so a row that no longer exists
                // yields false.
                if (affectedRows > 0)
                {
                    isUpdated = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the method then reports false.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }

            return isUpdated;
        }

        /// <summary>
        /// Update WELNEFENMedia in Table 'WELNEFENMedia'
        /// </summary>
        /// <param name="WELNEFENMedia">type as WELNEFENMedia</param>
        /// <param name="existingEntity">type as existingEntity</param>
        /// <returns>On success returns true</returns>
        internal static bool UpdateWELNEFENMedia(WelnefenMediaRecord WELNEFENMedia,
            EntityManager<WelnefenMediaRecord> existingEntity)
        {
            // Builds a partial UPDATE whose "?" placeholders must stay in the same order as the
            // values in lstInputParam. For example, with Id 5, MessageId 0 and MIMEHeader
            // "image/png" set, and every other optional field empty, the SQL becomes "... SET
            // [GroupId]=? , [IsSaved]=? , [MIMEHeader]=? WHERE Id=?" with the values GroupId,
            // IsSaved, "image/png" and 5.
            Boolean isUpdated = false;
            if (WELNEFENMedia == null)
            {
                return isUpdated; ;
            }
            Boolean isParam = false;
            String strQuery = String.Empty;
            List<Object> lstInputParam = new List<object>();
            StringBuilder sbBuildQuery = new StringBuilder();
            sbBuildQuery.Append("UPDATE [WELNEFENMedia]");
            sbBuildQuery.Append(" SET ");
            // GroupId and IsSaved are written on every call, so a record carrying default values
            // for them overwrites the stored ones.
            sbBuildQuery.Append(" [GroupId]=? ");
            lstInputParam.Add(WELNEFENMedia.GroupId);
            sbBuildQuery.Append(",");
            sbBuildQuery.Append(" [IsSaved]=? ");
            lstInputParam.Add(WELNEFENMedia.IsSaved);
            // The remaining SET columns are added only when the record carries a non-blank string
            // or a positive number, so empty or zero fields keep their stored values.
            if (!String.IsNullOrWhiteSpace(WELNEFENMedia.MIMEHeader))
            {
                sbBuildQuery.Append(",");
                sbBuildQuery.Append(" [MIMEHeader]=? ");
                lstInputParam.Add(WELNEFENMedia.MIMEHeader);
            }
            if ((Int32)WELNEFENMedia.AttachmentType > 0)
            {
                sbBuildQuery.Append(",");
                sbBuildQuery.Append(" [AttachmentType]=? ");
                lstInputParam.Add(WELNEFENMedia.AttachmentType);
            }
            if (!String.IsNullOrWhiteSpace(WELNEFENMedia.FullyQualifiedFilePath))
            {
                sbBuildQuery.Append(",");
                sbBuildQuery.Append(" [FullyQualifiedFilePath]=? ");
                // The file path is stored lower-cased, while the thumbnail path is stored
                // unchanged.
                lstInputParam.Add(WELNEFENMedia.FullyQualifiedFilePath.ToLower());
            }
            if (!String.IsNullOrWhiteSpace(WELNEFENMedia.FullyQualifiedThumbnailPath))
            {
                sbBuildQuery.Append(",");
                sbBuildQuery.Append(" [FullyQualifiedThumbnailPath]=? ");
                lstInputParam.Add(WELNEFENMedia.FullyQualifiedThumbnailPath);
            }
            if (WELNEFENMedia.Size > 0)
            {
                sbBuildQuery.Append(",");
                sbBuildQuery.Append(" [Size]=? ");
                lstInputParam.Add(WELNEFENMedia.Size);
            }

            // Id and MessageId each add a filter. When both are positive, they are joined with AND
            // so that only the row matching both is updated.
            if (WELNEFENMedia.Id > 0)
            {
                sbBuildQuery.Append(" WHERE Id=? ");
                lstInputParam.Add(WELNEFENMedia.Id);
                isParam = true;
            }

            if (WELNEFENMedia.MessageId > 0)
            {
                sbBuildQuery.Append(isParam ? " AND MessageId=? " : " WHERE MessageId=? ");
                lstInputParam.Add(WELNEFENMedia.MessageId);
                isParam = true;
            }
            strQuery = sbBuildQuery.ToString();
            Int32 affectedRows = -1;
            // isParam is false when neither Id nor MessageId is positive. In that case no
            // statement runs, which prevents an UPDATE without a WHERE clause, and the method
            // returns false.
            if (!String.IsNullOrEmpty(strQuery)
                   && !String.IsNullOrWhiteSpace(strQuery)
                   && isParam)
            {
                try
                {
                    // The caller's manager, when supplied, runs the statement on its connection.
                    // Otherwise a temporary manager on the default shared connection is used.
                    if (existingEntity != null)
                    {
                        affectedRows = existingEntity.ExecuteNonQuery(strQuery, lstInputParam.ToArray());
                    }
                    else
                    {
                        using (EntityManager<WelnefenMediaRecord> existingWELNEFENMediaManager = new EntityManager<WelnefenMediaRecord>(ConnectionBehavior.DefaultSharedConnection))
                        {
                            affectedRows = existingWELNEFENMediaManager.ExecuteNonQuery(strQuery, lstInputParam.ToArray());
                        }
                    }

                    if (affectedRows > 0)
                    {
                        isUpdated = true;
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                }
            }
            return isUpdated;
        }

        /// <summary>
        /// Delete Attachment With Full Path of Attachment
        /// </summary>
        /// <param name="lstOfWELNEFENMedias">type as lstOfWELNEFENMedias</param>
        private static void DeleteWELNEFENMediaFiles(List<WelnefenMediaRecord> lstOfWELNEFENMedias)
        {
            // A null or empty list does nothing. Each record is then handled on its own, so a
            // failure on one record does not stop the rest.
            if (lstOfWELNEFENMedias != null
                && lstOfWELNEFENMedias.Count > 0)
            {
                foreach (WelnefenMediaRecord welnefenMedia in lstOfWELNEFENMedias)
                {
                    // Set once the record has been queued in the temp table because of the
                    // thumbnail, so that a later failure on the original file does not queue it a
                    // second time.
                    Boolean isInsertedAtThumnail = false;
                    //Delete Thumbnail
                    try
                    {
                        if (!String.IsNullOrEmpty(welnefenMedia.FullyQualifiedThumbnailPath))
                        {
                            //Goto Thumbnails folder
                            StorageFolder destinationFolder = GlobalConstants.WELNEFENRootFolder.GetFolderAsync("Thumbnails").AsTask().Result;
                            // The file name is the text after the last backslash. For example,
                            // "C:\root\Thumbnails\t1.jpg" gives "t1.jpg", and a path without a
                            // backslash gives the whole string because LastIndexOf returns -1.
                            String fileName = welnefenMedia.FullyQualifiedThumbnailPath.Substring(welnefenMedia.FullyQualifiedThumbnailPath.LastIndexOf("\\") + 1);
                            StorageFile WELNEFENMediaStorageFile = destinationFolder.GetFileAsync(fileName).AsTask().Result;
                            WELNEFENMediaStorageFile.DeleteAsync().AsTask().Wait();
                        }
                    }
                    catch (Exception ex)
                    {
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);

                        // A missing file is logged and otherwise ignored. Any other inner error
                        // queues the record in the attachment temp table. An exception without an
                        // inner exception is only logged.
                        if (ex.InnerException != null
                            && ex.InnerException.HResult != FileNotFoundHResult)
                        {
                            isInsertedAtThumnail = true;
                            InsertIntoAttachmentTempTable(welnefenMedia, isInsertedAtThumnail);
                        }
                    }

                    //Delete Original Attachment
                    try
                    {
                        if (!String.IsNullOrEmpty(welnefenMedia.FullyQualifiedFilePath))
                        {
                            String strFolderName = String.Empty;
                            // Each attachment type maps to a folder under the root folder. Types
                            // not listed, such as File, leave strFolderName empty, so their
                            // original file is not deleted.
                            switch (welnefenMedia.AttachmentType)
                            {
                                case AttachmentType.Picture:
                                case AttachmentType.Photo:
                                    strFolderName = "Images";
                                    break;
                                case AttachmentType.Audio:
                                    strFolderName = "Audio";
                                    break;
                                case AttachmentType.Video:
                                    strFolderName = "Video";
                                    break;
                                case AttachmentType.Link:
                                    strFolderName = "LinkIcons";
                                    break;
                                case AttachmentType.Contact:
                                case AttachmentType.Location:
                                case AttachmentType.ProfilePicture:
                                    strFolderName = "VCard";
                                    break;
                            }

                            if (!String.IsNullOrEmpty(strFolderName))
                            {
                                //Goto Folder by attachmnentType
                                StorageFolder destinationFolder = GlobalConstants.WELNEFENRootFolder.GetFolderAsync(strFolderName).AsTask().Result;
                                String strFileName = welnefenMedia.FullyQualifiedFilePath.Substring(welnefenMedia.FullyQualifiedFilePath.LastIndexOf("\\") + 1);
                                StorageFile WELNEFENMediaStorageFile = destinationFolder.GetFileAsync(strFileName).AsTask().Result;
                                WELNEFENMediaStorageFile.DeleteAsync().AsTask().Wait();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                        // The extra !isInsertedAtThumnail test keeps a record whose thumbnail
                        // already failed from being inserted into the temp table twice.
                        if (ex.InnerException != null
                            && ex.InnerException.HResult != FileNotFoundHResult
                            && !isInsertedAtThumnail)
                        {
                            InsertIntoAttachmentTempTable(welnefenMedia, isInsertedAtThumnail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To Insert a WELNEFENMedia into the attachment temp table
        /// </summary>
        /// <param name="WELNEFENMedia">type as WELNEFENMedia</param>
        /// <param name="isInsertedAtThumnail">type as Boolean</param>
        /// <returns>Always returns true</returns>
        private static Boolean InsertIntoAttachmentTempTable(WelnefenMediaRecord WELNEFENMedia, Boolean isInsertedAtThumnail)
        {
            // The media fields are copied into a temp-table record. GroupId is stored as a string
            // there.
            AttachmentTempRecord attachment = new AttachmentTempRecord()
            {
                AttachmentType = WELNEFENMedia.AttachmentType,
                FilePath = WELNEFENMedia.FullyQualifiedFilePath,
                GroupId = WELNEFENMedia.GroupId.ToString(),
                IsSaved = WELNEFENMedia.IsSaved,
                MessageId = WELNEFENMedia.MessageId,
                MIMEHeader = WELNEFENMedia.MIMEHeader,
                Size = WELNEFENMedia.Size,
                ThumbnailPath = WELNEFENMedia.FullyQualifiedThumbnailPath
            };
            try
            {
                // This assignment changes only the local parameter, so the caller's own flag is
                // unaffected.
                isInsertedAtThumnail = true;
                // A failed temp insert is logged and swallowed, and the method still returns true.
                AttachmentTempOperations.InsertAttachment(attachment);
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return isInsertedAtThumnail;
        }

        /// <summary>
        /// To Delete Attachments of  a message 
        /// </summary>
        /// <param name="MessageId">type as int</param>
        /// <returns>Boolean</returns>
        public static Task<bool> TransDeleteAttachmentsOfMessage(int MessageId)
        {
            return RetryMethodOperation.RetryMethodAsync(() =>
            {
                Boolean isDeleted = false;
                // A non-positive message id returns false before any connection is opened.
                if (MessageId <= 0)
                {
                    return isDeleted;
                }

                // ConnectionBehavior.New is used here instead of the default shared connection
                // that the other methods use.
                using (EntityManager<WelnefenMediaRecord> existingWELNEFENMediaManager = new EntityManager<WelnefenMediaRecord>(ConnectionBehavior.New))
                {
                    existingWELNEFENMediaManager.BeginTransaction();

                    List<WelnefenMediaRecord> lstOfWELNEFENMedias = null;

                    existingWELNEFENMediaManager.Commit();
                    isDeleted = true;

                    try
                    {
                        // For each message id that AttachmentTempQuery.GetAttachment returns, the
                        // matching temp-table attachment rows are deleted.
                        IList<int> lstMessageForAttachment = AttachmentTempQuery.GetAttachment();
                        if (lstMessageForAttachment != null && lstMessageForAttachment.Count > 0)
                        {
                            foreach (var messageAttachment in lstMessageForAttachment)
                            {
                                AttachmentTempOperations.DeleteAttachmentForMessageId(messageAttachment);
                            }
                        }

                        // When lstOfWELNEFENMedias is null, DeleteWELNEFENMediaFiles returns
                        // without doing anything.
                        DeleteWELNEFENMediaFiles(lstOfWELNEFENMedias);
                    }
                    catch (Exception ex)
                    {
                        // Failures in the temp-table cleanup or the file deletion are logged only.
                        // isDeleted stays true because the commit has already happened.
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                        DBLogger.Log.LogMessage("Failed at actual DeleteWELNEFENMediaFiles", LoggerType.Error);
                    }

                    return isDeleted;
                }
            }, 50);
        }
    }
}
