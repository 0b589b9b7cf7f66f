using System.Text;
using App.SyncBackgroundTask2;
using ImapServerStandIn;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Chat;
using Windows.Foundation.Collections;
using Windows.Networking.PushNotifications;
using Windows.UI.Notifications;
using WELNEFEN.AppServices;
using WELNEFEN.BT.ElraRo;
using WELNEFEN.DB.Manager;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Utility;
using Xunit;

namespace WELNEFEN.Tests
{
    /// <summary>The app service and the tasks as the host runs them, against the IMAP stand-in on a free port, which the host mapping gives the port the code names (993).</summary>
    public class AppServiceTests : IDisposable
    {
        /// <summary>
        /// Two users. The IMAP server is given each number with its token as "number:token".
        /// </summary>
        private const string A = "+12015550101", B = "+12015550102";
        private readonly ImapServer _server;
        private readonly List<ValueSet> _callbacks = new List<ValueSet>();

        public AppServiceTests()
        {
            _server = new ImapServer(new[] { A + ":tokenA", B + ":tokenB" }, Path.Combine(TestEnvironment.LocalFolder, "imap-cert.der"));
            _server.Start();
            // The host is pointed at the certificate file the IMAP server uses, through
            // WINDOWS_TRUSTED_CERT.
            Environment.SetEnvironmentVariable("WINDOWS_TRUSTED_CERT", _server.CertificateFile);
            Environment.SetEnvironmentVariable("WINDOWS_HOSTS", "messages.example=127.0.0.1:" + _server.Port);
            // This name has to match the AppServiceName that Open and
            // InitAnswersOnlyWhenProvisioned connect to, or OpenAsync does not succeed.
            BackgroundTaskRegistry.RegisterAppService("Dalradex-MessagePlus-SyncAppService", typeof(SyncAppService));
            // The log is static, so it is cleared here and each test's assertions on
            // NotificationLog.Shown see only its own notifications.
            NotificationLog.Clear();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private static void Provision(string mdn, string token)
        {
            // The store is reset before the settings are written, so the user is provisioned into
            // an empty store.
            StoreTests.FreshStore();
            Assert.True(UserSettingsImpl.SetAppDefaultValuesAfterProvision(token, mdn, "device", "1.0"));
        }

        private int Deliver(string from, string to, string body, string attachment = null)
        {
            _server.Append(from, SyncTests.Mail(from, to, body, attachment));
            // The highest Uid in the recipient's INBOX is taken as the uid of the mail just
            // appended. This holds only while every append gets a larger Uid than the mails before
            // it.
            return _server.Folder(to, "INBOX").Max(m => m.Uid);
        }

        /// <summary>Opens the app service as the foreground app does and initialises it for the user.</summary>
        private async Task<AppServiceConnection> Open(string mdn, string token)
        {
            var connection = new AppServiceConnection { AppServiceName = "Dalradex-MessagePlus-SyncAppService" };
            // The handler is attached before OpenAsync so that no callback is missed. The list is
            // locked because Callbacks reads it while callbacks may still be arriving.
            connection.RequestReceived += (sender, e) => { lock (_callbacks) { _callbacks.Add(e.Request.Message); } };
            Assert.Equal(AppServiceConnectionStatus.Success, await connection.OpenAsync());
            // SERVER_PORT is sent as a string, "993", the port the host maps to the server's real
            // one.
            Assert.True((bool)(await Send(connection, "InitAppService", ("MDN", mdn), ("LOGIN_TOKEN", token), ("SERVER_URL", "messages.example"), ("SERVER_PORT", "993")))["Result"]);
            return connection;
        }

        private static async Task<ValueSet> Send(AppServiceConnection connection, string command, params (string Key, object Value)[] values)
        {
            var message = new ValueSet { { "Command", command } };
            foreach (var value in values)
                message.Add(value.Key, value.Value);
            return (await connection.SendMessageAsync(message)).Message;
        }

        /// <summary>The callbacks of a command, once the condition holds for them (15 s at most).</summary>
        private List<ValueSet> Callbacks(string command, Func<List<ValueSet>, bool> until)
        {
            // 150 tries 100 ms apart give the 15 s. Because until sees every callback of the
            // command on this connection, counts are cumulative: a second sync waits for c.Count
            // == 2.
            for (int i = 0; i < 150; i++)
            {
                List<ValueSet> found;
                lock (_callbacks) { found = _callbacks.Where(c => (string)c["Command"] == command).ToList(); }
                if (until(found))
                    return found;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no " + command);
        }

        /// <summary>An outgoing message of A to B in A's store with its send (or other) event; returns the event id.</summary>
        private static int QueueSend(string body, EventActionType actionType = EventActionType.MessageSend)
        {
            // LocalMessageId is "L-" plus the body, so two queued messages in one test need
            // different bodies.
            var message = new MessageRecord { Body = body, Sender = A, ToAddress = B, LocalMessageId = "L-" + body, IgnoreProp_DisplayConversationId = "2015550102;", StatusType = MessageStatusType.LOCAL };
            int messageId = MessageDbOperation.TransInsertMessage(message, new MessageMappingRecord { LocalMessageId = message.LocalMessageId }, null, null, null);
            return EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = actionType, MessageId = messageId, LocalMessageId = message.LocalMessageId });
        }

