// Stand-in for the Windows Runtime (the UWP host): Windows.ApplicationModel.Chat, the device's chat
// store kept in memory. The start saves an incoming message with SaveMessageAsync and runs the chat
// message task with a ChatMessageNotificationTriggerDetails for it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.ApplicationModel.Chat
{
    public sealed class ChatMessage
    {
        public ChatMessage()
        {
        }

        public string Id { get; internal set; } = "";

        public string Body { get; set; } = "";

        public string From { get; set; } = "";

        public IList<string> Recipients { get; } = new List<string>();

        public bool IsIncoming { get; set; }

        public bool IsRead { get; set; }

        public DateTimeOffset LocalTimestamp { get; set; }
    }

    public sealed class ChatMessageNotificationTriggerDetails
    {
        /// <summary>The host's part: the details of a chat-message trigger (Windows creates them).</summary>
        public ChatMessageNotificationTriggerDetails(ChatMessage chatMessage) { ChatMessage = chatMessage; }

        public ChatMessage ChatMessage { get; }
    }

    public static class ChatMessageManager
    {
        private static readonly ChatMessageStore _store = new ChatMessageStore();

        public static IAsyncOperation<ChatMessageStore> RequestStoreAsync()
        {
            return Task.FromResult(_store).AsAsyncOperation();
        }
    }

    public sealed class ChatMessageStore
    {
        private readonly Dictionary<string, ChatMessage> _messages = new Dictionary<string, ChatMessage>();
        private int _lastId;

        internal ChatMessageStore()
        {
        }

        /// <summary>Keeps the message; a message without an Id gets the next one.</summary>
        public IAsyncAction SaveMessageAsync(ChatMessage chatMessage)
        {
            lock (_messages)
            {
                if (string.IsNullOrEmpty(chatMessage.Id))
                {
                    chatMessage.Id = (++_lastId).ToString();
                }
                _messages[chatMessage.Id] = chatMessage;
            }
            return Task.CompletedTask.AsAsyncAction();
        }

        /// <summary>The message with the Id, or null.</summary>
        public IAsyncOperation<ChatMessage> GetMessageAsync(string localChatMessageId)
        {
            ChatMessage message;
            lock (_messages)
            {
                _messages.TryGetValue(localChatMessageId ?? "", out message);
            }
            return Task.FromResult(message).AsAsyncOperation();
        }
    }
}
