/*
 * Holds one row of the EventQueue table: an event of a given ActionType tied to a message by
 * several ids. Each row also records a priority, retry counters, error details, timestamps and
 * free-form AdditionalInfo1 and AdditionalInfo2 text. All are plain auto-properties without checks
 * or notification, so ordering, retry limits and the IsProcessing flag are handled entirely by the
 * code that reads and writes the queue.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("EventQueue")]
    public sealed class EventQueueRecord : INotifyPropertyChanged, IEventQueueClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public EventActionType ActionType { get; set; }
        public int MessageId { get; set; }
        public string LocalMessageId { get; set; }
        public int UID { get; set; }
        /// <summary>
        /// Priority, RetryCount and SessionRetryCount are unbounded ints here and are zero until
        /// set.
        /// </summary>
        public int Priority { get; set; }
        public int RetryCount { get; set; }
        public string ErrorType { get; set; }
        public string ErrorCode { get; set; }
        /// <summary>
        /// Each DateTimeOffset field starts at MinValue when not assigned, so comparing it against
        /// the current time treats it as long past.
        /// </summary>
        public DateTimeOffset LastRetryTime { get; set; }
        public string PayloadIdentifier { get; set; }
        public bool IsOTTChannel { get; set; }
        /// <summary>
        /// An int reference that is zero when unset; the class doesn't check that it names an
        /// existing row.
        /// </summary>
        public int ReferenceEventId { get; set; }
        public bool IsProcessing { get; set; }
        public string OTTMessageId { get; set; }
        public string ClientMessageId { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset UpdatedOn { get; set; }
        public DateTimeOffset LastSeenMessageTime { get; set; }
        public int SessionRetryCount { get; set; }
        public string GroupId { get; set; }
        public string SenderSubscriberId { get; set; }
        public int WELNEFENMediaId { get; set; }
        public int MessagingChannelFlagType { get; set; }
        public string AdditionalInfo1 { get; set; }
        public string AdditionalInfo2 { get; set; }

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
