/*
 * Maps a group invite row. Equality and hashing use notificationId, messageId, conversationId and
 * statusCode together, so groupName, comment, the flags, expiresAfter and modifiedDate never
 * affect identity.
 */
using System;
using System.ComponentModel;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.SQLiteWrapper.Utils;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("GroupMessagingInvite")]
    public sealed class GroupMessagingInvite : INotifyPropertyChanged
    {
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is GroupMessagingInvite))
                return false;

            var val = obj as GroupMessagingInvite;
            // String == is ordinal and treats two null notificationIds as equal, so two invites
            // without an id still match on the other three fields.
            return val.notificationId == notificationId
                && val.messageId == messageId
                && val.conversationId == conversationId
                && val.statusCode == statusCode;
        }

        public override int GetHashCode()
        {
            // A null notificationId adds 0, which agrees with Equals treating nulls as equal. The
            // four hashes are summed, and an overflow wraps in the default unchecked context.
            return (notificationId?.GetHashCode() ?? 0) +
                (messageId).GetHashCode() +
                (conversationId).GetHashCode() +
                (statusCode).GetHashCode();
        }

        public string notificationId { get; set; }
        public int messageId { get; set; }
        public int conversationId { get; set; }
        public string groupName { get; set; }
        public string comment { get; set; }
        public int statusCode { get; set; }
        public bool requiresWork4Advise { get; set; }
        public bool requiresMessageText { get; set; }
        public bool consumerMsgsVisable { get; set; }
        public bool consumerNamesVisable { get; set; }
        public uint expiresAfter { get; set; }
        /// <summary>
        /// Has no initializer, so it is DateTime.MinValue until assigned.
        /// </summary>
        public DateTime modifiedDate { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
