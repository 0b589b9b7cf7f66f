/*
 * A plain mapped row for a group message, with no change notification, no equality override and no
 * IPayload. Most reference fields default to null, but MessageState starts as an empty string.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.SQLiteWrapper.Utils;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("GroupProfile")]
    public sealed class GroupProfile
    {
        /// <summary>
        /// messageId is stored as a string here, while conversationId is an int.
        /// </summary>
        public string messageId { get; set; } = null;
        public int conversationId { get; set; } = 0;
        public string OTTInfoBackNotificationId { get; set; } = null;
        public string message { get; set; } = null;
        public string MessageRevision { get; set; } = null;
        public string MessageState { get; set; } = string.Empty;
        public string sender { get; set; } = null;
        /// <summary>
        /// sentTime and modifiedTime have no initializer and stay DateTime.MinValue until assigned.
        /// </summary>
        public DateTime sentTime { get; set; }
        public DateTime modifiedTime { get; set; }
        public int statusCode { get; set; }
        public string statusMessage { get; set; } = null;
        public string title { get; set; } = null;
        public string ringtone { get; set; } = null;
        public string webLink { get; set; } = null;
        public string mediaCaption { get; set; } = null;
        public string mediaImageThumbnail { get; set; } = null;
        public int sequenceId { get; set; } = 0;

        /// <summary>
        /// sbyte limits timeOfDay to the range -128 to 127.
        /// </summary>
        public sbyte timeOfDay { get; set; } = 0;
        public bool ackRequired { get; set; } = false;
        public bool delivered { get; set; } = false;
        public bool viewed { get; set; } = false;
        public bool viewedNotifyMedia { get; set; } = false;
        public bool responseRequired { get; set; } = false;
        /// <summary>
        /// readable starts at 1 and actionable at -1, unlike the zero and false defaults around
        /// them.
        /// </summary>
        public int readable { get; set; } = 1;
        public int actionable { get; set; } = -1;
        public int hintCount { get; set; } = 0;
        public bool HasMessageCounterOffer { get; set; } = false;
    }
}
