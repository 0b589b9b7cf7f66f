using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: WELNEFENMedia
    /// </summary>
    public sealed partial class WELNEFENMedia : INotifyPropertyChanged, IPayload
    {
        public WELNEFENMedia() 
        {

        }

        /// <summary>
        /// RowID is the primary key, and Column stores it under the column name Id.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("Id")]
        public int RowID { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string MIMEType { get; set; }
        public string RelatedURI { get; set; }

        /// <summary>
        /// Lists only these mapped fields, none of the [IgnoreDataMember] ones.
        /// </summary>
        public override string ToString()
        {
            return $"WELNEFENMedia{{ RowID='{RowID}', FilePath='{FilePath}', FileName='{FileName}', MIMEType='{MIMEType}', RelatedURI='{RelatedURI}'}}";
        }
    }
}
