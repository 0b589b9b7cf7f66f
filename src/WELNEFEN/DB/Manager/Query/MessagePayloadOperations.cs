using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Marks the send events of a message with the payload being sent for it
    /// </summary>
    internal static class MessagePayloadOperations
    {
        /// <summary>
        /// Updates every EventQueue row of the message, not only the first. The return is the
        /// affected row count, which is 0 when the message has no queued events.
        /// </summary>
        internal static int UpdatePayloadIdentifierForMessage(int messageId, string payloadIdentifier, bool isProcessing)
        {
            using (EntityManager<EventQueueRecord> db = new EntityManager<EventQueueRecord>())
            {
                return db.ExecuteNonQuery("UPDATE [EventQueue] SET [PayloadIdentifier] = ?, [IsProcessing] = ? WHERE [MessageId] = ?",
                    payloadIdentifier, isProcessing, messageId);
            }
        }

        /// <summary>
        /// The journal copies (MessageCopyToRube) of the message's send events
        /// </summary>
        internal static int UpdatePayloadIdentifierForJorunalMessages(int messageId, string payloadIdentifier, bool isProcessing)
        {
            using (EntityManager<EventQueueRecord> db = new EntityManager<EventQueueRecord>())
            {
                // Journal copies are found through ReferenceEventId pointing at one of the
                // message's own event ids, not through their own MessageId. Only rows with
                // ActionType MessageCopyToRube are touched.
                return db.ExecuteNonQuery("UPDATE [EventQueue] SET [PayloadIdentifier] = ?, [IsProcessing] = ? WHERE [ActionType] = ? AND [ReferenceEventId] IN (SELECT [Id] FROM [EventQueue] WHERE [MessageId] = ?)",
                    payloadIdentifier, isProcessing, EventActionType.MessageCopyToRube, messageId);
            }
        }
    }

    internal static class PayloadProcessingQuery
    {
        /// <summary>
        /// Whether an event is being sent with this payload at the given time
        /// </summary>
        internal static bool IsMessageSendingInProgress(System.DateTimeOffset time, string payloadIdentifier)
        {
            using (EntityManager<EventQueueRecord> db = new EntityManager<EventQueueRecord>())
            {
                // Only events created at or before time count. For example, an event created at t
                // and still processing gives false for a check at t minus one second and true at
                // t.
                return db.ExecuteScalar<int>("SELECT COUNT(*) FROM [EventQueue] WHERE [PayloadIdentifier] = ? AND [IsProcessing] = 1 AND [CreatedOn] <= ?",
                    payloadIdentifier, time) > 0;
            }
        }
    }
}
