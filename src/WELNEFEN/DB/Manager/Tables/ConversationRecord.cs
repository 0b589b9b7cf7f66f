/*
 * Holds one row of the Conversation table and notifies bound views about changes to its display
 * fields. CreatedOn, LatestMessage, UnreadCount, IsMute, StatusType and ComposeMessageType raise
 * PropertyChanged on every set, even when the value is unchanged; the other properties raise
 * nothing. DisplayConversationId and OTTGroupId never return null, and LatestMessage is flattened
 * to one line when written. The hash code follows Id once it is nonzero, while equality stays by
 * reference.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Conversation")]
    public sealed partial class ConversationRecord : INotifyPropertyChanged, IPayload, IConversationClass
    {
        /// <summary>
        /// Read through DisplayConversationId, which swaps null for an empty string, so the field
        /// itself can hold null until the first read.
        /// </summary>
        private string _DisplayConversationId;
        private DateTimeOffset _CreatedOn;
        private string _LatestMessage;
        private int _UnreadCount;
        private bool _IsMute;
        private MessageStatusType _StatusType;
        private ComposeMessageType _ComposeMessageType;
        private string _OTTGroupId;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string DisplayConversationId
        {
            get
            {
                // Writes string.Empty back on read, so a getter call changes the stored value:
                // after setting null, the getter returns "" and the field then holds "".
                if (string.IsNullOrEmpty(_DisplayConversationId))
                    this._DisplayConversationId = string.Empty;
                return this._DisplayConversationId;
            }
            set => this._DisplayConversationId = value;
        }
        public void put_DisplayConversationId(string value) => this.DisplayConversationId = value;

        public DateTimeOffset CreatedOn
        {
            get => _CreatedOn;
            set
            {
                this._CreatedOn = value;
                // The event is raised by a literal name, so renaming the property requires
                // changing this string too.
                RaisePropertyChanged("CreatedOn");
            }
        }
        public void put_CreatedOn(DateTimeOffset value) => this.CreatedOn = value;

        public string LatestMessage
        {
            get => this._LatestMessage;
            set
            {
                this._LatestMessage = value;
                // Replaces every line feed with a space before notifying, so "Hi\nthere" becomes
                // "Hi there". A carriage return is left alone, so "a\r\nb" becomes "a\r b". Null
                // and empty values pass through unchanged.
                if (_LatestMessage != null && _LatestMessage.Length > 0 && _LatestMessage.Contains("\n"))
                    this._LatestMessage = _LatestMessage.Replace("\n", " ");
                RaisePropertyChanged("LatestMessage");
            }
        }
        public void put_LatestMessage(string value) => this.LatestMessage = value;

        public int MessageId { get; set; }

        public int UnreadCount
        {
            get => this._UnreadCount;
            set
            {
                this._UnreadCount = value;
                RaisePropertyChanged("UnreadCount");
            }
        }
        public void put_UnreadCount(int value) => this.UnreadCount = value;

        public bool IsMute
        {
            get => this._IsMute;
            set
            {
                this._IsMute = value;
                RaisePropertyChanged("IsMute");
            }
        }
        public void put_IsMute(bool value) => this.IsMute = value;

        public MessageStatusType StatusType
        {
            get => this._StatusType;
            set
            {
                this._StatusType = value;
                RaisePropertyChanged("StatusType");
            }
        }
        public void put_StatusType(MessageStatusType value) => this.StatusType = value;

        public ComposeMessageType ComposeMessageType
        {
            get => this._ComposeMessageType;
            set
            {
                this._ComposeMessageType = value;
                RaisePropertyChanged("ComposeMessageType");
            }
        }
        public void put_ComposeMessageType(ComposeMessageType value) => this.ComposeMessageType = value;

        public string OTTGroupId
        {
            get
            {
                // Same null-to-empty rule as DisplayConversationId, so reads never yield null.
                if (string.IsNullOrEmpty(this._OTTGroupId))
                    this._OTTGroupId = string.Empty;
                return this._OTTGroupId;
            }
            set => this._OTTGroupId = value;
        }
        public void put_OTTGroupId(string value) => this.OTTGroupId = value;

        public string Subject { get; set; }
        public MessageType MessageType { get; set; }
        public bool IsDeleting { get; set; }
        public ConversationType ConversationType { get; set; }
        /// <summary>
        /// Holds DateTimeOffset.MinValue until assigned.
        /// </summary>
        public DateTimeOffset LastOTTMessageReadDateTime { get; set; }
        public string ClientMessageId { get; set; }
        public OTTGroupType OTTGroupType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// A nonzero Id is itself the hash, so Id 12 hashes to 12. At Id 0 the object hash is used,
        /// which means the hash changes when Id is first assigned; a hashed collection should not
        /// hold the record across that change.
        /// </summary>
        public override int GetHashCode() => Id != 0 ? Id : base.GetHashCode();

        /// <summary>
        /// Equality is by reference: two instances loaded with the same Id hash alike but are not
        /// Equal.
        /// </summary>
        public override bool Equals(object obj) => base.Equals(obj);
    }
}
