/*
 * One mapped row of integer row-id markers, one per table, each starting at 0. The auto-properties
 * raise no change events, so callers must call RaisePropertyChanged themselves after updating a
 * field.
 */
using System.ComponentModel;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.SQLiteWrapper.Utils;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("BackupStoreCheckPoint")]
    public sealed class BackupStoreCheckPoint : INotifyPropertyChanged
    {
        public int RowIdForUUIDTable { get; set; } = 0;
        public int RowIdForConversationUUIDTable { get; set; } = 0; //conversationid
        public int RowIdForConversationMapUUIDTable { get; set; } = 0; // messageid
        public int RowIdForAttachmentTable { get; set; } = 0; // attachmentid
        public int RowIdForAddressTable { get; set; } = 0; // locationid
        public int RowIdForLinkPreviewTable { get; set; } = 0; // linkpreviewid
        public int RowIdForWELNEFENMediaPreviewTable { get; set; } = 0; // vmamediapreviewid


        public int RowIdForGroupUUIDTable { get; set; } = 0;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires PropertyChanged only when called explicitly; no setter in this class calls it.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