        [Fact]
        public async Task InitAnswersOnlyWhenProvisioned()
        {
            StoreTests.FreshStore();
            var connection = new AppServiceConnection { AppServiceName = "Dalradex-MessagePlus-SyncAppService" };
            await connection.OpenAsync();
            // Before provisioning, Init answers false, yet the service still answers the
            // heartbeat.
            Assert.False((bool)(await Send(connection, "InitAppService", ("MDN", B), ("LOGIN_TOKEN", "tokenB"), ("SERVER_URL", "messages.example"), ("SERVER_PORT", "993")))["Result"]);
            Assert.Equal("Alive And Well", (await Send(connection, "CheckHeartBeat"))["Result"]);

            Provision(B, "tokenB");
            await Open(B, "tokenB");
        }

        [Fact]
        public async Task PerformSyncStoresTheMessagesAndReportsCompletion()
        {
            // The mail is on the server before B is provisioned. Only the sync brings it into B's
            // store.
            int uid = Deliver(A, B, "waiting for B");
            Provision(B, "tokenB");
            AppServiceConnection connection = await Open(B, "tokenB");

            Assert.Equal(0, (int)(await Send(connection, "PerformSyncBlocking"))["Result"]);
            Assert.Equal("waiting for B", MessageQuery.GetMessageByUID(uid).Body);
            Assert.Equal(0, (int)Callbacks("SyncCompletedCallback", c => c.Count == 1)[0]["Result"]);
            Assert.Contains(NotificationLog.Shown, line => line.Contains("Sync Completed !"));

            int next = Deliver(A, B, "and one more");
            // The non-blocking command answers 1 and does not wait for the sync. The store is read
            // only after the second completion callback has come.
            Assert.Equal(1, (int)(await Send(connection, "PerformSync"))["Result"]);
            Callbacks("SyncCompletedCallback", c => c.Count == 2);
            Assert.Equal("and one more", MessageQuery.GetMessageByUID(next).Body);
        }

        [Fact]
        public async Task ProcessXUpdateReportsEachNewMessageThenTheEnd()
        {
            Provision(B, "tokenB");
            AppServiceConnection connection = await Open(B, "tokenB");
            int first = Deliver(A, B, "one"), second = Deliver(A, B, "two");

            Assert.Equal(0, (int)(await Send(connection, "ProcessXUpdate"))["Result"]);
            // A notice with an empty uid ends the run. The others come first, in delivery order.
            List<ValueSet> notices = Callbacks("NotificationCallback", c => c.Any(n => (string)n["uid"] == ""));
            Assert.Equal(new[] { first.ToString(), second.ToString(), "" }, notices.Select(n => (string)n["uid"]));
        }

        [Fact]
        public async Task SendMessageReachesTheOtherUser()
        {
            Provision(A, "tokenA");
            int eventId = QueueSend("hi from A");
            AppServiceConnection connection = await Open(A, "tokenA");

            // The event id travels as a string.
            Assert.Equal(0, (int)(await Send(connection, "SendMessage", ("EventId", eventId.ToString())))["Result"]);
            Assert.Contains(_server.Folder(B, "INBOX"), mail => Encoding.UTF8.GetString(mail.Raw).Contains("hi from A"));
            Assert.Equal("Sent", Callbacks("MessageActionCallBack", c => c.Count == 1)[0]["MessageActionType"]);
            Assert.Null(EventQueueQuery.GetEventById(eventId));

            // an event that is not in the queue takes the error path
            Assert.Equal((int)EventQueueErrorType.Error, (int)(await Send(connection, "SendMessage", ("EventId", "999")))["Result"]);
        }

