/*
 * Manages the lifecycle of the local SQLite database: whether it exists, whether it is ready,
 * creating its schema and wiping its data. CheckPreInstallationConditionsAsync first asks
 * _DoesFileExistAsync whether the database file is present. If it is,
 * CheckIfWin81InstallationAsyncHelper probes two tables, and when that probe matches,
 * CleanupLocalState clears the app root folder. All members are static and share their location
 * through ConnectionManager's DBFolder, DBFileName and DBFilePath and through
 * GlobalConstants.WELNEFENRootFolder. Several async results are awaited synchronously with
 * .Result, so callers block until the storage or database work finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;
using WELNEFEN.Global.Utility.RTComponent;
using Windows.Storage.Search;

namespace WELNEFEN.DB.Manager
{
    /// <summary>
    /// Stateless static helper class; every member opens its own EntityManager or SQLiteConnection
    /// and disposes it before returning.
    /// </summary>
    public sealed class DatabaseManager : IVMADBManagerClass
    {
        /// <summary>
        /// Returns a task whose result is true only when the named file can be fetched from a
        /// "Database" subfolder of the given folder. A null folder, or any failure in starting the
        /// work, surfaces as a plain Exception with the same "not found" message.
        /// </summary>
        private static Task<Boolean> _DoesFileExistAsync(StorageFolder folder, String fileName)
        {
            try
            {
                if (folder != null)
                {
                    // StartNew with an async lambda yields a Task<Task<bool>>, and .Result here
                    // unwraps only the outer task, so the method hands back the inner task that
                    // callers must still wait on.
                    return Task.Factory.StartNew(async () =>
                    {
                        try
                        {
                            // OpenIfExists means this call creates an empty "Database" folder when
                            // none exists, so even a negative check can leave that folder behind.
                            StorageFolder databaseFolder = await folder.CreateFolderAsync("Database", CreationCollisionOption.OpenIfExists);
                            // GetFileAsync throws when the file is missing, and the catch below
                            // turns that into false, so the null branch is not what reports
                            // absence.
                            StorageFile file = await databaseFolder.GetFileAsync(fileName);
                            if (file != null)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }).Result;
                }
                throw new Exception("WELNEFEN Database not found");
            }
            catch (Exception)
            {
                throw new Exception("WELNEFEN Database not found");
            }
        }

        /// <summary>
        /// True only when the database file exists and a read-only query over SettingsRecord
        /// completes without throwing. Errors are logged rather than rethrown.
        /// </summary>
        public static Boolean IsDatabaseExists()
        {
            Boolean isDBExists = false;
            try
            {
                StorageFolder folder = ConnectionManager.DBFolder;
                string fileName = ConnectionManager.DBFileName;
                // If ConnectionManager.DBFolder is null, _DoesFileExistAsync throws, the outer
                // catch logs it, and the method returns false.
                isDBExists = _DoesFileExistAsync(folder, fileName).Result;

                if (isDBExists)
                {
                    try
                    {
                        // The file check alone cannot tell an empty or schema-less file from a
                        // usable one, so this read of the Settings table confirms the schema. Only
                        // an exception here clears the flag.
                        using (EntityManager<SettingsRecord> entityMgr = new EntityManager<SettingsRecord>(ConnectionBehavior.ReadOnly))
                        {
                            if (entityMgr.GetAll() != null)
                            {
                                isDBExists = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: Schema is not created - " + ex.ToString(), LoggerType.Exception, true);
                        isDBExists = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: DB File not exist - " + ex.ToString(), LoggerType.Exception, true);
            }
            return isDBExists;
        }

        /// <summary>
        /// Runs on the thread pool and is exposed as an IAsyncOperation&lt;bool&gt;. The result is
        /// true when no database file exists, or when one exists and the two-table probe does not
        /// match. It is the cleanup result when the probe matches, and false if anything throws.
        /// </summary>
        public static IAsyncOperation<bool> CheckPreInstallationConditionsAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                Boolean checkPreInstallationCondition = false;
                try
                {
                    string fileName = ConnectionManager.DBFileName;
                    if (!_DoesFileExistAsync(ConnectionManager.DBFolder, fileName).Result)
                    {
                        checkPreInstallationCondition = true;
                    }
                    else if (CheckIfWin81InstallationAsyncHelper())
                    {
                        // This blocks the pool thread until every folder and file in the root
                        // folder has been deleted. Returning false here reports the condition as
                        // unmet.
                        checkPreInstallationCondition = CleanupLocalState().Result;
                    }
                    else
                    {
                        checkPreInstallationCondition = true;
                    }
                }
                catch (Exception)
                {
                    checkPreInstallationCondition = false;
                }
                return checkPreInstallationCondition;
            }).AsAsyncOperation<bool>();
        }

        /// <summary>
        /// Probes two tables with read-only single-row queries and returns true only in one
        /// combination. The MessageMapping query must throw, leaving the list null, and the Address
        /// query must complete. For example, if MessageMapping is missing but Address exists,
        /// nonDotNerDBExists becomes false while dotNetDBDontExists stays true, so the result is
        /// true. If MessageMapping answers with zero rows, the flag stays true and the result is
        /// false.
        /// </summary>
        private static bool CheckIfWin81InstallationAsyncHelper()
        {
            Boolean isWin81Installation = false;
            try
            {
                var dbFolder = ConnectionManager.DBFolder;
                try
                {
                    List<MessageMappingRecord> messsageMappingList = null;
                    Boolean nonDotNerDBExists = true;
                    Boolean dotNetDBDontExists = true;

                    // Each probe uses its own EntityManager so that a failure in the first query
                    // does not prevent the second from running.
                    using (EntityManager<MessageMappingRecord> entityMgr = new EntityManager<MessageMappingRecord>(ConnectionBehavior.ReadOnly))
                    {
                        try
                        {
                            String query = "SELECT * FROM [MessageMapping] LIMIT 1;";
                            messsageMappingList = entityMgr.ExecuteCommand(query);
                        }
                        //First SQL error
                        catch (SQLiteException sqlEx)
                        {
                            nonDotNerDBExists = false;
                            DBLogger.Log.LogMessage("CheckIfWin81InstallationAsyncHelper - " + sqlEx.ToString(), LoggerType.Exception, true);
                        }
                        //Second error
                        catch (Exception ex)
                        {
                            nonDotNerDBExists = false;
                            DBLogger.Log.LogMessage("CheckIfWin81InstallationAsyncHelper - " + ex.ToString(), LoggerType.Exception, true);
                        }
                    }

                    using (EntityManager<AddressRecord> entityMgr = new EntityManager<AddressRecord>(ConnectionBehavior.ReadOnly))
                    {
                        try
                        {
                            String addressQuery = "SELECT * FROM [Address] LIMIT 1;";
                            entityMgr.ExecuteCommand(addressQuery);
                            // Reaching this assignment means the Address query succeeded. Either
                            // catch below clears the flag, which makes the final condition false.
                            dotNetDBDontExists = true;
                        }
                        //Third SQL error
                        catch (SQLiteException sqlEx)
                        {
                            dotNetDBDontExists = false;

                            DBLogger.Log.LogMessage("CheckIfWin81InstallationAsyncHelper - " + sqlEx.ToString(), LoggerType.Exception, true);
                        }
                        //Fourth error
                        catch (Exception ex)
                        {
                            dotNetDBDontExists = false;

                            DBLogger.Log.LogMessage("CheckIfWin81InstallationAsyncHelper - " + ex.ToString(), LoggerType.Exception, true);
                        }
                    }
                    // All three parts must hold. A successful MessageMapping query sets the list
                    // and keeps nonDotNerDBExists true, so any readable MessageMapping table rules
                    // the match out.
                    if (messsageMappingList == null && !nonDotNerDBExists && dotNetDBDontExists)
                    {
                        isWin81Installation = true;
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("CheckIfWin81Installation - " + ex.ToString(), LoggerType.Exception, true);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("CheckIfWin81Installation - " + ex.ToString(), LoggerType.Exception, true);
            }

            return isWin81Installation;
        }

        /// <summary>
        /// Exposed as an IAsyncOperation&lt;string&gt;. It reads the first Settings row whose Key
        /// is 'MDN' and returns its Value. A missing row, an empty value or any exception yields
        /// string.Empty, with exceptions only logged.
        /// </summary>
        public static IAsyncOperation<string> GetSavedMDNAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                var mdn = string.Empty;
                try
                {
                    try
                    {
                        using (EntityManager<SettingsRecord> entityMgr = new EntityManager<SettingsRecord>(ConnectionBehavior.ReadOnly))
                        {
                            String query = "SELECT * FROM Settings WHERE Key = 'MDN'";
                            // FirstOrDefault applies to whatever ExecuteCommand returns, so
                            // duplicate MDN rows resolve to the first one the query yields.
                            var settingsMDN = entityMgr.ExecuteCommand(query).FirstOrDefault();

                            if (settingsMDN != null && !string.IsNullOrEmpty(settingsMDN.Value))
                            {
                                mdn = settingsMDN.Value.ToString();
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        DBLogger.Log.LogMessage("GetMDN - " + ex.ToString(), LoggerType.Exception, true);
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("GetMDN - " + ex.ToString(), LoggerType.Exception, true);
                }
                return mdn;

            }).AsAsyncOperation<string>();
        }

        /// <summary>
        /// Permanently deletes every subfolder and file directly under
        /// GlobalConstants.WELNEFENRootFolder. It returns true only if listing the folder again
        /// afterwards finds nothing. Any exception, such as a file still in use, is logged and
        /// yields false, with earlier deletions left in place.
        /// </summary>
        private static async Task<Boolean> CleanupLocalState()
        {
            Boolean isFilesInLocalStateDeleted = false;

            try
            {
                var folders = await GlobalConstants.WELNEFENRootFolder.GetFoldersAsync();
                var files = await GlobalConstants.WELNEFENRootFolder.GetFilesAsync();

                if (folders != null)
                {
                    foreach (StorageFolder eachFolder in folders)
                    {
                        // PermanentDelete skips the recycle bin, so nothing removed here can be
                        // restored.
                        await eachFolder.DeleteAsync(StorageDeleteOption.PermanentDelete);
                    }
                }
                if (files != null)
                {
                    foreach (StorageFile file in files)
                    {
                        await file.DeleteAsync(StorageDeleteOption.PermanentDelete);
                    }
                }
                // The folder is listed again instead of trusting the delete loops, so the result
                // reflects what actually remains on disk.
                folders = await GlobalConstants.WELNEFENRootFolder.GetFoldersAsync();
                files = await GlobalConstants.WELNEFENRootFolder.GetFilesAsync();
                if ((folders == null || folders.Count == 0) && (files == null || files.Count == 0))
                {
                    isFilesInLocalStateDeleted = true;
                }
                else
                {
                    isFilesInLocalStateDeleted = false;
                }
                folders = null;
                files = null;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("CheckIfWin81Installation - " + ex.ToString(), LoggerType.Exception, true);
            }
            return isFilesInLocalStateDeleted;
        }

        /// <summary>
        /// Opens a direct connection to DBFilePath and creates one table per record type, in order.
        /// It returns false on the first exception, leaving any tables created before it in place.
        /// </summary>
        private static bool CreateTables()
        {
            try
            {
                // storeDateTimeAsTicks: false is passed here and in DeleteAllDataFromAllTables, so
                // both connections are opened with the same date setting.
                using (var connection = new SQLiteConnection(ConnectionManager.DBFilePath, storeDateTimeAsTicks: false))
                {
                    connection.CreateTable<SettingsRecord>();
                    connection.CreateTable<ConversationRecord>();
                    connection.CreateTable<MessageRecord>();
                    connection.CreateTable<AttachmentRecord>();
                    connection.CreateTable<AttachmentTempRecord>();
                    connection.CreateTable<MessageMappingRecord>();
                    connection.CreateTable<DeliveryStatusRecord>();
                    connection.CreateTable<EventQueueRecord>();
                    connection.CreateTable<SyncSnapshotRecord>();
                    connection.CreateTable<ThemeRecord>();
                    connection.CreateTable<ThemeRecipientRecord>();
                    connection.CreateTable<BackupStoreCheckPointRecord>();
                    connection.CreateTable<VCardRecord>();
                    connection.CreateTable<VCardPropertyRecord>();
                    connection.CreateTable<LinkPreviewRecord>();
                    connection.CreateTable<LinkQueueRecord>();
                    connection.CreateTable<VCardQueueRecord>();
                    connection.CreateTable<WELNEFENContactRecord>();
                    // The composite index on Message(ConversationId, CreatedOn) is created after
                    // MessageRecord so the table exists by then. IF NOT EXISTS keeps a repeated
                    // schema run from failing on an index that already exists.
                    connection.CreateMultiColumnIndex("CREATE INDEX IF NOT EXISTS ConversationId_CreatedOn_Index ON Message(ConversationId, CreatedOn)");
                    connection.CreateTable<GroupRecord>();
                    connection.CreateTable<EnrollmentInfoRecord>();
                    connection.CreateTable<GroupProfileRecord>();
                    connection.CreateTable<ProfileRecord>();
                    connection.CreateTable<DeviceRecord>();
                    connection.CreateTable<OttSyncSnapshotRecord>();
                    connection.CreateTable<UserCommentRecord>();
                    connection.CreateTable<WelnefenMediaRecord>();
                    connection.CreateTable<GroupMessagingInviteRecord>();
                    connection.CreateTable<OttConfigRecord>();
                    connection.CreateTable<OttConfigExtendRecord>();
                    connection.CreateTable<OttEventsHistoryRecord>();
                    connection.CreateTable<ConversationsChangesHistoryRecord>();
                }
                return true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Exception, true);
                return false;
            }
        }
        /// <summary>
        /// Removes every row from each listed table but keeps the tables and indexes. It returns
        /// true when every DeleteAll completes. The first exception stops the sequence and returns
        /// false, and rows deleted before that point stay deleted because no transaction wraps the
        /// calls.
        /// </summary>
        public static Boolean DeleteAllDataFromAllTables()
        {
            try
            {
                // A using declaration disposes the connection when the method exits, including
                // when it exits through the catch block.
                using var connection = new SQLiteConnection(ConnectionManager.DBFilePath, storeDateTimeAsTicks: false);
                connection.DeleteAll<SettingsRecord>();
                // ThemeRecipientRecord rows are cleared before ThemeRecord rows. Keep this
                // relative order if the list is rearranged.
                connection.DeleteAll<ThemeRecipientRecord>();
                connection.DeleteAll<ThemeRecord>();
                connection.DeleteAll<ConversationRecord>();
                connection.DeleteAll<MessageRecord>();
                connection.DeleteAll<AttachmentRecord>();
                connection.DeleteAll<AttachmentTempRecord>();
                connection.DeleteAll<MessageMappingRecord>();
                connection.DeleteAll<DeliveryStatusRecord>();
                connection.DeleteAll<EventQueueRecord>();
                connection.DeleteAll<SyncSnapshotRecord>();
                connection.DeleteAll<BackupStoreCheckPointRecord>();
                connection.DeleteAll<VCardRecord>();
                connection.DeleteAll<VCardPropertyRecord>();
                connection.DeleteAll<LinkPreviewRecord>();
                connection.DeleteAll<LinkQueueRecord>();
                connection.DeleteAll<VCardQueueRecord>();
                connection.DeleteAll<WELNEFENContactRecord>();
                connection.DeleteAll<GroupRecord>();
                connection.DeleteAll<EnrollmentInfoRecord>();
                connection.DeleteAll<GroupProfileRecord>();
                connection.DeleteAll<ProfileRecord>();
                connection.DeleteAll<DeviceRecord>();
                connection.DeleteAll<OttSyncSnapshotRecord>();
                connection.DeleteAll<UserCommentRecord>();
                connection.DeleteAll<WelnefenMediaRecord>();
                connection.DeleteAll<GroupMessagingInviteRecord>();
                connection.DeleteAll<OttConfigRecord>();
                connection.DeleteAll<OttConfigExtendRecord>();
                connection.DeleteAll<OttEventsHistoryRecord>();
                connection.DeleteAll<ConversationsChangesHistoryRecord>();

                return true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Exception, true);
                return false;
            }
        }

        /// <summary>
        /// Public entry point for schema creation. It returns CreateTables' result, so false means
        /// some table or the index could not be created and the error has already been logged.
        /// </summary>
        public static Boolean CreateSchema()
        {

            return CreateTables();
        }
    }
}
