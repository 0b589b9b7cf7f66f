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
    [Table("OTTSyncSnapshot")]
    public sealed partial class OTTSyncSnapshot : INotifyPropertyChanged
    {
        public OTTSyncSnapshot() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"OTTSyncSnapshot{{ RowID='{RowID}', Ph='{Ph}', VersionTimpstamp='{VersionTimpstamp}', SyncDone='{SyncDone}', Direction='{Direction}'}}";
        }
    }
}