        [Fact]
        public async Task ProcessEventsSendsTheSendsDeletesTheDeletesAndKeepsTheRest()
        {
            Provision(A, "tokenA");
            int eventId = QueueSend("queued by A");
            int draftId = QueueSend("draft of A", EventActionType.SaveDraftMessage);
            int uid = Deliver(B, A, "to be deleted");
            // A delete event names only the server uid of the mail, with no message id.
            int deleteId = EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.RubeDelete, UID = uid });
            AppServiceConnection connection = await Open(A, "tokenA");

            await Send(connection, "ProcessEvents");
            // The reply can come before the queue is worked off, so the test waits up to 15 s for
            // the send event to leave it.
            for (int i = 0; i < 150 && EventQueueQuery.GetEventById(eventId) != null; i++)
                Thread.Sleep(100);
            Assert.Null(EventQueueQuery.GetEventById(eventId));
            Assert.Contains(_server.Folder(B, "INBOX"), mail => Encoding.UTF8.GetString(mail.Raw).Contains("queued by A"));
            Assert.Null(EventQueueQuery.GetEventById(deleteId));
            Assert.DoesNotContain(_server.Folder(A, "INBOX"), mail => mail.Uid == uid);
            // The draft event stays in the queue with no retry counted, and nothing is sent for
            // it.
            Assert.Equal(0, EventQueueQuery.GetEventById(draftId).RetryCount);
            Assert.DoesNotContain(_server.Folder(B, "INBOX"), mail => Encoding.UTF8.GetString(mail.Raw).Contains("draft of A"));
        }

        [Fact]
        public async Task ProcessEventsHandsTheFetchedAttachmentsToTheService()
        {
            Provision(B, "tokenB");
            int uid = Deliver(A, B, "see the file", "plan.txt");
            // The stored message carries the uid of the server mail and an attachment record with
            // the same file name, so the download event can be tied to that mail.
            int messageId = MessageDbOperation.TransInsertMessage(new MessageRecord { Body = "see the file", Sender = A, UID = uid, IsIncoming = true, IgnoreProp_DisplayConversationId = "2015550101;" },
                new MessageMappingRecord { UID = uid }, null, new List<AttachmentRecord> { new AttachmentRecord { FileName = "plan.txt" } }, null);
            int eventId = EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.AttachmentFileDownload, MessageId = messageId, UID = uid });
            AppServiceConnection connection = await Open(B, "tokenB");

            await Send(connection, "ProcessEvents");
            Assert.Equal("AttachmentSaved", Callbacks("MessageActionCallBack", c => c.Count == 1)[0]["MessageActionType"]);
            Assert.True(AttachmentQuery.GetAttachmentByMessageId(messageId).Single().IsSaved);
            Assert.Null(EventQueueQuery.GetEventById(eventId));
        }

        [Fact]
        public async Task MatchingJoinsTheChatMessageToTheServerCopyAndQuitCloses()
        {
            Provision(B, "tokenB");
            // The hash has to be computed from the same conversation id and body the chat message
            // yields. The match depends on the two hashes being equal.
            string hash = WELNEFENMessageHashGenerator.ComputeHash("2015550101;", "seen twice", false, null, false);
            int serverId = MessageDbOperation.TransInsertMessage(new MessageRecord { Body = "seen twice", Sender = A, UID = 40, IsIncoming = true, IgnoreProp_DisplayConversationId = "2015550101;" },
                new MessageMappingRecord { UID = 40, Hash = hash }, null, null, null);
            var chat = new ChatMessage { Body = "seen twice", From = A, IsIncoming = true, LocalTimestamp = DateTimeOffset.Now };
            chat.Recipients.Add(B);
            await (await ChatMessageManager.RequestStoreAsync()).SaveMessageAsync(chat);
            AppServiceConnection connection = await Open(B, "tokenB");
            var closed = new TaskCompletionSource<AppServiceClosedStatus>();
            // This is subscribed before Quit is sent, so the close cannot be missed. TrySetResult
            // tolerates a second close event.
            connection.ServiceClosed += (sender, e) => closed.TrySetResult(e.Status);

            Assert.True((bool)(await Send(connection, "PerformMessageMatching", ("Id", chat.Id)))["Result"]);
            Assert.Equal(serverId, MessageMappingQuery.GetMessageIdByLocalMessageId(chat.Id));
            Assert.True(MessageMappingQuery.IsMessagMatchedByMessageId(serverId));
            await Send(connection, "Quit");
            Assert.True(closed.Task.Wait(TimeSpan.FromSeconds(15)));
        }

        [Fact]
        public async Task PushWithXUpdateShowsTheNewMessages()
        {
            Provision(B, "tokenB");
            Assert.True(ProfileDbOperations.InsertProfile(new Profile { MDN = A, FirstName = "Ann", LastName = "Lee" }, null));
            Deliver(A, B, "first news");
            Deliver(A, B, "second news");
            BackgroundTaskRegistry.Register("App.SyncBackgroundTask2.SyncBackgroundWorker", typeof(SyncBackgroundWorker));

            // The push content carries XUPDATE where a uid would stand. The run is given up to 60
            // s.
            Assert.True(BackgroundTaskRegistry.RunAsync("App.SyncBackgroundTask2.SyncBackgroundWorker", new RawNotification("<data.uid>XUPDATE</data.uid>")).Wait(TimeSpan.FromSeconds(60)));
            Assert.Contains(NotificationLog.Shown, line => line.Contains("first news"));
            Assert.Contains(NotificationLog.Shown, line => line.Contains("second news"));

            // a push with nothing new ends as soon as the XUPDATE is processed
            Assert.True(BackgroundTaskRegistry.RunAsync("App.SyncBackgroundTask2.SyncBackgroundWorker", new RawNotification("<data.uid>XUPDATE</data.uid>")).Wait(TimeSpan.FromSeconds(30)));
        }
        private static async Task<ChatMessage> DeliverChatMessage(string body)
        {
            BackgroundTaskRegistry.Register("WELNEFEN.BT.ElraRo.ChatMessageNotificationTask", typeof(ChatMessageNotificationTask));
            // The message goes from B's number to A's, and it is saved to the chat store before
            // the task runs on it.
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
            // Only the MDN is set. The task is given no token or server here.
            UserSettingsImpl.MDN = "+12015550101";

            ChatMessage alone = await DeliverChatMessage("only on the device");
            // A chat message with no server copy gets a stored message of its own, mapped by its
            // chat id.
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

        /// <summary>
        /// This instance has no registration and no trigger details, and GetDeferral throws. The
        /// test expects Run with it to show no notification.
        /// </summary>
        private sealed class InstanceWithoutTask : IBackgroundTaskInstance
        {
            public object TriggerDetails => null;
            public IBackgroundTaskRegistration Task => null;
            public event BackgroundTaskCanceledEventHandler Canceled { add { } remove { } }
            public BackgroundTaskDeferral GetDeferral() => throw new InvalidOperationException("no deferral without a task");
        }

        [Fact]
        public async Task SyncBackgroundTaskUpdatesTheLastDayOnlyWhenAuthorisedAndConfigured()
        {
            BackgroundTaskRegistry.Register("App.SyncBackgroundTask2.SyncBackgroundTask", typeof(SyncBackgroundTask));
            // The mail is delivered before the store is reset, because the reset touches only the
            // local store and leaves the server's folders alone.
            int uid = Deliver(A, B, "today's news");
            StoreTests.FreshStore();
            // Without provisioning, a run syncs nothing.
            await BackgroundTaskRegistry.RunAsync("App.SyncBackgroundTask2.SyncBackgroundTask", null);
            Assert.Null(MessageQuery.GetMessageByUID(uid));

            Provision(B, "tokenB");
            // Provisioned but with an empty server URL, a run still syncs nothing.
            UserSettingsImpl.ServerURL = "";
            await BackgroundTaskRegistry.RunAsync("App.SyncBackgroundTask2.SyncBackgroundTask", null);
            Assert.Null(MessageQuery.GetMessageByUID(uid));

            UserSettingsImpl.ServerURL = "messages.example";
            NotificationLog.Clear();
            await BackgroundTaskRegistry.RunAsync("App.SyncBackgroundTask2.SyncBackgroundTask", null);
            Assert.Equal("today's news", MessageQuery.GetMessageByUID(uid).Body);
            // Exactly one notification is shown for the one synced message.
            Assert.Single(NotificationLog.Shown);

            NotificationLog.Clear();
            new SyncBackgroundTask().Run(new InstanceWithoutTask());
            Assert.Empty(NotificationLog.Shown);
        }
    }
}
