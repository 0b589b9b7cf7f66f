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
    public sealed partial class LinkPreview : INotifyPropertyChanged
    {
        
        public LinkPreview() 
        {

        }

        /// <summary>
        /// RowID prints the Id. MessageId, NotificationId, Type, Label, SiteName, MediaId, LinkUrl,
        /// LinkText and FavouriteIconPath are not printed.
        /// </summary>
        public override string ToString()
        {
            return $"LinkPreview{{ RowID='{RowID}', Url='{Url}', Title='{Title}', Description='{Description}', Logo='{Logo}', Thumbnail='{Thumbnail}', IsDetailsOnly='{IsDetailsOnly}', Contact='{Contact}', ContactType='{ContactType}', Message='{Message}', MessageType='{MessageType}'}}";
        }
    }
}
