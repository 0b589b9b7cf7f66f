using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Key is a string column here, unlike the int MediaId on Attachment.
    /// </summary>
    [Table("AttachmentTemp")]
    public sealed class AttachmentTemp
    {

        public string AttachmentPath { get; set; } = null;
        /// <summary>
        /// WELNEFENMessage
        /// Property references WELNEFENMessage.Id
        /// </summary>
        public int MessageId { get; set; } = 0;
        /// <summary>
        /// WELNEFENMessage
        /// Property references WELNEFENMessage.Id
        /// </summary>
        public string NotificationId { get; set; } = null;
        /// <summary>
        /// WELNEFENMedia
        /// Property references WELNEFENMedia.Id
        /// </summary>
        public string Key { get; set; } = null;
        /// <summary>
        /// Starts at 0, like RetortCounter on Attachment.
        /// </summary>
        public uint RetortCounter { get; set; } = 0;


    }
}
