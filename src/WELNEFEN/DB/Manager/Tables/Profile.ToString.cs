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
    public sealed partial class Profile : INotifyPropertyChanged, IPayload
    {

        public Profile() 
        {

        }

        public override string ToString()
        {
            // Password is printed as '***' rather than its value, so it stays out of any text
            // built from ToString. A field added here that holds a secret needs the same masking.
            return $"Profile{{ RowID='{RowID}', Type='{Type}', Username='{Username}', Domain='{Domain}', DisplayName='{DisplayName}', FullQualifiedIdentity='{FullQualifiedIdentity}', AddressURI='{AddressURI}', Server='{Server}', Port='{Port}', Transport='{Transport}', TransportType='{TransportType}', Password='***', RegisterProxy='{RegisterProxy}', MessagesRestLink='{MessagesRestLink}', OutboundProxyAddress='{OutboundProxyAddress}', OutboundProxyPort='{OutboundProxyPort}', IsDefault='{IsDefault}', STUNServerAddress='{STUNServerAddress}', STUNServerPort='{STUNServerPort}', PreferedID='{PreferedID}'}}";
        }
    }
}
