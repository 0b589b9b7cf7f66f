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
            return !UserSettings2.IsProvisionRequired && !UserSettings2.IsAccessVoilated;
        }

        /// <summary>
        /// The store knows its user and its messaging server
        /// </summary>
        public bool IsConfigure()
        {
            return !string.IsNullOrEmpty(UserSettings2.MDN) && !string.IsNullOrEmpty(UserSettings2.ServerURL) && !string.IsNullOrEmpty(UserSettings2.ServerPort);
        }
    }

    internal sealed class RecordSync : ISyncRecords
    {
        public void RecordUpdateAfter(DateTime date)
        {
            new SyncManager(UserSettings2.ServerURL, UserSettings2.MDN, UserSettings2.LoginToken, Convert.ToInt32(UserSettings2.ServerPort), true, false).UpdateRecordsAfter(date);
        }
    }
}
