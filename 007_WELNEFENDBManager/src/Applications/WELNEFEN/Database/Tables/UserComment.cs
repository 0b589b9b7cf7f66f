using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: UserComment
    /// </summary>
    [Table("UserComment")]
    public sealed partial class UserComment : INotifyPropertyChanged, IPayload
    {
        public UserComment() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"UserComment{{ RowID='{RowID}', UserComment='{UserComment1}'}}";
        }
    }
}
