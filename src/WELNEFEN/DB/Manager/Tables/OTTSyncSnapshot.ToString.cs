using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: OTTSyncSnapshot
    /// </summary>
    public sealed partial class OTTSyncSnapshot : INotifyPropertyChanged
    {
        public OTTSyncSnapshot() 
        {

        }

        public override string ToString()
        {
            // All five printed values are [Ignore] properties, so the text shows only what was set
            // in memory.
            return $"OTTSyncSnapshot{{ RowID='{RowID}', Ph='{Ph}', VersionTimpstamp='{VersionTimpstamp}', SyncDone='{SyncDone}', Direction='{Direction}'}}";
        }
    }
}
