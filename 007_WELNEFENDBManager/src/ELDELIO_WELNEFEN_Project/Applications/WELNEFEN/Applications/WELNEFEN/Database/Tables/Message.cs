using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: Message
    /// </summary>
    [Table("Message")]
    public sealed partial class Message : INotifyPropertyChanged, IPayload
    {
        public Message() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"Message{{ RowID='{RowID}', UserFriendlyName='{UserFriendlyName}', Username='{Username}', Domain='{Domain}', AddressURI='{AddressURI}', FullAddress='{FullAddress}', DisplayName='{DisplayName}', MobileNumber='{MobileNumber}', EmailID='{EmailID}', Body='{Body}', Unread='{Unread}', Silent='{Silent}', Direction='{Direction}', State='{State}', Class='{Class}', Deleted='{Deleted}', Date='{Date}', Metadata='{Metadata}', XMLbody='{XMLbody}', IMDNID='{IMDNID}', ReplaceID='{ReplaceID}', ReplyToID='{ReplyToID}', TotalParts='{TotalParts}', ACKTotalParts='{ACKTotalParts}', NACKTotalParts='{NACKTotalParts}', Previews='{Previews}', Size='{Size}', ContainsLocation='{ContainsLocation}', ContainsContact={ContainsContact}, SCUniqueID='{SCUniqueID}'}}";
        }
    }
}
