using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Common.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Message")]
    internal sealed class MessageRecord : INotifyPropertyChanged, IPayload, IMessageClass
    {
        private string _MMSCID;
        private string _Body;
        private MessageStatusType _StatusType;
        private string _Subject;
        private string _ToAddress;
        private string _BccAddress;

        public string get_MMSCID() => this._MMSCID;
        public void put_MMSCID(string value) => this._MMSCID = value;

        public string get_Body()
        {
            if (string.IsNullOrEmpty(this._Body))
                this._Body = "";
            return this._Body;
        }

        public void put_Body(string value) => this._Body = value;

        public MessageStatusType get_StatusType() => this._StatusType;

        public void put_StatusType(MessageStatusType value)
        {
            this._StatusType = value;
            RaisePropertyChanged("StatusType");
        }

        public string get_Subject()
        {
            if (string.IsNullOrEmpty(this._Subject))
                this._Subject = "";
            return this._Subject;
        }

        public void put_Subject(string value) => this._Subject = value;

        public string get_ToAddress()
        {
            if (string.IsNullOrEmpty(this._ToAddress))
                this._ToAddress = "";
            return this._ToAddress;
        }

        public void put_ToAddress(string value) => this._ToAddress = value;

        public string get_BccAddress()
        {
            if (string.IsNullOrEmpty(this._BccAddress))
                this._BccAddress = "";
            return this._BccAddress;
        }

        public void put_BccAddress(string value) => this._BccAddress = value;

        public string get_IgnoreProp_RemoteId() => this._MMSCID;

        public void put_IgnoreProp_RemoteId(string value) => this._MMSCID = value;

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
