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
    public sealed partial class OTTConfigExtend : INotifyPropertyChanged
    {
        public OTTConfigExtend() 
        {

        }

        /// <summary>
        /// Unlike OTTConfig, RowID carries no [Ignore] here. ToString prints only RowID and Ph.
        /// </summary>
        public int RowID { get; set; }
        public string Ph { get; set; }

        public override string ToString()
        {
            return $"OTTConfigExtend{{ RowID='{RowID}', Ph='{Ph}'}}";
        }
    }
}
