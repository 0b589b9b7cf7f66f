using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("ConversationsChangesHistory")]
    public sealed class ConversationsChangesHistory : INotifyPropertyChanged, IPayload
    {

        /// <summary>
        /// Equality covers MessageId, ConversationId and EventType only. NotificationID, Subject,
        /// sender, price, discount and date are ignored, so a set holds one entry per event type
        /// per message and conversation.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ConversationsChangesHistory))
                return false;

            var val = obj as ConversationsChangesHistory;
            return val.MessageId == MessageId && val.ConversationId == ConversationId && val.EventType == EventType;
        }

        /// <summary>
        /// This sums the three int hashes, and an int hashes to its own value. MessageId 2,
        /// ConversationId 3 and EventType 1 give 6, and so do 1, 4 and 1. Unequal entries may
        /// collide, but equal ones always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (MessageId).GetHashCode() + (ConversationId).GetHashCode() + (EventType).GetHashCode();
        }
        /// <summary>
        /// Reference to message Id
        /// </summary>
        public int MessageId { get; set; } = 0;

        /// <summary>
        ///NotificationID - reference to message notification id
        /// </summary>
        public string NotificationID { get; set; } = null;
        /// <summary>
        /// Reference to conversation Id
        /// </summary>
        public int ConversationId { get; set; } = 0;

        /// <summary>
        /// Conversation Subject
        /// </summary>
        public string Subject { get; set; } = null;

        /// <summary>
        ///  Sender Name
        /// </summary>
        public string SenderName { get; set; } = null;

        /// <summary>
        ///  Price
        /// </summary>
        public string Price { get; set; } = null;

        /// <summary>
        /// Discount
        /// </summary>
        public string Discount { get; set; } = null;

        /// <summary>
        /// Message Modified Date
        /// </summary>
        public string ModifiedDate { get; set; } = null;
        /// <summary>
        /// Type of event
        /// </summary>
        public int EventType { get; set; } = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
