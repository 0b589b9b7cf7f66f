using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: LinkPreview
    /// </summary>
    [Table("LinkPreview")]
    public sealed partial class LinkPreview : INotifyPropertyChanged
    {
        
        public LinkPreview() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"LinkPreview{{ RowID='{RowID}', Url='{Url}', Title='{Title}', Description='{Description}', Logo='{Logo}', Thumbnail='{Thumbnail}', IsDetailsOnly='{IsDetailsOnly}', Contact='{Contact}', ContactType='{ContactType}', Message='{Message}', MessageType='{MessageType}'}}";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LinkPreview item))
            {
                return false;
            }

            return RowID.Equals(item.RowID) && Url.Equals(item.Url);
        }

        public override int GetHashCode()
        {
            var hashCode = 21193884;
            hashCode = hashCode * 1313102076 + RowID.GetHashCode();
            hashCode = hashCode * 1313102076 + Url.GetHashCode();
            return hashCode;
        }
    }
}
