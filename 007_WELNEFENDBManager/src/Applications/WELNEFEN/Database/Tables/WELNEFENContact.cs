using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: WELNEFENContact
    /// </summary>
    [Table("WELNEFENContact")]
    public sealed partial class WELNEFENContact : INotifyPropertyChanged, IPayload
    {
        public WELNEFENContact() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"WELNEFENContact{{ RowID='{RowID}', ContactType='{ContactType}', IsBlocked={IsBlocked}, PhotoMedia='{PhotoMedia}', DefaultVCard='{DefaultVCard}'}}";
        }
    }
}
