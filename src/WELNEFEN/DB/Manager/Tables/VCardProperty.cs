using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.Storage;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: VCardProperty
    /// </summary>
    [Table("VCardProperty")]
    public sealed partial class VCardProperty : INotifyPropertyChanged
    {
        public VCardProperty() 
        {

        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int VCardId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string Name { get; set; }
        public string ContactUri { get; set; }
        public string Field { get; set; }
        public bool IsMultiple { get; set; }
        public bool Preferred { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Kept only on the in-memory object and never written to the table.
        /// </summary>
        [Ignore]
        public StorageFile Ignore_Thumbanil { get; set; }
        /// <summary>
        /// Differs from VCardId only by letter case. It is an [Ignore]d alias, so one column is
        /// stored.
        /// </summary>
        [Ignore]
        public int VCardID { get => VCardId; set => VCardId = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Leaves out VCardId, Key and Name.
        /// </summary>
        public override string ToString()
        {
            return $"VCardProperty{{ RowID='{RowID}', ContactUri='{ContactUri}', Field='{Field}', Value='{Value}', IsMultiple='{IsMultiple}', Preferred='{Preferred}', Type='{Type}'}}";
        }
    }
}
