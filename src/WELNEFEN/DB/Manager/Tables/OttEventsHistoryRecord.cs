/*
 * Holds one row of the OTTEventsHistory table: a Hash, a MessageId, an int payload type and a
 * Time, with an auto-incremented Id and no change notification.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("OTTEventsHistory")]
    public sealed class OttEventsHistoryRecord : IOTTEventsHistoryClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Hash { get; set; }
        public int MessageId { get; set; }
        public int OTTPayloadType { get; set; }
        public DateTimeOffset Time { get; set; }

    }

}
