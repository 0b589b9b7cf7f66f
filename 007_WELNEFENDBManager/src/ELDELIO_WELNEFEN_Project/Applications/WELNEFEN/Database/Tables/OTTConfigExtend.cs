using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: OTTConfigExtend
    /// </summary>
    [Table("OTTConfigExtend")]
    public sealed partial class OTTConfigExtend : INotifyPropertyChanged
    {
        public OTTConfigExtend() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"OTTConfigExtend{{ RowID='{RowID}', Ph='{Ph}'}}";
        }
    }
}
