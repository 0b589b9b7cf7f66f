using System;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.Global.Params;
using WELNEFEN.Ott.ClientInterface;
using WELNEFEN.Sync;

namespace WELNEFEN.Global.Models
{
    /// <summary>
    /// The app's configuration as the settings hold it
    /// </summary>
    public sealed class Configuration
    {
        /// <summary>
        /// One shared instance. Its parts read the settings on each call and keep no state of their
        /// own.
        /// </summary>
        public static Configuration Current { get; } = new Configuration();

        public StoreConfiguration Store { get; } = new StoreConfiguration();

        public Parameters Parameters { get; } = new Parameters();

        public ISyncRecords Sync { get; } = new RecordSync();
    }

    public sealed class StoreConfiguration
    {
        /// <summary>
        /// The user is provisioned and the server has not revoked the access
        /// </summary>
        public bool IsAuthorise()
        {
            return !UserSettingsImpl.IsProvisionRequired && !UserSettingsImpl.IsAccessVoilated;
        }

        /// <summary>
        /// The store knows its user and its messaging server
        /// </summary>
        public bool IsConfigure()
        {
            // All three of MDN, server URL and port must be non-empty.
            return !string.IsNullOrEmpty(UserSettingsImpl.MDN) && !string.IsNullOrEmpty(UserSettingsImpl.ServerURL) && !string.IsNullOrEmpty(UserSettingsImpl.ServerPort);
        }
    }

    internal sealed class RecordSync : ISyncRecords
    {
        public void RecordUpdateAfter(DateTime date)
        {
            // A SyncManager is built per call from the current settings. The port setting must
            // hold an integer, or Convert.ToInt32 throws FormatException.
            new SyncManager(UserSettingsImpl.ServerURL, UserSettingsImpl.MDN, UserSettingsImpl.LoginToken, Convert.ToInt32(UserSettingsImpl.ServerPort), true, false).UpdateRecordsAfter(date);
        }
    }
}
