using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("OTTSyncSnapshot")]
    public sealed partial class OTTSyncSnapshot : INotifyPropertyChanged
    {
        /// <summary>
        /// OTT Core App Version
        /// </summary>
        public string APP { get; set; } = null;
        /// <summary>
        /// OTT Core Client Name
        /// </summary>
        public string Client { get; set; } = null;
        /// <summary>
        /// OTT Core Language Code
        /// </summary>
        public string Lang { get; set; } = null;
        /// <summary>
        /// OTT Core Time Zone
        /// </summary>
        public string TZ { get; set; } = null;
        /// <summary>
        /// TTL and CMD start null, like most strings here. SMessage, BBAppVersion and BBAppBuild
        /// start as empty strings instead.
        /// </summary>
        public string TTL { get; set; } = null;
        public string CMD { get; set; } = null;
        /// <summary>
        /// Status Code
        /// </summary>
        public int SCode { get; set; } = 0;
        /// <summary>
        /// Status Message
        /// </summary>
        public string SMessage { get; set; } = string.Empty;
        /// <summary>
        /// Request Meet for OTT Core
        /// </summary>
        public string Meet { get; set; } = null;
        /// <summary>
        /// Request Data for OTT Core
        /// </summary>
        public string urD { get; set; } = null;
        /// <summary>
        /// Request Deprecated for OTT Core
        /// </summary>
        public string Deprecated { get; set; } = null;
        /// <summary>
        /// Bookmark Date Info for OTT Core
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// OTT Core App Version
        /// </summary>
        public string BBAppVersion { get; set; } = string.Empty;

        /// <summary>
        /// OTT Core App Build
        /// </summary>
        public string BBAppBuild { get; set; } = string.Empty;

        /// <summary>
        /// OTT Core Language Code
        /// </summary>
        public string BBLang { get; set; } = null;
        /// <summary>
        /// OTT Core Time Zone
        /// </summary>
        public string BBTimeZone { get; set; } = null;
        public string BBTransStatus { get; set; } = null;
        public string SyncDevices { get; set; } = null;
        /// <summary>
        /// SaveBookmarks and SaveInterests are ints starting at 0, as are both offer counts.
        /// </summary>
        public int SaveBookmarks { get; set; } = 0;
        public int SaveInterests { get; set; } = 0;
        public int SenderOfferCount { get; set; } = 0;
        public int ConsumerOfferCount { get; set; } = 0;

        public string BBDataRequest { get; set; } = null;
        // Favorite Key3 is Form Info
        public string Interests { get; set; } = null;
        // Favorite Key4 is Form Info
        public string BookMarks { get; set; } = null;

        /// <summary>
        /// OTTGroupId has no initializer and starts null. MaxTime, MinTime and ModifiedDate hold
        /// their type's default value until assigned.
        /// </summary>
        public string OTTGroupId { get; set; }
        public DateTimeOffset MaxTime { get; set; }
        public DateTimeOffset MinTime { get; set; }

        /// <summary>
        /// These five carry [Ignore], yet ToString prints them, so the text can show values that
        /// are not stored.
        /// </summary>
        [Ignore]
        public int RowID { get; set; }
        [Ignore]
        public string Ph { get; set; }
        [Ignore]
        public string VersionTimpstamp { get; set; }
        [Ignore]
        public bool SyncDone { get; set; }
        [Ignore]
        public int Direction { get; set; }

        /// <summary>
        /// No property here raises this event; only explicit RaisePropertyChanged calls reach
        /// subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
