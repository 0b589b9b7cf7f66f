using System;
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
    public sealed partial class Message : INotifyPropertyChanged, IPayload
    {
        public Message() 
        {

        }

        /// <summary>
        /// RowID here is an ordinary auto-property, not an alias of Id as in LinkPreview and
        /// LinkQueue.
        /// </summary>
        public int RowID { get; set; }
        public string UserFriendlyName { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public string AddressURI { get; set; }
        public string FullAddress { get; set; }
        public string DisplayName { get; set; }
        public string MobileNumber { get; set; }
        public string EmailID { get; set; }
        public string Body { get; set; }
        public bool Unread { get; set; }
        public bool Silent { get; set; }
        public int Direction { get; set; }
        public string State { get; set; }
        public string Class { get; set; }
        public bool Deleted { get; set; }
        public DateTimeOffset Date { get; set; }
        public string Metadata { get; set; }
        public string XMLbody { get; set; }
        public string IMDNID { get; set; }
        public string ReplaceID { get; set; }
        public string ReplyToID { get; set; }
        public int TotalParts { get; set; }
        public int ACKTotalParts { get; set; }
        public int NACKTotalParts { get; set; }
        public string Previews { get; set; }
        /// <summary>
        /// Size is an int here, unlike the long Size on AttachmentRecord.
        /// </summary>
        public int Size { get; set; }
        public bool ContainsLocation { get; set; }
        public bool ContainsContact { get; set; }
        public string SCUniqueID { get; set; }

        /// <summary>
        /// Prints every property in declaration order, and null strings print as empty quotes. The
        /// result carries Body, MobileNumber and EmailID in full, so any log that records it
        /// records them too.
        /// </summary>
        public override string ToString()
        {
            return $"Message{{ RowID='{RowID}', UserFriendlyName='{UserFriendlyName}', Username='{Username}', Domain='{Domain}', AddressURI='{AddressURI}', FullAddress='{FullAddress}', DisplayName='{DisplayName}', MobileNumber='{MobileNumber}', EmailID='{EmailID}', Body='{Body}', Unread='{Unread}', Silent='{Silent}', Direction='{Direction}', State='{State}', Class='{Class}', Deleted='{Deleted}', Date='{Date}', Metadata='{Metadata}', XMLbody='{XMLbody}', IMDNID='{IMDNID}', ReplaceID='{ReplaceID}', ReplyToID='{ReplyToID}', TotalParts='{TotalParts}', ACKTotalParts='{ACKTotalParts}', NACKTotalParts='{NACKTotalParts}', Previews='{Previews}', Size='{Size}', ContainsLocation='{ContainsLocation}', ContainsContact={ContainsContact}, SCUniqueID='{SCUniqueID}'}}";
        }
    }
}
