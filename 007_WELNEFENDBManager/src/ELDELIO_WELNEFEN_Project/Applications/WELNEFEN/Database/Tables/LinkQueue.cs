using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: LinkQueue
    /// </summary>
    [Table("LinkQueue")]
    public sealed partial class LinkQueue : INotifyPropertyChanged
    {

        public LinkQueue() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"LinkQueue{{ RowID='{RowID}', ID='{ID}', Url='{Url}', Contact='{Contact}', ContactType='{ContactType}', Message='{Message}', MessageType='{MessageType}', Date='{Date}'}}";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LinkQueue item))
            {
                return false;
            }

            return RowID.Equals(item.RowID) && Url.Equals(item.Url);
        }

        public override int GetHashCode()
        {
            var hashCode = 1801316218;
            hashCode = hashCode * -1521134295 + RowID.GetHashCode();
            hashCode = hashCode * -1521134295 + Url.GetHashCode();
            return hashCode;
        }
    }
}
