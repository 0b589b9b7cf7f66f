using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Chat;
using WELNEFEN.BT.ElraRo;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Utility;
using Xunit;

namespace WELNEFEN.Tests
{
    public class AppServiceTests
    {
        private static async Task<ChatMessage> DeliverChatMessage(string body)
        {
            BackgroundTaskRegistry.Register("WELNEFEN.BT.ElraRo.ChatMessageNotificationTask", typeof(ChatMessageNotificationTask));
            var message = new ChatMessage { Body = body, From = "+12015550102", IsIncoming = true, LocalTimestamp = DateTimeOffset.Now };
            message.Recipients.Add("+12015550101");
            await (await ChatMessageManager.RequestStoreAsync()).SaveMessageAsync(message);
            await BackgroundTaskRegistry.RunAsync("WELNEFEN.BT.ElraRo.ChatMessageNotificationTask", new ChatMessageNotificationTriggerDetails(message));
            return message;
        }

        [Fact]
        public async Task ChatMessageIsStoredOrMatchedWithTheServerCopy()
        {
            StoreTests.FreshStore();
            UserSettings2.MDN = "+12015550101";

            ChatMessage alone = await DeliverChatMessage("only on the device");
            int storedId = MessageMappingQuery.GetMessageIdByLocalMessageId(alone.Id);
            Assert.Equal("only on the device", MessageQuery.GetMessageById(storedId).Body);

            // the server's copy of the next message was synced first: the chat message joins it
            string hash = WELNEFENMessageHashGenerator.ComputeHash("2015550102;", "synced first", false, null, false);
            int serverId = MessageDbOperation.TransInsertMessage(new MessageRecord { Body = "synced first", Sender = "+12015550102", UID = 40, IsIncoming = true, IgnoreProp_DisplayConversationId = "2015550102;" },
                new MessageMappingRecord { UID = 40, Hash = hash }, null, null, null);
            ChatMessage matched = await DeliverChatMessage("synced first");
            Assert.Equal(serverId, MessageMappingQuery.GetMessageIdByLocalMessageId(matched.Id));
            Assert.True(MessageMappingQuery.IsMessagMatchedByMessageId(serverId));
        }
    }
}
