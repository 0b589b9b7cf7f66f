using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.DB.SQLiteWrapper
{
    // This part names the table classes, so it stands apart from the wrapper's folder
    // and comes into the build with the tables.
    public static partial class SqliteQueryBuilder
    {
        /// <summary>
        /// COUNT(*) in a Select of the query builder, e.g. Count = u.Count(). Only to be translated, not called.
        /// </summary>
        public static int Count(this UserComment row)
        {
            // This is defined on UserComment only, so only a Select over that table can count.
            throw new System.NotSupportedException("Count() stands for COUNT(*) in a Select of SqliteQueryBuilder");
        }

        /// <summary>
        /// The store's tables for the query builder: each property is a new query over its table.
        /// </summary>
        public static class SqliteLinqQuery
        {
            /// <summary>
            /// A query collects its clauses as it is chained, so each read of a property starts a
            /// fresh one. A kept instance would carry its earlier Where clauses into the next
            /// statement.
            /// </summary>
            public static SqliteTableQuery<OTTConfig> OTTConfigTable
            {
                get { return new SqliteTableQuery<OTTConfig>(); }
            }

            public static SqliteTableQuery<OTTEventsHistory> OTTEventsHistoryTable
            {
                get { return new SqliteTableQuery<OTTEventsHistory>(); }
            }

            public static SqliteTableQuery<OTTSyncSnapshot> OTTSyncSnapshotTable
            {
                get { return new SqliteTableQuery<OTTSyncSnapshot>(); }
            }

            public static SqliteTableQuery<Profile> ProfileTable
            {
                get { return new SqliteTableQuery<Profile>(); }
            }

            public static SqliteTableQuery<Settings> SettingsTable
            {
                get { return new SqliteTableQuery<Settings>(); }
            }

            public static SqliteTableQuery<SyncSnapshot> SyncSnapshotTable
            {
                get { return new SqliteTableQuery<SyncSnapshot>(); }
            }

            public static SqliteTableQuery<Theme> ThemeTable
            {
                get { return new SqliteTableQuery<Theme>(); }
            }

            public static SqliteTableQuery<ThemeRecipient> ThemeRecipientTable
            {
                get { return new SqliteTableQuery<ThemeRecipient>(); }
            }

            public static SqliteTableQuery<UserComment> UserCommentTable
            {
                get { return new SqliteTableQuery<UserComment>(); }
            }

            public static SqliteTableQuery<VCard> VCardTable
            {
                get { return new SqliteTableQuery<VCard>(); }
            }

            public static SqliteTableQuery<VCardProperty> VCardPropertyTable
            {
                get { return new SqliteTableQuery<VCardProperty>(); }
            }

            public static SqliteTableQuery<VCardQueue> VCardQueueTable
            {
                get { return new SqliteTableQuery<VCardQueue>(); }
            }

            public static SqliteTableQuery<WELNEFENContact> WELNEFENContactsTable
            {
                get { return new SqliteTableQuery<WELNEFENContact>(); }
            }
        }
    }
}
