using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: ThemeRecipient
    /// </summary>
    [Table("ThemeRecipient")]
    public sealed partial class ThemeRecipient : INotifyPropertyChanged
    {
        public ThemeRecipient() 
        {

        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ThemeId { get; set; }
        public bool IsOutgoing { get; set; }
        public int Order { get; set; }
        public string BackgroundColor { get; set; }

        /// <summary>
        /// ID and RowID are [Ignore]d aliases of Id. Setting either one sets the primary key.
        /// </summary>
        [Ignore]
        public int ID { get => Id; set => Id = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Prints only the row id.
        /// </summary>
        public override string ToString()
        {
            return $"ThemeRecipient{{ RowID='{RowID}'}}";
        }
    }
}
