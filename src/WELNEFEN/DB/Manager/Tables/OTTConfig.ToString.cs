using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: OTTConfig
    /// </summary>
    public sealed partial class OTTConfig : INotifyPropertyChanged
    {
        public OTTConfig() 
        {

        }

        /// <summary>
        /// RowID carries [Ignore] here, unlike in MessageMapping and OTTConfigExtend.
        /// </summary>
        [Ignore]
        public int RowID { get; set; }
        public string Ph { get; set; }
        /// <summary>
        /// Mapped to column "Key", the same column that OttConfigRecord.Key declares as primary key
        /// on this table.
        /// </summary>
        [Column("Key")]
        public string STRINGKEY { get; set; }

        public override string ToString()
        {
            return $"OTTConfig{{ RowID='{RowID}', Ph='{Ph}'}}";
        }
    }
}
