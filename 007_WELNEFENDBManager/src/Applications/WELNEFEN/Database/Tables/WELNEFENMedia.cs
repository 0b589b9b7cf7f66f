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
    [Table("WELNEFENMedia")]
    public sealed partial class WELNEFENMedia : INotifyPropertyChanged, IPayload
    {
        public WELNEFENMedia() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"WELNEFENMedia{{ RowID='{RowID}', FilePath='{FilePath}', FileName='{FileName}', MIMEType='{MIMEType}', RelatedURI='{RelatedURI}'}}";
        }
    }
}
