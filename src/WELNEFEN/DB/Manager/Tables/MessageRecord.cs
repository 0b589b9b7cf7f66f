/*
 * Holds one row of the Message table: content, addressing, status, flags and several id columns
 * for a single message. Body, Subject, ToAddress and BccAddress never return null, MMSCID and the
 * RemoteId accessors share one field, and only StatusType raises PropertyChanged. Five members
 * marked Ignore live outside the table. Two of them, UserId and AttachmentId, run a lookup each
 * time they are read instead of holding a value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Common.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Message")]
    public sealed class MessageRecord : INotifyPropertyChanged, IPayload, IMessageClass
    {
        /// <summary>
        /// Shared storage for MMSCID and the IgnoreProp_RemoteId accessors, so writing through
        /// either changes what the other returns.
        /// </summary>
        private string _MMSCID;
        /// <summary>
        /// This field and the next two string fields are read through getters that replace null or
        /// empty with "", so they can hold null only until the first read.
        /// </summary>
        private string _Body;
        private MessageStatusType _StatusType;
        private string _Subject;
        private string _ToAddress;
        private string _BccAddress;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ConversationId { get; set; }
        public MessageType MessageType { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset DeletedDate { get; set; }
        public bool IsRead { get; set; }
        public int Priority { get; set; }
        public int MessageBoxType { get; set; }
        public bool IsLocked { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string Sender { get; set; }
        public int Size { get; set; }
        public string FailureCause { get; set; }
        public MessageSourceType SourceType { get; set; }
        public int ContentEncodingType { get; set; }
        public MessageContentType ContentType { get; set; }
        public bool IsFromSecondary { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsSavedToStore { get; set; }
        public bool IsIncoming { get; set; }
        public bool IsSpamReported { get; set; }
        public bool IsLinkPresent { get; set; }
        public int UID { get; set; }
        public string LocalMessageId { get; set; }
        public string OTTMessageId { get; set; }
        public string ClientMessageId { get; set; }
        public string OTTGroupId { get; set; }
        public string Label { get; set; }
        public int ActionId { get; set; }
        public string AmiChannel { get; set; }

        public string MMSCID
        {
            get => this._MMSCID;
            set => this._MMSCID = value;
        }
        public void put_MMSCID(string value) => this.MMSCID = value;

        public string Body
        {
            get
            {
                // Stores "" back on read, so after put_Body(null), Body returns "" and the field
                // holds "".
                if (string.IsNullOrEmpty(this._Body))
                    this._Body = "";
                return this._Body;
            }
            set => this._Body = value;
        }

        public void put_Body(string value) => this.Body = value;

        public MessageStatusType StatusType
        {
            get => this._StatusType;
            set
            {
                this._StatusType = value;
                // The only notifying setter in this class. It uses a literal name that must match
                // the property if the property is renamed.
                RaisePropertyChanged("StatusType");
            }
        }

        public void put_StatusType(MessageStatusType value) => this.StatusType = value;

        public string Subject
        {
            get
            {
                if (string.IsNullOrEmpty(this._Subject))
                    this._Subject = "";
                return this._Subject;
            }
            set => this._Subject = value;
        }

        public void put_Subject(string value) => this.Subject = value;

        public string ToAddress
        {
            get
            {
                if (string.IsNullOrEmpty(this._ToAddress))
                    this._ToAddress = "";
                return this._ToAddress;
            }
            set => this._ToAddress = value;
        }

        public void put_ToAddress(string value) => this.ToAddress = value;

        public string BccAddress
        {
            get
            {
                if (string.IsNullOrEmpty(this._BccAddress))
                    this._BccAddress = "";
                return this._BccAddress;
            }
            set => this._BccAddress = value;
        }

        public void put_BccAddress(string value) => this.BccAddress = value;

        /// <summary>
        /// Returns _MMSCID without going through the getter; because MMSCID adds no logic, the
        /// value is the same.
        /// </summary>
        public string get_IgnoreProp_RemoteId() => this._MMSCID;

        /// <summary>
        /// Writes the same field as MMSCID, so put_IgnoreProp_RemoteId("x") makes MMSCID return
        /// "x".
        /// </summary>
        public void put_IgnoreProp_RemoteId(string value) => this._MMSCID = value;

        /// <summary>
        /// Ignore keeps these values in memory only. Callers set them after loading, and until then
        /// they hold null, the enum default or 0.
        /// </summary>
        [Ignore]
        public string IgnoreProp_DisplayConversationId { get; set; }
        [Ignore]
        public ComposeMessageType IgnoreProp_ComposeMessageType { get; set; }
        /// <summary>
        /// A plain value, not derived from the attachment query behind AttachmentId, so the two can
        /// disagree unless they are kept in step.
        /// </summary>
        [Ignore]
        public int AttachmentCount { get; set; }
        /// <summary>The Id of the sender as a user (DatabaseHandler.GetUserIdByMdn).</summary>
        [Ignore]
        public int UserId => DatabaseHandler.GetUserIdByMdn(Sender);
        /// <summary>The Id of the message's first attachment (null when it has none).</summary>
        [Ignore]
        public int? AttachmentId => AttachmentQuery.GetAttachmentByMessageId(Id).FirstOrDefault()?.Id;

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Needs a member-access lambda body; any other expression makes the cast throw.
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        /// <summary>
        /// Invokes through a null-conditional, so raising the event with no subscribers does
        /// nothing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
