using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: Profile
    /// </summary>
    [Table("Profile")]
    public sealed partial class Profile : INotifyPropertyChanged, IPayload
    {

        public Profile() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"Profile{{ RowID='{RowID}', Type='{Type}', Username='{Username}', Domain='{Domain}', DisplayName='{DisplayName}', FullQualifiedIdentity='{FullQualifiedIdentity}', AddressURI='{AddressURI}', Server='{Server}', Port='{Port}', Transport='{Transport}', TransportType='{TransportType}', Password='***', RegisterProxy='{RegisterProxy}', MessagesRestLink='{MessagesRestLink}', OutboundProxyAddress='{OutboundProxyAddress}', OutboundProxyPort='{OutboundProxyPort}', IsDefault='{IsDefault}', STUNServerAddress='{STUNServerAddress}', STUNServerPort='{STUNServerPort}', PreferedID='{PreferedID}'}}";
        }

        public override bool Equals(object obj)
        {
            var item = obj as Profile;
            if (item == null)
            {
                return false;
            }

            return this.RowID.Equals(item.RowID);
        }

        public override int GetHashCode()
        {
            var hashCode = 1044211754;
            hashCode = hashCode * -1521134295 + RowID.GetHashCode();
            return hashCode;
        }
    }
}
