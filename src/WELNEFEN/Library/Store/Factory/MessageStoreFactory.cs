using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Chat;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.Library.StoreInterface;
using WELNEFEN.Sync.Matching;

namespace WELNEFEN.Library.Store.Factory
{
    /// <summary>
    /// Opens the device's chat message store and the app's store
    /// </summary>
    public sealed class MessageStoreFactory
    {
        /// <summary>
        /// Logs to Chat.log.
        /// </summary>
        private static Logger Log = new Logger(LoggerSessionType.Chat);

        public IMessageStore MessageStoreInstance { get; private set; }

        public IVMAStore WELNEFENStoreInstance { get; private set; }

        /// <summary>
        /// Returns null when the chat store cannot be opened; callers must check.
        /// </summary>
        public static async Task<MessageStoreFactory> Init()
        {
            try
            {
                ChatMessageStore chatStore = await ChatMessageManager.RequestStoreAsync();
                return new MessageStoreFactory { MessageStoreInstance = new DeviceMessageStore(chatStore), WELNEFENStoreInstance = new WELNEFENStore() };
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                return null;
            }
        }
    }

    internal sealed class WELNEFENStore : IVMAStore
    {
    }

    internal sealed class DeviceMessageStore : IMessageStore
    {
        private readonly ChatMessageStore _chatStore;

        public DeviceMessageStore(ChatMessageStore chatStore)
        {
            _chatStore = chatStore;
        }

        public async Task<ChatMessage> GetMessageAsync(string localMessageId)
        {
            return await _chatStore.GetMessageAsync(localMessageId);
        }

        /// <summary>
        /// Matches the message with the server's copy already in the app's store, or stores it there
        /// to be matched when the server's copy is fetched
        /// </summary>
        public async Task<bool> ProcessMessageCreatedEvent(ChatMessage message)
        {
            // Null gives false and stores nothing.
            if (message == null)
                return false;

            // A message matched here is not stored again.
            if (await new MessageMatching(this).PerformMatchingFromChatNotificationThread(message.Id))
                return true;

            // Computed once so the record and the mapping hash use the same conversation Id.
            string displayConversationId = MessageMatching.DisplayConversationId(message);
            // Outgoing messages take the user's MDN as sender, recipients are joined by ';', and
            // every message is stored as a delivered SMS.
            var record = new MessageRecord
            {
                Body = message.Body, Sender = message.IsIncoming ? message.From : UserSettingsImpl.MDN, ToAddress = string.Join(";", message.Recipients),
                IsIncoming = message.IsIncoming, IsRead = message.IsRead, LocalMessageId = message.Id, MessageType = MessageType.SMS,
                StatusType = MessageStatusType.DELIVERED, CreatedOn = message.LocalTimestamp, IgnoreProp_DisplayConversationId = displayConversationId
            };
            // The hash lets the server's copy be matched to this message when it is fetched.
            var mapping = new MessageMappingRecord { LocalMessageId = message.Id, Hash = MessageMatching.ComputeHash(displayConversationId, message.Body) };
            // True only when the insert reports more than zero.
            return MessageDbOperation.TransInsertMessage(record, mapping, null, null, null) > 0;
        }
    }
}
