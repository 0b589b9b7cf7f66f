using System;
using System.IO;
using Windows.Storage;

namespace WELNEFEN.DB.SQLiteWrapper
{
    /// <summary>
    /// The store's file: Database/WELNEFEN.db in the app's local folder.
    /// </summary>
    public static class ConnectionManager
    {
        public const string DBFileName = "WELNEFEN.db";

        public static StorageFolder DBFolder
        {
            get { return ApplicationData.Current.LocalFolder; }
        }

        public static string DBFilePath
        {
            get
            {
                // Created on every read (a no-op when it exists), so the first connection never
                // fails on a missing folder.
                string folder = Path.Combine(DBFolder.Path, "Database");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, DBFileName);
            }
        }

        /// <summary>
        /// A new connection to the store; the caller closes it.
        /// </summary>
        public static SQLiteConnection GetConnection()
        {
            // DateTime values are stored as text, not ticks; every connection to this file has to
            // use the same setting or stored dates read back wrong.
            SQLiteConnection connection = new SQLiteConnection(DBFilePath, storeDateTimeAsTicks: false);
            // A locked store is waited on for up to 30 s before a call fails with Busy.
            connection.BusyTimeout = TimeSpan.FromSeconds(30);
            return connection;
        }

        /// <summary>
        /// Runs a CREATE INDEX statement over several columns.
        /// </summary>
        public static void CreateMultiColumnIndex(this SQLiteConnection connection, string createIndexStatement)
        {
            connection.Execute(createIndexStatement);
        }
    }
}
