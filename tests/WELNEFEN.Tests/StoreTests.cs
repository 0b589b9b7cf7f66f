using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.SchemaChange;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.RTComponent;
using Xunit;

namespace WELNEFEN.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Every test starts here. The schema is made before the wipe so that all tables exist to
        /// be emptied, and both steps must report true.
        /// </summary>
        internal static void FreshStore()
        {
            Assert.True(DatabaseManager.CreateSchema());
            Assert.True(DatabaseManager.DeleteAllDataFromAllTables());
        }

        [Fact]
        public void StoredTimesAndFeaturesAreReadFromTheStore()
        {
            FreshStore();
            Assert.Equal(DateTimeOffset.MinValue, UserSettingsImpl.AutoReplySetTime);
            // values stored in an earlier run of the app, so never set in this one
            var begin = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero);
            // Times are stored as text from ToString(). The default format keeps whole seconds
            // only, so the test time has no fraction and reads back equal.
            SettingsDbOperations.SaveSettings(new Settings { Key = "FullSyncBeginTime", Value = begin.ToString() });
            SettingsDbOperations.SaveSettings(new Settings { Key = "FullSyncEndTime", Value = begin.AddHours(1).ToString() });
            Assert.Equal(begin, UserSettingsImpl.FullSyncBeginTime);
            Assert.Equal(begin.AddHours(1), UserSettingsImpl.FullSyncEndTime);

            SettingsDbOperations.SaveSettings(new Settings { Key = "FEATURESSUPPORTED", Value = "1" });
            // The setter does not simply overwrite: with "1" stored and "2" set, the key reads
            // "3".
            UserSettingsImpl.FeatureSupported = "2";
            Assert.Equal("3", SettingsDbQueries.GetSettingValueByKey("FEATURESSUPPORTED"));
            // Delete returns the row count, so 1 also shows the key is held in one row only.
            Assert.Equal(1, SettingsDbOperations.DeleteSettings(new Settings { Key = "FEATURESSUPPORTED" }));
        }

        private static List<string> TableNames()
        {
            using var connection = ConnectionManager.GetConnection();
            return connection.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table'");
        }

        [Fact]
        public void StoreIsCreatedWipedAndUpgraded()
        {
            FreshStore();
            Assert.True(DatabaseManager.IsDatabaseExists());
            // Assert.Subset takes the superset first. Every listed table must exist, and further
            // tables are allowed.
            Assert.Subset(TableNames().ToHashSet(), new HashSet<string> { "Settings", "Conversation", "Message", "Attachment", "MessageMapping",
                "DeliveryStatus", "EventQueue", "Theme", "VCard", "LinkPreview", "Group", "Profile", "UserComment", "OTTConfig", "ConversationsChangesHistory" });

            UserSettingsImpl.MDN = "+12015550101";
            // The wipe clears settings too, so the MDN set just before reads back as empty.
            Assert.True(DatabaseManager.DeleteAllDataFromAllTables());
            Assert.Equal("", UserSettingsImpl.MDN);

            UserSettingsImpl.LoginToken = "secret";
            // The upgrade is awaited by blocking on Result. It must record the new installed
            // version, keep the login token and create the Message_CreatedOn index.
            Assert.True(SchemaUpdater.SchemaUpdate("FirstProductionBuild", "2.0").AsTask().Result);
            Assert.Equal("2.0", UserSettingsImpl.InstalledAppVersion);
            Assert.Equal("secret", UserSettingsImpl.LoginToken);
            using var connection = ConnectionManager.GetConnection();
            Assert.Contains("Message_CreatedOn", connection.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'index'"));
        }

        [Fact]
        public void ProvisionedSettingsLastInTheStore()
        {
            FreshStore();
            // Provisioning also writes the server defaults "messages.example" and "993" and clears
            // IsProvisionRequired.
            Assert.True(UserSettingsImpl.SetAppDefaultValuesAfterProvision("token-1", "+12015550101", "desk", "1.0"));

            Assert.Equal("+12015550101", UserSettingsImpl.MDN);
            Assert.Equal("token-1", UserSettingsImpl.LoginToken);
            Assert.False(UserSettingsImpl.IsProvisionRequired);
            Assert.Equal("messages.example", UserSettingsImpl.ServerURL);
            Assert.Equal("993", UserSettingsImpl.ServerPort);

            // the token is kept encrypted; a new connection to the same file reads the same values
            string stored = SettingsDbQueries.GetSettingValueByKey("LOGINTOKEN");
            Assert.NotEqual("token-1", stored);
            Assert.True(UserSettingsImpl.IsLoginTokenEncrypted);
            Assert.Equal("+12015550101", DatabaseManager.GetSavedMDNAsync().AsTask().Result);
        }

        [Fact]
        public void AFailedCallOfAJoinedTransactionRollsItBack()
        {
            FreshStore();
            var owner = new SqliteDataAccess(LocalConstants.DB_NAME);
            owner.BeginTrans();
            owner.Insert(new Settings { Key = "NICKNAME", Value = "Bo" });
            var joined = new SqliteDataAccess(LocalConstants.DB_NAME);
            // A second instance on the same file joins the open transaction of the first instead
            // of starting its own.
            joined.BeginTrans();
            // no such row: the call fails
            Assert.Equal(DataBaseManagerConstants.FAILURE_CODE, joined.Update(new Settings { Key = "NO_SUCH_KEY", Value = "x" }));
            // The joined call failed, so neither commit writes. The owner reports no commit, and
            // the insert made before the failing call is rolled back with it.
            joined.CommitTrans();
            owner.CommitTrans();
            Assert.False(owner.IsTransactionCommitted);
            Assert.Empty(SettingsDBQuery.GetSettingValueByKey("NICKNAME"));
        }

        [Fact]
        public void SnapshotAndCheckPointAreUpdatedInPlace()
        {
            FreshStore();
            // a conversation synced from its first UID (0) on
            Assert.True(SyncSnapshotDbOperations.SaveSyncSnapshot("c1", 90, 0, null));
            // A second save for the same conversation replaces the first row, so the read gives
            // 95, the later max UID.
            Assert.True(SyncSnapshotDbOperations.SaveSyncSnapshot("c1", 95, 0, null));
            Assert.True(SyncSnapshotDBQuery.GetSyncSnapshot("c1", out int maxUid, out _));
            Assert.Equal(95, maxUid);

            BackupStoreCheckPointOperations.InsertBackupStoreCheckPoint(new BackupStoreCheckPointRecord { StoreConversationId = "s1", LastRecordedMessageId = 11 });
            Assert.Equal(1, BackupStoreCheckPointOperations.UpdateBackupStoreCheckPoint(new BackupStoreCheckPointRecord { StoreConversationId = "s1", LastRecordedMessageId = 12 }));
        }

        [SQLite.Table("PrepareProbe")]
        public sealed class PrepareProbe
        {
            [SQLite.PrimaryKey]
            public string Key { get; set; }
        }

        [Fact]
        public void ATableThatCouldNotBePreparedIsPreparedAgain()
        {
            FreshStore();
            using (var connection = ConnectionManager.GetConnection())
            {
                // the name is taken, so the table cannot be made this time
                connection.Execute("CREATE VIEW IF NOT EXISTS PrepareProbe AS SELECT 1 AS Other");
            }
            var store = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Insert prepares the mapped table first. With the name held by a view, that fails and
            // the call returns FAILURE_CODE.
            Assert.Equal(DataBaseManagerConstants.FAILURE_CODE, store.Insert(new PrepareProbe { Key = "a" }));
            using (var connection = ConnectionManager.GetConnection())
            {
                connection.Execute("DROP VIEW PrepareProbe");
            }
            // The same instance prepares the table again once the view is gone, so the failed
            // attempt was not remembered as done.
            Assert.Equal(DataBaseManagerConstants.SUCCESS_CODE, store.Insert(new PrepareProbe { Key = "a" }));
        }

        [Fact]
        public void SettingDefaultsAndBadValues()
        {
            FreshStore();
            Assert.True(UserSettingsImpl.IsToastNotificationOn);
            Assert.True(UserSettingsImpl.IsProvisionRequired);

            // a value that is no bool is not taken for one
            SettingsDbOperations.SaveSettings(new Settings { Key = "ISNOTIFICATIONON", Value = "not a bool" });
            // A stored value that does not parse throws FormatException from the getter instead of
            // falling back to the default. Writing a valid value replaces it.
            Assert.Throws<FormatException>(() => UserSettingsImpl.IsToastNotificationOn);
            UserSettingsImpl.IsToastNotificationOn = false;
            Assert.False(UserSettingsImpl.IsToastNotificationOn);
        }

        [Fact]
        public void FeatureFlagsAndOttSettings()
        {
            FreshStore();
            FeaturesSupported.FeatureSupported = 4;
            Assert.True(FeaturesSupported.CheckIfFeatureSupported((Global.Common.Enums.FeaturesSupported)4));
            Assert.False(FeaturesSupported.CheckIfFeatureSupported((Global.Common.Enums.FeaturesSupported)8));

            OttSettings.OTTBrokerHostName = "broker.example";
            OttSettings.OTTBrokerHostPort = 8883;
            // Saving a further OTT key leaves host name and port as they were, and the list reads
            // back in order.
            OttConfigWriter.SaveOTTConfig(new OttConfigRecord { Key = "OTT_PIN_LONG_CODES", IgnoreProp_ListOfValues = new List<string> { "111", "222" } });
            Assert.Equal("broker.example", OttSettings.OTTBrokerHostName);
            Assert.Equal(8883, OttSettings.OTTBrokerHostPort);
            Assert.Equal(new[] { "111", "222" }, OttSettings.OTTPinLongCodes);
        }
    }
}
