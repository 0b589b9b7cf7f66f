using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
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

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"VCardProperty{{ RowID='{RowID}', ContactUri='{ContactUri}', Field='{Field}', Value='{Value}', IsMultiple='{IsMultiple}', Preferred='{Preferred}', Type='{Type}'}}";
        }
    }
}
