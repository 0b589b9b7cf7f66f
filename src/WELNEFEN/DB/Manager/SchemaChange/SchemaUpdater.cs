/*
 * Upgrades an existing SQLite database and its stored settings in place when the app version
 * changes, and reports percentage progress through a WinRT async operation. SchemaUpdate runs one
 * fixed sequence: settings fixes for the login token and MDN, index drops and creates, then a
 * single transaction that adds tables, columns and indexes through the DDL helpers, then data
 * rewrites that depend on those new columns. Almost every DDL step can be re-run, either through
 * IF NOT EXISTS / IF EXISTS or by swallowing the error an ALTER TABLE raises for a column that
 * already exists, so a partly upgraded file can go through the routine again. The DDL helpers work
 * on the transaction's connection passed to them, while the data-rewrite helpers open their own
 * connections from ConnectionManager.DBFilePath. A successful run ends by storing the installed
 * version; an uncaught failure returns false and leaves that version unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;

namespace WELNEFEN.DB.Manager.SchemaChange
{
    /// <summary>
    /// A sealed class with only static members and no fields, so each call reads the current
    /// database file and settings afresh and keeps no state between calls.
    /// </summary>
    public sealed class SchemaUpdater
    {
        /// <summary>
        /// dbAppVersion is compared only against the literal "FirstProductionBuild" to enable
        /// version-specific steps, and installedAppVersion is written to settings at the very end.
        /// Progress rises in fixed steps from 0 to 100, with 81 to 90 coming from the message-table
        /// loop, and the result is true only when every step up to the version save completed
        /// without an exception reaching the outer catch.
        /// </summary>
        public static IAsyncOperationWithProgress<bool, int> SchemaUpdate(string dbAppVersion, string installedAppVersion)
        {
            // AsyncInfo.Run wraps the work as an IAsyncOperationWithProgress<bool, int>, so WinRT
            // callers can await it and receive each int passed to progress.Report.
            return AsyncInfo.Run<bool, int>(async (cancellationToken, progress) =>
            {
                // Task.Run moves the synchronous SQLite calls and the blocking .Result waits onto
                // a thread-pool thread, so they do not run on the thread that started the
                // operation.
                return await Task.Run(() =>
                 {
                     bool result = false;
                     // Declared outside the try so the catch block can see a connection; each
                     // using block below assigns this same variable, so it holds whichever
                     // connection was opened last.
                     SQLiteConnection db = null;
                     progress.Report(0);

                     try
                     {

                         DBLogger.Log.LogMessage("Schema Updates: Encrypting Credentials...", LoggerType.DB);

                         // Only a database last written by the version "FirstProductionBuild" goes
                         // through the token check; any other value skips it, so progress goes
                         // straight from 0 to 10.
                         if (dbAppVersion == "FirstProductionBuild")
                         {
                             var oldLoginToken = SettingsDbQueries.GetSettingValueByKey("LOGINTOKEN");

                             bool isOldBuildToken = false;

                             // Decryption is used as a probe. If it succeeds, the stored token is
                             // already encrypted. If it throws (.Result wraps the failure in an
                             // AggregateException, which this catch still takes), the token is
                             // treated as plain text that needs encrypting.
                             try
                             {
                                 DBLogger.Log.LogMessage("Schema Updates: Trying to Decrypt Credentials...", LoggerType.DB);
                                 oldLoginToken = CommonUtility.DecryptDataAsync(oldLoginToken).Result;
                                 isOldBuildToken = false;
                                 DBLogger.Log.LogMessage("Schema Updates: Sucessfully Decrypt Credentials...", LoggerType.DB);
                             }
                             catch (Exception)
                             {
                                 isOldBuildToken = true;
                                 DBLogger.Log.LogMessage("Schema Updates: Encrypt Credentials required", LoggerType.DB);
                             }

                             if (isOldBuildToken)
                             {
                                 DBLogger.Log.LogMessage("Schema Updates: Encrypting Credential initiated...", LoggerType.DB);
                                 // EncryptOldLoginToken reads the token from settings again rather
                                 // than using oldLoginToken. It also returns true when no token is
                                 // stored, so the flag becomes false only when encrypting or
                                 // saving threw.
                                 UserSettingsImpl.IsLoginTokenEncrypted = EncryptOldLoginToken();
                                 DBLogger.Log.LogMessage("Schema Updates: Encrypting Credential completed", LoggerType.DB);
                             }
                             else
                             {
                                 UserSettingsImpl.IsLoginTokenEncrypted = true;
                             }
                             // This 5 is reported only inside the version branch.
                             progress.Report(5);
                         }

                         // Runs when GetFeaturesSupported returns the same literal, and then
                         // stores FEATURESSUPPORTED as the string "1" through SaveSettings.
                         if (SettingsDbQueries.GetFeaturesSupported() == "FirstProductionBuild")
                         {
                             var featuresSynupdate = new SettingsRecord();
                             featuresSynupdate.Key = "FEATURESSUPPORTED";
                             var featuresSupported = 1;
                             featuresSynupdate.Value = featuresSupported.ToString();
                             SettingsDbOperations.SaveSettings(featuresSynupdate);


                             // The MDN rewrite has its own try, so a failure here only logs and
                             // the schema update goes on.
                             try
                             {
                                 var currentMDN = UserSettingsImpl.MDN;
                                 // Only a non-empty MDN that contains no "+" is changed, so a
                                 // number that already carries a country code is left alone. For
                                 // example, a stored 5550100 is saved back as +15550100, and
                                 // MDN_COUNTRY_CODE is saved as +1.
                                 if (!String.IsNullOrEmpty(currentMDN) && !currentMDN.Contains("+"))
                                 {
                                     var mdnCountryCode = "+1";
                                     currentMDN = mdnCountryCode + currentMDN;

                                     var saveMdn = new SettingsRecord();
                                     saveMdn.Key = "MDN";
                                     saveMdn.Value = currentMDN;
                                     SettingsDbOperations.SaveSettings(saveMdn);

                                     var saveMdnCountryCodr = new SettingsRecord();
                                     saveMdnCountryCodr.Key = "MDN_COUNTRY_CODE";
                                     saveMdnCountryCodr.Value = mdnCountryCode;
                                     SettingsDbOperations.SaveSettings(saveMdnCountryCodr);

                                 }
                             }
                             catch (Exception)
                             {
                                 DBLogger.Log.LogMessage("MDN with country code not updated", LoggerType.DB);
                             }
                         }
                         
                         // Dropping this index before the transaction lets CreateIndexForOTT build
                         // Profile_OTTProfileId afresh as UNIQUE. Because that create uses IF NOT
                         // EXISTS, an index already under that name would otherwise stay with
                         // whatever definition it had.
                         using (db = new SQLiteConnection(ConnectionManager.DBFilePath))
                         {
                             db.Execute("DROP INDEX IF EXISTS Profile_OTTProfileId;");
                         }
                         
                         #region "SCHEMA CHANGE RELATED TO BACKUP,RESTORE,CONVERSATION REFRESH,ADD CONTACT AND DATABASE QUERIES"

                         // Everything from BeginTransaction to Commit runs in one transaction on
                         // this connection. SQLite DDL is transactional, so the tables, columns
                         // and indexes created here are committed together.
                         using (db = new SQLiteConnection(ConnectionManager.DBFilePath))
                         {
                             db.BeginTransaction();

                             #region "Remove unique key constraint from ConversationID("
                             // The plain CREATE INDEX below rebuilds this name without UNIQUE,
                             // whatever the old index was, so repeated DisplayConversationId
                             // values are accepted afterwards.
                             db.Execute("DROP INDEX IF EXISTS Conversation_DisplayConversationId;");

                             DBLogger.Log.LogMessage("Schema Updates: Remove Unique Key constraints from Conversation...", LoggerType.DB);

                             progress.Report(10);
                             #endregion

                             #region Creating Indexing
                             DBLogger.Log.LogMessage("Schema Updates: Creating Index...", LoggerType.DB);

                             // These CREATE INDEX calls have no try around them. If one fails, for
                             // example because its table does not exist, the exception leaves the
                             // transaction and goes to the outer catch, and none of the later
                             // steps run.
                             db.Execute("CREATE INDEX IF NOT EXISTS Attachment_MessageId ON Attachment(MessageId)");
                             db.Execute("CREATE INDEX IF NOT EXISTS Attachment_AttachmentType ON Attachment(AttachmentType)");
                             db.Execute("CREATE INDEX IF NOT EXISTS Conversation_DisplayConversationId ON Conversation(DisplayConversationId)");
                             db.Execute("CREATE INDEX IF NOT EXISTS DeliveryStatus_MessageId ON DeliveryStatus(MessageId)");
                             db.Execute("CREATE INDEX IF NOT EXISTS LinkPreview_MessageId ON LinkPreview(MessageId)");
                             db.Execute("CREATE INDEX IF NOT EXISTS MessageMapping_Hash ON MessageMapping(Hash)");
                             db.Execute("CREATE INDEX IF NOT EXISTS MessageMapping_MessageId ON MessageMapping(MessageId)");
                             db.Execute("CREATE INDEX IF NOT EXISTS Message_ConversationId ON Message(ConversationId)");
                             db.Execute("CREATE INDEX IF NOT EXISTS Message_CreatedOn ON Message(CreatedOn)");
                             // A composite index on (ConversationId, CreatedOn) lets SQLite serve
                             // a ConversationId filter combined with a CreatedOn range or sort
                             // from a single index.
                             db.CreateMultiColumnIndex("CREATE INDEX IF NOT EXISTS ConversationId_CreatedOn_Index ON Message(ConversationId, CreatedOn)");
                             db.Execute("CREATE INDEX IF NOT EXISTS VCardProperty_VCardId ON VCardProperty(VCardId)");
                             db.Execute("CREATE INDEX IF NOT EXISTS VCard_AttachmentId ON VCard(AttachmentId)");

                             progress.Report(20);

                             #endregion

                             #region "Create Contact Table"
                             DBLogger.Log.LogMessage("Schema Updates: Creating Contacts...", LoggerType.DB);

                             // With IF NOT EXISTS, a WELNEFENContact table that already exists
                             // keeps its own columns, and this definition is used only when the
                             // table is absent. CreateIndexForOTT later puts a unique index on its
                             // MDN column.
                             db.Execute(@"CREATE TABLE IF NOT EXISTS 'WELNEFENContact'(
                                                      'Id' integer primary key autoincrement not null,
                                                      'ContentType' integer,
                                                      'KindType' integer,
                                                      'RingToneToken' varchar(140),
                                                      'MDN' varchar(140),
                                                      'AggregateId' varchar(140),
                                                      'RemoteId' varchar(140),
                                                      'ContactListId' varchar(140),
                                                      'ContactStoreId' varchar(140),
                                                      'IsMe' integer,
                                                      'LastUpdateOn' datetime,
                                                      'FirstName' varchar(140),
                                                      'FullName' varchar(140),
                                                      'LastName' varchar(140),
                                                      'MiddleName' varchar(140),
                                                      'Name' varchar(140),
                                                      'Nickname' varchar(140),
                                                      'DisplayName' varchar(140),
                                                      'DisplayNameOverride' varchar(140),
                                                      'AvatarLargeFileName' varchar(140),
                                                      'AvatarDisplayPictureFileName' varchar(140),
                                                      'AvatarSmallFileName' varchar(140),
                                                      'AvatarThumbnaileFileName' varchar(140))");


                             progress.Report(30);

                             #endregion

                             #region Add ContentType Column in Message Table
                             DBLogger.Log.LogMessage("Schema Updates: Adding ContentType in Message...", LoggerType.DB);

                             // ALTER TABLE ADD COLUMN raises an error when the column already
                             // exists. The empty catch turns that into a no-op so the step can be
                             // repeated, but it also silences any other failure of this statement.
                             try
                             {
                                 db.Execute("ALTER TABLE Message ADD COLUMN ContentType INT");
                             }
                             catch (Exception) { }
                             #endregion

                             #region Add ErrorMessage Column in Message Table
                             DBLogger.Log.LogMessage("Schema Updates: Adding ErrorMessage in Message...", LoggerType.DB);

                             try
                             {
                                 db.Execute("ALTER TABLE Message ADD COLUMN ErrorMessage varchar(140)");
                             }
                             catch (Exception) { }
                             #endregion

                             #region Add Duration Column in Attachment Table
                             DBLogger.Log.LogMessage("Schema Updates: Adding Duration in Attachment...", LoggerType.DB);

                             try
                             {
                                 db.Execute("ALTER TABLE Attachment ADD COLUMN Duration INT");
                             }
                             catch (Exception) { }

                             #endregion

                             // Progress 40, taken after the Message and Attachment columns have
                             // been added.
                             progress.Report(40);

                             #region Add IsUIDMappingDone Column in BackupStoreCheckPoint Table
                             DBLogger.Log.LogMessage("Schema Updates: Adding IsUIDMappingDone in BackupStoreCheckPoint...", LoggerType.DB);
                             try
                             {
                                 db.Execute("ALTER TABLE BackupStoreCheckPoint ADD COLUMN IsUIDMappingDone INT");
                             }
                             catch (Exception) { }

                             #endregion

                             progress.Report(50);

                             #region Add ComposeMessageType Column in Conversation
                             DBLogger.Log.LogMessage("Schema Updates: Adding ComposeMessageType in Conversation...", LoggerType.DB);

                             try
                             {
                                 db.Execute("ALTER TABLE Conversation ADD COLUMN ComposeMessageType INT");
                             }
                             catch (Exception) { }

                             #endregion
                             progress.Report(55);

                             // Order matters here: the tables made here (UserComment, Profile,
                             // Group, GroupProfile, EnrollmentInfo, Device) must exist before
                             // CreateIndexForOTT indexes them. Any statement in this call that
                             // fails aborts the whole transaction through the outer catch.
                             CreateOTTRelatedTables(db);

                             progress.Report(60);

                             // Adds the Message and Conversation OTT columns that
                             // CreateIndexForOTT indexes and that the post-commit updates read and
                             // write. Each column is attempted independently.
                             AlterExistingTablesForOTT(db);

                             progress.Report(70);

                             // Failures inside this call are caught there and do not stop the
                             // commit, so an index that could not be built is simply absent
                             // afterwards.
                             CreateIndexForOTT(db);

                             progress.Report(75);

                             // Commit is reached only if no unguarded statement threw. Otherwise,
                             // control goes to the outer catch with the transaction still open.
                             db.Commit();

                         }
                         // CreateIndexForOTT created Group_OTTGroupId as a unique index inside the
                         // committed transaction. This separate connection drops it right
                         // afterwards, so Group ends up without an index of that name.
                         using (db = new SQLiteConnection(ConnectionManager.DBFilePath))
                         {
                             db.Execute("DROP INDEX IF EXISTS Group_OTTGroupId;");
                         }
                         // Runs after the commit because it joins on Group and writes
                         // Conversation.OTTGroupType, both created in the transaction. It opens
                         // its own connection, so the db passed here, already used by the using
                         // block above, is not the one it queries.
                         UpdateExistingConversationOTTGroupType(db);
                         progress.Report(80);

                         // The data rewrites below change existing values rather than schema. They
                         // are gated on the old version because they are not idempotent: each run
                         // would shift the timestamps again.
                         if (dbAppVersion == "FirstProductionBuild")
                         {
                             using (db = new SQLiteConnection(ConnectionManager.DBFilePath))
                             {
                                 // Sets ConversationType to 1 for every conversation row. The
                                 // column was added in the transaction above, so this must come
                                 // after the commit.
                                 db.Execute("Update Conversation SET ConversationType = 1;");
                                 DBLogger.Log.LogMessage("conversation updated to ConversationType = 1", LoggerType.DB);
                             }

                             // Passing 80 makes the helper report 81 through 90, one value per
                             // page of messages.
                             UpdateUTCDateTimeInMessageTableOnlyProductionBuild(progress, 80);
                             DBLogger.Log.LogMessage("update UTC Datetime in Message table Only on ProductionBuild", LoggerType.DB);

                             // Converts conversation timestamps in one transaction. The next value
                             // reported after this is 100.
                             UpdateUpdateUTCDateTimeInConversationTable(progress, 90);
                             DBLogger.Log.LogMessage("update UTC Datetime in conversation table Only on ProductionBuild", LoggerType.DB);
                         }
                        
                         #endregion
                         progress.Report(100);
                         DBLogger.Log.LogMessage("Schema Updates: Updating Installation Version details...", LoggerType.DB);

                         // Reached only when no earlier step threw. After a failed run, the stored
                         // installed version keeps its previous value.
                         UserSettingsImpl.InstalledAppVersion = installedAppVersion;
                         DBLogger.Log.LogMessage("Schema Updates Completed Sucessfully...", LoggerType.DB);
                         result = true;
                     }
                     catch (Exception)
                     {
                         // Rollback is tried only when db was assigned and still reports a handle.
                         // db refers to the connection opened most recently, which may not be the
                         // transactional one.
                         if (db != null && db.Handle != null)
                             db.Rollback();

                         // The exception itself is not included in this log entry, and the
                         // operation completes with false rather than faulting.
                         DBLogger.Log.LogMessage("Info at WELNEFEN.DB.Manager Layer: SchemaUpdate() ", LoggerType.Write);
                         result = false;
                     }
                     return result;
                 });
            });

           
        }
        
        /// <summary>
        /// Shifts CreatedOn of every message with IsDeleted = 0 from local time to UTC. It reads
        /// the messages in 10 offset pages on one connection and one transaction, commits once at
        /// the end, and reports currentProgress + 1 through currentProgress + 10. Errors are logged
        /// and never passed to SchemaUpdate.
        /// </summary>
        private static void UpdateUTCDateTimeInMessageTableOnlyProductionBuild(IProgress<int> progress, int currentProgress)
        {
            try
            {

                // The page size is the ceiling of totalRows / 10, so ten pages always cover every
                // row. With 25 rows: 25 / 10 = 2 and 25 % 10 = 5, so fetchRows becomes 3, and
                // offsets 0, 3, …, 27 read up to 30 rows. With 0 rows (also the result when
                // counting fails), fetchRows is 0 and each page is empty.
                int NoOfIteration = 10;
                var totalRows = GetTotalMessageCount();
                int moduloRows = totalRows % NoOfIteration;
                int fetchRows = totalRows / NoOfIteration;
                if (moduloRows != 0)
                {
                    fetchRows++;
                }
                int rowIndex = 0;

                Stopwatch stopwatch = Stopwatch.StartNew();
                stopwatch.Restart();

                // One transaction spans all pages and commits once after the loop. Updates that
                // change only CreatedOn leave the IsDeleted = 0 filter unchanged, so the row
                // counts behind the offsets stay the same from page to page.
                using (SQLiteConnection db = new SQLiteConnection(ConnectionManager.DBFilePath))
                {
                    db.BeginTransaction();
                    for (int iteration = 0; iteration < NoOfIteration; iteration++)
                    {
                        try
                        {
                            IList<MessageRecord> messageList = new List<MessageRecord>();
                            // we have to change if query changes
                            var getmessageQuery = "SELECT * FROM [MESSAGE] WHERE [IsDeleted] = 0 LIMIT ?,?;";
                            // The two parameters bind to SQLite's LIMIT offset, count form:
                            // rowIndex rows are skipped and at most fetchRows are returned.
                            messageList = db.Query<MessageRecord>(getmessageQuery, rowIndex, fetchRows);
                            DBLogger.Log.LogMessage("Iteration : " + iteration + " rowIndex :  " + rowIndex + " fetchRows :" + fetchRows, LoggerType.ALL);
                            foreach (MessageRecord message in messageList)
                            {
                                // Each message has its own try, so a single failed conversion or
                                // update is logged and the rest of the page continues.
                                try
                                {
                                    // The UTC offset is looked up for the stored wall-clock time,
                                    // so daylight-saving changes on that date apply. Example:
                                    // 10:00 stored under a +05:30 offset becomes 04:30, and under
                                    // −05:00 it becomes 15:00.
                                    message.CreatedOn = message.CreatedOn.Subtract(TimeZoneInfo.Local.GetUtcOffset(message.CreatedOn.DateTime));
                                    db.Update(message);
                                }
                                catch (Exception ex)
                                {
                                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: (UpdateUTCDateTimeInMessageTableOnlyProductionBuild) @ messageList" + ex.ToString(), LoggerType.DB);
                                }
                            }

                            // rowIndex moves forward and progress is reported only after a page is
                            // processed. If the query throws, the outer catch skips both, so the
                            // next iteration reads the same offset again and that step's progress
                            // value is never reported.
                            rowIndex = rowIndex + fetchRows;
                            progress.Report(currentProgress + iteration + 1);
                        }
                        catch (Exception ex)
                        {
                            DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: (UpdateUTCDateTimeInMessageTableOnlyProductionBuild) @ noOfIteration " + ex.ToString(), LoggerType.ALL);
                        }

                    }
                    // Commit is reached even when some pages or messages failed, so the successful
                    // conversions are kept.
                    db.Commit();
                }
                stopwatch.Stop();
            }
            catch (Exception ex)
            {
                // Catches failures such as a connection or transaction error. It only logs, so
                // SchemaUpdate goes on to the conversation table.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ALL);
            }
        }

        /// <summary>
        /// Shifts CreatedOn of every conversation returned by GetAllConversation from local time to
        /// UTC, with the same offset rule as for messages, and commits all of them in one
        /// transaction. Unlike the message conversion, any failing row ends the whole method before
        /// Commit, and that is only logged.
        /// </summary>
        private static void UpdateUpdateUTCDateTimeInConversationTable(IProgress<int> progress, int currentProgress)
        {
            try
            {
                IList<ConversationRecord> conversations = GetAllConversation();
                // A null list means the query failed. In that case, nothing is converted and no
                // connection is opened.
                if (conversations != null)
                {
                    using (SQLiteConnection db = new SQLiteConnection(ConnectionManager.DBFilePath))
                    {
                        db.BeginTransaction();
                        foreach (ConversationRecord objconversation in conversations)
                        {
                            objconversation.CreatedOn = objconversation.CreatedOn.Subtract(TimeZoneInfo.Local.GetUtcOffset(objconversation.CreatedOn.DateTime));
                            db.Update(objconversation);
                        }
                        db.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ALL);
            }
        }

        /// <summary>
        /// Returns every Conversation row with IsDeleting = 0. The filter column differs from the
        /// IsDeleted used for messages. A failure yields null, while no matching rows yields
        /// whatever the query returns.
        /// </summary>
        private static IList<ConversationRecord> GetAllConversation()
        {
            List<ConversationRecord> conversationList = null;

            try
            {
                using (SQLiteConnection db = new SQLiteConnection(ConnectionManager.DBFilePath))
                {
                    var getConversationList = @"SELECT * FROM [Conversation] WHERE [IsDeleting] = 0;";
                    // The empty object array supplies no bind parameters, since the SQL has no
                    // placeholders.
                    conversationList = db.Query<ConversationRecord>(getConversationList, new object[] { });
                }

            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ALL);
            }

            return conversationList;
        }

        /// <summary>
        /// Counts non-deleted messages, using the same IsDeleted = 0 filter as the paging query, so
        /// the page size covers exactly the rows that query can return. It returns 0 when the count
        /// fails.
        /// </summary>
        private static int GetTotalMessageCount()
        {
            var totalMessageCount = 0;
            try
            {
                using (SQLiteConnection db = new SQLiteConnection(ConnectionManager.DBFilePath))
                {
                    var getTotalConversatin = @"SELECT Count(*) as [TotalMessage] 
                                                       FROM [MESSAGE] 
                                                       WHERE [IsDeleted] = 0";

                    totalMessageCount = db.ExecuteScalar<int>(getTotalConversatin);

                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ALL);
            }

            return totalMessageCount;
        }

        /// <summary>
        /// Copies each OTT group's privacy flag into Conversation.OTTGroupType for conversations
        /// linked to a Group row by OTTGroupId, with one UPDATE per row. It runs outside any
        /// explicit transaction, and a failure stops it where it is without affecting
        /// SchemaUpdate's result.
        /// </summary>
        private static void UpdateExistingConversationOTTGroupType(SQLiteConnection db)
        {
            try
            {
                // The parameter is reassigned to a new connection here. The caller's variable is
                // unaffected, and the connection it passed in is not used.
                using (db = new SQLiteConnection(ConnectionManager.DBFilePath))
                {
                    // The INNER JOIN returns only conversations whose OTTGroupId matches a Group
                    // row, so other conversations keep their current OTTGroupType. Group is
                    // bracketed because GROUP is an SQL keyword.
                    var results =
                        db.Query<ConversationPrivacy>(
                            @"SELECT C.Id, G.IsPrivateGroup from Conversation as C
                            INNER JOIN[Group] as G  on C.OTTGroupId = G.OTTGroupId; ");

                    foreach (var item in results)
                    {
                        // The initial MAXGROUPLIMIT is always replaced. IsPrivateGroup 0 maps to
                        // PUBLIC, and any other value maps to PRIVATE.
                        var type = OTTGroupType.MAXGROUPLIMIT;
                        if (item.IsPrivateGroup == 0)
                            type = OTTGroupType.PUBLIC;
                        else
                            type = OTTGroupType.PRIVATE;

                        // The enum is stored as its int value, matching the int OTTGroupType
                        // column added in AlterExistingTablesForOTT.
                        db.Execute("Update Conversation Set OTTGroupType = ? WHERE Id =?", (int)type, item.Id);
                    }

                }
            }
            catch (Exception)
            {
                DBLogger.Log.LogMessage("Info at WELNEFEN.DB.Manager Layer: UpdateExistingConversationOTTGroupType() ", LoggerType.Write);
            }



        }

        /// <summary>
        /// Builds the OTT lookup indexes on the transaction's connection. A single try covers every
        /// statement, so the first failure skips all remaining indexes, yet the method returns
        /// normally and the caller still commits.
        /// </summary>
        private static void CreateIndexForOTT(SQLiteConnection db)
        {
            try
            {
                // A unique index cannot be created while the column already holds duplicates, for
                // example two WELNEFENContact rows with the same MDN. Such a failure would end
                // this method at that point.
                db.Execute("CREATE UNIQUE INDEX IF NOT EXISTS WELNEFENContact_MDN on WELNEFENContact(MDN)");
                db.Execute("CREATE INDEX  IF NOT EXISTS UserComment_MessageId on UserComment(MessageId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS UserComment_OTTMessageId on UserComment(OTTMessageId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS UserComment_OTTProfileId on UserComment(OTTProfileId)");
                // SchemaUpdate dropped any existing index of this name before the transaction, so
                // this statement always creates it as unique unless duplicate OTTProfileId values
                // prevent it.
                db.Execute("CREATE UNIQUE INDEX IF NOT EXISTS Profile_OTTProfileId on Profile(OTTProfileId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS Message_OTTGroupId on Message(OTTGroupId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS Message_OTTMessageId on Message(OTTMessageId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS Message_ClientMessageId on Message(ClientMessageId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS Conversation_OTTGroupId on Conversation(OTTGroupId)");
                // Group is quoted because it is an SQL keyword. SchemaUpdate drops this index
                // again after the commit.
                db.Execute("CREATE UNIQUE INDEX IF NOT EXISTS Group_OTTGroupId on 'Group'(OTTGroupId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS GroupProfile_OTTProfileId on GroupProfile(OTTProfileId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS GroupProfile_OTTGroupId on GroupProfile(OTTGroupId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS EnrollmentInfo_OTTProfileId on EnrollmentInfo(OTTProfileId)");
                db.Execute("CREATE INDEX  IF NOT EXISTS Device_OTTProfileId on Device(OTTProfileId)");
            }
            catch (Exception)
            {
                DBLogger.Log.LogMessage("Info at WELNEFEN.DB.Manager Layer: CreateIndexForOTT() ", LoggerType.Write);
            }
        }

        /// <summary>
        /// Adds the OTT-era columns to EventQueue, Message, DeliveryStatus, Conversation and
        /// Attachment on the transaction's connection. Each ALTER has its own empty catch, so a
        /// column that already exists, or any other failure, skips only that one column.
        /// </summary>
        private static void AlterExistingTablesForOTT(SQLiteConnection db)
        {
            #region Add PayloadIdentifier Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding PayloadIdentifier in EventQueue...", LoggerType.DB);

            try
            {
                // Like each ALTER below, this raises an error if the column is already present,
                // and the empty catch turns that into a no-op on a re-run.
                db.Execute("ALTER TABLE EventQueue ADD COLUMN PayloadIdentifier varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add IsOTTChannel Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding IsOTTChannel in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN IsOTTChannel int");
            }
            catch (Exception) { }
            #endregion

            #region Add ReferenceEventId Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding ReferenceEventId in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN ReferenceEventId int");
            }
            catch (Exception) { }
            #endregion

            #region Add IsProcessing Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding IsProcessing in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN IsProcessing int");
            }
            catch (Exception) { }
            #endregion

            #region Add OTTMessageId Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding OTTMessageId in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN OTTMessageId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add ClientMessageId Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding ClientMessageId in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN ClientMessageId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add CreatedOn Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding CreatedOn in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN CreatedOn datetime");
            }
            catch (Exception) { }
            #endregion

            #region Add UpdatedOn Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding UpdatedOn in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN UpdatedOn datetime");
            }
            catch (Exception) { }
            #endregion

            #region Add LastSeenMessageTime Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding LastSeenMessageTime in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN LastSeenMessageTime datetime");
            }
            catch (Exception) { }
            #endregion

            #region Add SessionRetryCount Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding SessionRetryCount in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN SessionRetryCount int");
            }
            catch (Exception) { }
            #endregion

            #region Add GroupId Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding GroupId in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN GroupId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add SenderSubscriberId Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding SenderSubscriberId in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN SenderSubscriberId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add WELNEFENMediaId Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding WELNEFENMediaId in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN WELNEFENMediaId int");
            }
            catch (Exception) { }

            #endregion

            #region Add MessagingChannelFlagType Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding MessagingChannelFlagType in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN MessagingChannelFlagType  int");
            }
            catch (Exception) { }
            #endregion

            #region Add AdditionalInfo1 Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding AdditionalInfo1 in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN AdditionalInfo1 varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add AdditionalInfo2 Column in EventQueue Table
            DBLogger.Log.LogMessage("Schema Updates: Adding AdditionalInfo2 in EventQueue...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE EventQueue ADD COLUMN AdditionalInfo2 varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add OTTMessageId Column in Message Table
            // The Message columns added here, OTTMessageId, ClientMessageId and OTTGroupId, are
            // the ones CreateIndexForOTT indexes. That is why this method runs before it.
            DBLogger.Log.LogMessage("Schema Updates: Adding OTTMessageId in Message...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Message ADD COLUMN OTTMessageId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add ClientMessageId Column in Message Table
            DBLogger.Log.LogMessage("Schema Updates: Adding ClientMessageId in Message...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Message ADD COLUMN ClientMessageId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add OTTGroupId Column in Message Table
            DBLogger.Log.LogMessage("Schema Updates: Adding OTTGroupId in Message...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Message ADD COLUMN OTTGroupId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add ReadDateTime Column in DeliveryStatus Table
            DBLogger.Log.LogMessage("Schema Updates: Adding ReadDateTime in DeliveryStatus...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE DeliveryStatus ADD COLUMN ReadDateTime datetime");
            }
            catch (Exception) { }
            #endregion

            #region Add DeliveryDateTime Column in DeliveryStatus Table
            DBLogger.Log.LogMessage("Schema Updates: Adding DeliveryDateTime in DeliveryStatus...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE DeliveryStatus ADD COLUMN DeliveryDateTime datetime");
            }
            catch (Exception) { }
            #endregion

            #region Add IsRead Column in DeliveryStatus Table
            DBLogger.Log.LogMessage("Schema Updates: Adding IsRead in DeliveryStatus...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE DeliveryStatus ADD COLUMN IsRead int");
            }
            catch (Exception) { }
            #endregion

            #region Add OTTGroupId Column in Conversation Table
            // Conversation.OTTGroupId is the join key in UpdateExistingConversationOTTGroupType,
            // and OTTGroupType, added a few steps later, is the column it writes.
            DBLogger.Log.LogMessage("Schema Updates: Adding OTTGroupId in Conversation...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Conversation ADD COLUMN OTTGroupId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add ConversationType Column in Conversation Table
            DBLogger.Log.LogMessage("Schema Updates: Adding ConversationType in Conversation...", LoggerType.DB);

            try
            {
                // ConversationType must exist before SchemaUpdate sets it to 1 for the
                // "FirstProductionBuild" upgrade path.
                db.Execute("ALTER TABLE Conversation ADD COLUMN ConversationType int");
            }
            catch (Exception) { }
            #endregion

            #region Add LastOTTMessageReadDateTime Column in Conversation Table
            DBLogger.Log.LogMessage("Schema Updates: Adding LastOTTMessageReadDateTime in Conversation...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Conversation ADD COLUMN LastOTTMessageReadDateTime datetime");
            }
            catch (Exception) { }
            #endregion

            #region Add ClientMessageId Column in Conversation Table
            DBLogger.Log.LogMessage("Schema Updates: Adding ClientMessageId in Conversation...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Conversation ADD COLUMN ClientMessageId varchar(140)");
            }
            catch (Exception) { }
            #endregion

            #region Add OTTGroupType Column in Conversation Table
            DBLogger.Log.LogMessage("Schema Updates: Adding OTTGroupType in Conversation...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Conversation ADD COLUMN OTTGroupType int");
            }
            catch (Exception) { }
            #endregion

            #region Add MediaUrl Column in Attachment Table
            DBLogger.Log.LogMessage("Schema Updates: Adding MediaUrl in Attachment...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Attachment ADD COLUMN MediaUrl  varchar(140)");
            }
            catch (Exception) { }

            #endregion

            #region Add IsUploaded Column in Attachment Table
            DBLogger.Log.LogMessage("Schema Updates: Adding IsUploaded in Attachment...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Attachment ADD COLUMN IsUploaded  int");
            }
            catch (Exception) { }
            #endregion

            #region Add Width Column in Attachment Table
            DBLogger.Log.LogMessage("Schema Updates: Adding Width in Attachment...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Attachment ADD COLUMN Width  float");
            }
            catch (Exception) { }
            #endregion

            #region Add Height Column in Attachment Table
            DBLogger.Log.LogMessage("Schema Updates: Adding Height in Attachment...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Attachment ADD COLUMN Height  float");
            }
            catch (Exception) { }
            #endregion

            #region Add IsDownloaded Column in Attachment Table
            DBLogger.Log.LogMessage("Schema Updates: Adding IsDownloaded in Attachment...", LoggerType.DB);

            try
            {
                db.Execute("ALTER TABLE Attachment ADD COLUMN IsDownloaded  int");
            }
            catch (Exception) { }
            #endregion
        }

        /// <summary>
        /// Creates the OTT tables with IF NOT EXISTS, so tables that already exist keep their
        /// current columns. The CREATE statements have no try, so any failure propagates to
        /// SchemaUpdate and the transaction is not committed. Only the two trailing ALTERs are
        /// guarded.
        /// </summary>
        private static void CreateOTTRelatedTables(SQLiteConnection db)
        {

            #region WELNEFENMedia Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'WELNEFENMedia'(
                                                    'Id' integer primary key autoincrement not null ,
                                                    'GroupId' integer ,
                                                    'MessageId' integer ,
                                                    'MIMEHeader' varchar(140) ,
                                                    'AttachmentType' integer ,
                                                    'IsSaved' integer ,
                                                    'Size' float ,
                                                    'Width' float ,
                                                    'Height' float ,
                                                    'IsUploaded' integer ,
                                                    'IsDownloaded' integer ,
                                                    'UploadedMediaUrl' varchar(140) ,
                                                    'DownloadMediaUrl' varchar(140) ,
                                                    'NotificationId' varchar(140) ,
                                                    'FullyQualifiedFilePath' varchar(140) ,
                                                    'FullyQualifiedThumbnailPath' varchar(140) ,
                                                    'ErrorCode' integer )");

            #endregion


            #region UserComment Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'UserComment'(
                                                    'Id' integer primary key autoincrement not null ,
                                                    'MessageId' integer ,
                                                    'OTTMessageId' varchar(140) ,
                                                    'OTTProfileId' varchar(140) ,
                                                    'Comment' varchar(140) ,
                                                    'Emoticon' varchar(140) ,
                                                    'CreatedDateTime' datetime )");

            #endregion

            #region Profile Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'Profile'(
                                                    'Id' integer primary key autoincrement not null ,
                                                    'OTTProfileId' varchar(140) ,
                                                    'MDN' varchar(140) ,
                                                    'Email' varchar(140) ,
                                                    'Name' varchar(140) ,
                                                    'Version' integer ,
                                                    'IsAvatarAvailable' integer ,
                                                    'AvatarURL' varchar(140) ,
                                                    'AvatarPath' varchar(140) ,
                                                    'CreatedOn' datetime ,
                                                    'UpdatedOn' datetime ,
                                                    'WELNEFENContactID' integer ,
                                                    'IsActive' integer ,
                                                    'IsProvision' integer )");

            #endregion

            #region OTTSyncSnapshot Table
            // Like GroupProfile, Device and OTTConfigExtend, this table has no declared key. Rows
            // are identified only by SQLite's implicit rowid, and duplicate values are accepted.
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'OTTSyncSnapshot'(
                                                    'OTTGroupId' varchar(140),
                                                    'MaxTime' datetime,
                                                    'MinTime' datetime )");

            #endregion

            #region GroupProfile Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'GroupProfile'('OTTGroupId' varchar(140) ,
                                                    'OTTProfileId' varchar(140) ,
                                                    'IsAdmin' integer)");

            #endregion

            #region Group Table
            // This definition already includes CreatedType. The guarded ALTER at the end of this
            // method exists for Group tables that predate it.
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'Group'(
                                                    'Id' integer primary key autoincrement not null ,
                                                    'OTTGroupId' varchar(140) ,
                                                    'GroupStatusType' integer ,
                                                    'Name' varchar(140) ,
                                                    'AvatarURL' varchar(140) ,
                                                    'BackgroundURL' varchar(140) ,
                                                    'AvatarPath' varchar(140) ,
                                                    'BackgroundPath' varchar(140) ,
                                                    'CreatorOTTProfileId' varchar(140) ,
                                                    'CreatedOn' datetime ,
                                                    'UpdatedOn' datetime ,
                                                    'IsPrivateGroup' integer ,
                                                    'LongCode' varchar(140) ,
                                                    'CreatedType'  integer)");

            #endregion

            #region EnrollmentInfo Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'EnrollmentInfo'(
                                                    'Id' integer primary key autoincrement not null ,
                                                    'OTTProfileId' varchar(140) ,
                                                    'SubscriberStatusType' integer ,
                                                    'Birthday' datetime ,
                                                    'SupportedFeatures' varchar(140) ,
                                                    'CreatedOn' datetime ,
                                                    'UpdatedOn' datetime)");

            #endregion

            #region Device Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'Device'(
                                                    'DeviceId' varchar(140) ,
                                                    'OTTProfileId' varchar(140) ,
                                                    'DeviceName' varchar(140) ,
                                                    'DeviceType' integer ,
                                                    'DeviceModel' varchar(140) ,
                                                    'LoginToken' varchar(140) ,
                                                    'PushNotificationURL' varchar(140) ,
                                                    'OSVersion' varchar(140) ,
                                                    'FailedAttempts' integer ,
                                                    'AppName' varchar(140))");

            #endregion

            #region GroupMessagingInvite Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'GroupMessagingInvite'( 
                                                   'Id' integer primary key autoincrement not null,
                                                    'MDN' integer,
                                                    'ActionType' integer)");

            #endregion

            #region OTTConfig Table
            // Key is the primary key, so OTTConfig holds at most one row per key. OTTConfigExtend
            // below has no such constraint.
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'OTTConfig'(
                                                    'Key' varchar(140) primary key not null,
                                                    'Value' varchar(140),
                                                    'OverWrite' integer)");
            #endregion

            #region OTTConfigExtend Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'OTTConfigExtend'(
                                                    'Key' varchar(140),
                                                    'Value' varchar(140))");
            #endregion

            #region OTTEventsHistory Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'OTTEventsHistory'(
                                                    'Id' integer primary key autoincrement not null,
                                                    'Hash' varchar(256),
                                                    'MessageId' integer,
                                                    'OTTPayloadType' integer,
                                                    'Time' datetime)");
            #endregion

            #region ConversationsChangesHistory Table
            db.Execute(@"CREATE TABLE IF NOT EXISTS 'ConversationsChangesHistory'(
                                                    'Id' integer primary key autoincrement not null,
                                                    'ConversationId' integer)");
            #endregion

            #region Add CreatedType Column in Group Table

            DBLogger.Log.LogMessage("Schema Updates: Adding CreatedType in Group...", LoggerType.DB);

            try
            {
                // On a Group table created just above, CreatedType already exists and this ALTER
                // fails silently. On an older Group table that IF NOT EXISTS left untouched, it
                // adds the column.
                db.Execute("ALTER TABLE [Group] ADD COLUMN CreatedType integer");
            }
            catch (Exception) { }

            #endregion

            #region Add DevicePrefix Column in Device Table

            DBLogger.Log.LogMessage("Schema Updates: Adding CreatedType in Device...", LoggerType.DB);

            try
            {
                // DevicePrefix is not in the Device CREATE statement, so this ALTER adds it both
                // to a newly created table and to an existing one.
                db.Execute("ALTER TABLE [Device] ADD COLUMN DevicePrefix integer");
            }
            catch (Exception) { }

            #endregion


        }


        /// <summary>
        /// Re-saves the stored LOGINTOKEN in encrypted form and records ISLOGINTOKENENCRYPTED. It
        /// returns false only when reading, encrypting or saving throws, and it writes nothing to
        /// settings in that case unless the first save already went through.
        /// </summary>
        private static bool EncryptOldLoginToken()
        {
            try
            {
                var token = SettingsDbQueries.GetSettingValueByKey("LOGINTOKEN");

                // A null or empty token leaves both settings untouched, and the method still
                // returns true.
                if (!string.IsNullOrEmpty(token))
                {
                    // .Result blocks until encryption finishes. Here it runs on the thread-pool
                    // thread that SchemaUpdate started.
                    token = CommonUtility.EncryptDataAsync(token).Result;

                    var LOGINTOKEN = new SettingsRecord();
                    LOGINTOKEN.Key = "LOGINTOKEN";
                    LOGINTOKEN.Value = token;
                    SettingsDbOperations.SaveSettings(LOGINTOKEN);


                    // Saved after the token, so this flag is written only once the encrypted token
                    // itself has been stored. The value is the string "True".
                    var isLoginTokenEncrypted = new SettingsRecord();
                    isLoginTokenEncrypted.Key = "ISLOGINTOKENENCRYPTED";
                    isLoginTokenEncrypted.Value = "True";
                    SettingsDbOperations.SaveSettings(isLoginTokenEncrypted);
                }
                return true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ALL);
                return false;
            }
        }

    }
}
