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

        /// <summary>
        /// Only ConversationId, MaxUID and MinUID are columns. This class declares no [PrimaryKey].
        /// </summary>
        public string ConversationId { get; set; }
        public int MaxUID { get; set; }
        public int MinUID { get; set; }

        /// <summary>
        /// [Ignore]d, so unlike the other tables RowID is not backed by a stored id.
        /// </summary>
        [Ignore]
        public int RowID { get; set; }
        [Ignore]
        public string VersionTimpstamp { get; set; }
        [Ignore]
        public bool SyncDone { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Prints only the ignored fields, not the three stored columns.
        /// </summary>
        public override string ToString()
        {
            return $"SyncSnapshot{{ RowID='{RowID}', VersionTimpstamp='{VersionTimpstamp}', SyncDone='{SyncDone}'}}";
        }
    }
}
