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
    internal sealed partial class ConversationRecord : INotifyPropertyChanged, IPayload, IConversationClass
    {
        private string _DisplayConversationId;
        private DateTimeOffset _CreatedOn;
        private string _LatestMessage;
        private int _UnreadCount;
        private bool _IsMute;
        private MessageStatusType _StatusType;
        private ComposeMessageType _ComposeMessageType;
        private string _OTTGroupId;
        public string get_DisplayConversationId()
        {
            if (string.IsNullOrEmpty(_DisplayConversationId))
                this._DisplayConversationId = string.Empty;
            return this._DisplayConversationId;
        }
        public void put_DisplayConversationId(string value) => this._DisplayConversationId = value;

        public DateTimeOffset get_CreatedOn() => _CreatedOn;
        public void put_CreatedOn(DateTimeOffset value)
        {
            this._CreatedOn = value;
            RaisePropertyChanged("CreatedOn");
        }

        public string get_LatestMessage() => this._LatestMessage;
        public void put_LatestMessage(string value)
        {
            this._LatestMessage = value;
            if (_LatestMessage != null && _LatestMessage.Length > 0 && _LatestMessage.Contains("\n"))
                this._LatestMessage = _LatestMessage.Replace("\n", " ");
            RaisePropertyChanged("LatestMessage");
        }

        public int get_UnreadCount() => this._UnreadCount;
        public void put_UnreadCount(int value)
        {
            this._UnreadCount = value;
            RaisePropertyChanged("UnreadCount");
        }

        public bool get_IsMute() => this._IsMute;
        public void put_IsMute(bool value)
        {
            this._IsMute = value;
            RaisePropertyChanged("IsMute");
        }

        public MessageStatusType get_StatusType() => this._StatusType;
        public void put_StatusType(MessageStatusType value)
        {
            this._StatusType = value;
            RaisePropertyChanged("StatusType");
        }

        public ComposeMessageType get_ComposeMessageType() => this._ComposeMessageType;
        public void put_ComposeMessageType(ComposeMessageType value)
        {
            this._ComposeMessageType = value;
            RaisePropertyChanged("ComposeMessageType");
        }

        public string get_OTTGroupId()
        {
            if (string.IsNullOrEmpty(this._OTTGroupId))
                this._OTTGroupId = string.Empty;
            return this._OTTGroupId;
        }
        public void put_OTTGroupId(string value) => this._OTTGroupId = value;

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public override int GetHashCode() => Id != 0 ? Id : base.GetHashCode();

        public override bool Equals(object obj) => base.Equals(obj);
    }
}
