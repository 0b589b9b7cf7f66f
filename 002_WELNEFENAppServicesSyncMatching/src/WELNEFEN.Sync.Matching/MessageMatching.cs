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
    public sealed class MessageMatchingEventArgs : EventArgs
    {
        public MessageActionType messageActionType;

        public int MessageId;
    }

    /// <summary>
    /// Matches a message of the server with the same message of the device's chat store through the message hash
    /// and the mapping that the app's store keeps
    /// </summary>
    public sealed partial class MessageMatching : IDisposable
    {
        private static Logger Log = new Logger(LoggerSessionType.Sync);
        private IMessageStore _messageStore;

        public event Windows.Foundation.TypedEventHandler<MessageMatching, MessageMatchingEventArgs> MessageMatchingPerformed;

        public MessageMatching(IMessageStore messageStore)
        {
            _messageStore = messageStore;
        }

        internal static string ComputeHash(string displayConversationId, string body)
        {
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
                if (message == null)
                    return false;

                string displayConversationId = ComponentUtility.BuildConversationID(UserSettings2.MDN, message.From, message.Recipients);
                if (MessageDbOperation.TransUpdateLocalMessageId(id, ComputeHash(displayConversationId, message.Body), true))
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
            _messageStore = null;
        }
    }
}
