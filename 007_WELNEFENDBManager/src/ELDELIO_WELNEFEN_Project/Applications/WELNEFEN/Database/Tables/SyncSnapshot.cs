using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: SyncSnapshot
    /// </summary>
    [Table("SyncSnapshot")]
    public sealed partial class SyncSnapshot : INotifyPropertyChanged
    {
        public SyncSnapshot() { }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return $"SyncSnapshot{{ RowID='{RowID}', VersionTimpstamp='{VersionTimpstamp}', SyncDone='{SyncDone}'}}";
        }
    }
}
