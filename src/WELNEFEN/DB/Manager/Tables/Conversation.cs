using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Conversation")]
    public sealed class Conversation : INotifyPropertyChanged, IPayload
    {

        /// <summary>
        /// Identity is ConversationId alone. Instances with different names, counts or status still
        /// compare equal, so sets and dictionaries treat them as one conversation.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Conversation))
                return false;

            var val = obj as Conversation;
            return val.ConversationId == ConversationId;
        }

        /// <summary>
        /// Hashes only ConversationId to agree with Equals. Changing ConversationId while the
        /// object is in a hash set or is a dictionary key leaves it unreachable.
        /// </summary>
        public override int GetHashCode()
        {
            return (ConversationId).GetHashCode();
        }

        private int _ConversationId = 0;
        /// <summary>
        /// Conversation ID
        /// </summary>
        public int ConversationId
        {
            get { return _ConversationId; }
            set { _ConversationId = value; }
        }
        /// <summary>
        /// Conversation Name
        /// </summary>
        public string ConversationName { get; set; } = null;
        /// <summary>
        /// Conversation Last Modified Date
        /// </summary>
        public string ModifiedDate { get; set; } = null;
        /// <summary>
        /// Conversation Max SeqID
        /// </summary>
        public int MaxSeqId { get; set; } = 0;
        /// <summary>
        /// Conversation Read SeqID by all group participants
        /// </summary>
        public int MinSeqId { get; set; } = 0;
        /// <summary>
        /// Conversation Unread Count
        /// </summary>
        public int UnreadCount { get; set; } = 0;
        /// <summary>
        /// Retort Counter
        /// </summary>
        public int RetortCount { get; set; } = 0;
        /// <summary>
        /// Conversation Status
        /// </summary>
        public int Status { get; set; } = 0;
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
