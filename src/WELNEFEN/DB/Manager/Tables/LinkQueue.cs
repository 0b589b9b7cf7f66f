/*
 * Maps a queued link row whose table key is the auto-incremented Id, while equality and hashing
 * use LocalId and Link. IsFetching and IsFetched start false, and TimeStamp takes the local time
 * when the object is constructed. ID and RowID are Ignore-marked aliases that read and write Id,
 * so setting either one changes the primary key value.
 */
using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("LinkQueue")]
    public sealed partial class LinkQueue : INotifyPropertyChanged, IPayload
    {

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is LinkQueue))
                return false;

            var val = obj as LinkQueue;
            // Link is compared ordinally, and two nulls count as equal. Id is not compared, so two
            // stored rows with the same LocalId and Link are equal.
            return val.LocalId == LocalId && val.Link == Link;
        }

        public override int GetHashCode()
        {
            // Adds LocalId's hash to Link's hash, using 0 for a null Link, which keeps it
            // consistent with Equals.
            return (LocalId).GetHashCode() + (Link?.GetHashCode() ?? 0);
        }


        /// <summary>
        /// Local Id
        /// </summary>
        public int LocalId { get; set; } = 0;

        /// <summary>
        /// Muti-Request Id
        /// </summary>
        public string MRI { get; set; } = null;

        /// <summary>
        /// OTTInfoBackNotificationID
        /// </summary>
        public string OTTInfoBackNotificationID { get; set; } = null;

        /// <summary>
        /// Conversation Id
        /// </summary>
        public int ConversationId { get; set; } = 0;

        /// <summary>
        /// MessageId
        /// </summary>
        public int MessageId { get; set; } = 0;

        /// <summary>
        /// Link
        /// </summary>
        public string Link { get; set; } = null;

        /// <summary>
        /// IsFetching
        /// </summary>
        public bool IsFetching { get; set; } = false;

        /// <summary>
        /// IsFetched
        /// </summary>
        public bool IsFetched { get; set; } = false;

        /// <summary>
        /// TimeStamp
        /// </summary>
        public DateTime TimeStamp { get; set; } = DateTime.Now;

        /// <summary>
        /// Row id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// These columns have no initializers: the strings start null, the ints 0, and Date starts
        /// at DateTimeOffset.MinValue.
        /// </summary>
        public string LinkText { get; set; }
        public string Url { get; set; }
        public string Contact { get; set; }
        public int ContactType { get; set; }
        public string Message { get; set; }
        public int MessageType { get; set; }
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// Ignore keeps this alias out of the column list, so Id is not mapped twice.
        /// </summary>
        [Ignore]
        public int ID { get => Id; set => Id = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
