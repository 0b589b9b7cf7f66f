using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Chat;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Utility.RTComponent;
using WELNEFEN.Library.StoreInterface;

namespace WELNEFEN.Sync.Matching
{
    /// <summary>
    /// Raised after a match. MessageId names the app's message row that is to be published to the
    /// device's store.
    /// </summary>
    public sealed class MessageMatchingEventArgs : EventArgs
    {
        public MessageActionType messageActionType;

        public int MessageId;
    }

    /// <summary>
    /// Matches a message of the server with the same message of the device's chat store through the message hash
    /// and the mapping that the app's store keeps
    /// </summary>
    public sealed class MessageMatching : IDisposable
    {
        private static Logger Log = new Logger(LoggerSessionType.Sync);
        private IMessageStore _messageStore;

        public event Windows.Foundation.TypedEventHandler<MessageMatching, MessageMatchingEventArgs> MessageMatchingPerformed;

        public MessageMatching(IMessageStore messageStore)
        {
            _messageStore = messageStore;
        }

        /// <summary>
        /// The conversation of a chat message as the app's store names it
        /// </summary>
        internal static string DisplayConversationId(ChatMessage message)
        {
            // The hash depends on this id, so a device copy and a server copy only match when both
            // build the same conversation id.
            return ComponentUtility.BuildConversationID(UserSettingsImpl.MDN, message.From, message.Recipients);
        }

        internal static string ComputeHash(string displayConversationId, string body)
        {
            // Passes false for MMS and null for the message id, unlike the hash SyncManager stores
            // for the messages it fetches.
            return WELNEFENMessageHashGenerator.ComputeHash(displayConversationId, body, false, null, false);
        }

        /// <summary>
        /// A message of the device's chat store: joins it to the server's copy in the app's store, when there is one
        /// </summary>
        public async Task<bool> PerformMatchingFromChatNotificationThread(string id)
        {
            try
            {
                ChatMessage message = await _messageStore.GetMessageAsync(id);
                // A message that is no longer in the device's store is not matched.
                if (message == null)
                    return false;

                // A match exists only when the store updates a mapping for this hash. The event
                // then names the app's message that now has this local id.
                if (MessageDbOperation.TransUpdateLocalMessageId(id, ComputeHash(DisplayConversationId(message), message.Body), true))
                {
                    int messageId = MessageMappingQuery.GetMessageIdByLocalMessageId(id);
                    MessageMatchingPerformed?.Invoke(this, new MessageMatchingEventArgs { messageActionType = MessageActionType.PublishToStore, MessageId = messageId });
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            return false;
        }

        public void Dispose()
        {
            // Only drops the store. Later calls to PerformMatchingFromChatNotificationThread throw
            // inside its try and return false.
            _messageStore = null;
        }

        /// <summary>
        /// A message fetched from the server: when the device's store already gave the app this message
        /// (same hash, no UID yet), the device's copy takes the server's UID and the second copy goes
        /// </summary>
        public async Task PerformMatchingFromWELNEFENThread(WELNEFEN.Sync.MessageFetchEventArgs e)
        {
            await Task.Run(() =>
            {
                try
                {
                    // A UID that is not a number throws here. The catch logs it and no match is
                    // made.
                    int uid = Convert.ToInt32(e.m_uid);
                    int serverMessageId = MessageMappingQuery.GetMessageIdByUID(uid);
                    var serverMapping = MessageMappingQuery.GetMessageMappingByMessageId(serverMessageId, null);
                    var serverMessage = MessageQuery.GetMessageById(serverMessageId);
                    if (serverMapping == null || serverMessage == null)
                        return;

                    foreach (var deviceMapping in MessageMappingQuery.MessageHashExists(serverMapping.Hash))
                    {
                        // A device copy is another row with the same hash, no server UID yet, and
                        // a local id. The first one found wins.
                        if (deviceMapping.MessageId != serverMessageId && deviceMapping.UID <= 0 && !string.IsNullOrEmpty(deviceMapping.LocalMessageId))
                        {
                            // The server's row is deleted, and its UID, id, hash, time, size and
                            // direction move to the device's row, so one row is left per message.
                            MessageDbOperation.TransDeleteMessageByMessageId(serverMessageId);
                            MessageDbOperation.TransUpdateUIdMappingByLocalMessageId(uid, serverMapping.WELNEFENMessageId, serverMapping.Hash, true, serverMessage.CreatedOn, serverMessage.Size, serverMessage.IsIncoming, deviceMapping.LocalMessageId);
                            MessageMatchingPerformed?.Invoke(this, new MessageMatchingEventArgs { messageActionType = MessageActionType.PublishToStore, MessageId = deviceMapping.MessageId });
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogMessage(ex);
                }
            });
        }
    }
}
