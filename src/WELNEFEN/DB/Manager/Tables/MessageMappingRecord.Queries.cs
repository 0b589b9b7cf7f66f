using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// The queries of the [MessageMapping] table that MessageMappingQuery retries.
    /// </summary>
    public sealed partial class MessageMappingRecord
    {
        /// <summary>
        /// Returns the matching rows, or an empty list when there are none. Callers test Count
        /// themselves.
        /// </summary>
        internal static IList<MessageMappingRecord> MessageHashExists(string hash)
        {
            return Select("[Hash] = ?", hash);
        }

        /// <summary>
        /// A supplied existingEntity is reused and left open for its owner. Otherwise a short-lived
        /// manager is opened and disposed. In both cases null means no row matched.
        /// </summary>
        internal static MessageMappingRecord GetMessageMappingByMessageId(int messageId, EntityManager<MessageMappingRecord> existingEntity)
        {
            if (existingEntity != null)
            {
                return existingEntity.FirstOrDefault("SELECT * FROM [MessageMapping] WHERE [MessageId] = ?", messageId);
            }
            return Select("[MessageId] = ?", messageId).FirstOrDefault();
        }

        internal static bool IsMessagMatchedByMessageId(int messageId)
        {
            // IsMatched is compared with 1, the stored form of true.
            return Select("[MessageId] = ? AND [IsMatched] = 1", messageId).Count > 0;
        }

        internal static bool MessageIdExists(int messageId)
        {
            return Select("[MessageId] = ?", messageId).Count > 0;
        }

        internal static bool MessageUIDExists(int uid)
        {
            return Select("[UID] = ?", uid).Count > 0;
        }

        internal static int GetMessageIdByWELNEFENMessageId(string welnefenMessageId)
        {
            return MessageIdOf(Select("[WELNEFENMessageId] = ?", welnefenMessageId));
        }

        internal static int GetMessageIdByUID(int uid)
        {
            return MessageIdOf(Select("[UID] = ?", uid));
        }

        internal static int GetMessageIdByLocalMessageId(string localMessageId)
        {
            return MessageIdOf(Select("[LocalMessageId] = ?", localMessageId));
        }

        /// <summary>
        /// -1 means no row. With several matches the first row returned wins, and without ORDER BY
        /// that row is not fixed.
        /// </summary>
        private static int MessageIdOf(IList<MessageMappingRecord> mappings)
        {
            return mappings.Count > 0 ? mappings[0].MessageId : -1;
        }

        /// <summary>
        /// condition is pasted into the SQL text while value is bound to the "?", so each condition
        /// must hold exactly one placeholder. The manager is disposed before the list is returned.
        /// </summary>
        private static List<MessageMappingRecord> Select(string condition, object value)
        {
            using (EntityManager<MessageMappingRecord> entity = new EntityManager<MessageMappingRecord>(ConnectionBehavior.NonExclusive))
            {
                return entity.ExecuteCommand("SELECT * FROM [MessageMapping] WHERE " + condition, value);
            }
        }
    }
}
