using System.Net;
using System.Net.Sockets;
using System.Reflection;
using App.SyncBackgroundTask2;
using Stubs;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Common.RTComponent;
using Windows.ApplicationModel.Background;
using Windows.Networking.PushNotifications;
using Xunit;

namespace WELNEFEN.Tests
{
    /// <summary>The push-notification task's OTT path, against the OTT server stand-in.</summary>
    public class OttTests : IDisposable
    {
        /// <summary>
        /// This is the name the worker is registered and run under.
        /// </summary>
        private const string Worker = "App.SyncBackgroundTask2.SyncBackgroundWorker";
        private readonly OttServer server;

        public OttTests()
        {
            StoreTests.FreshStore();
            // Binding port 0 picks a free port, which is released so the server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new OttServer(port);
            // p1 is the signed-in user: its password and MDN match the settings set below.
            server.Users["p1"] = new OttServer.User { Id = "p1", Password = "pw1", Mdn = "+12015550101" };
            server.Users["p2"] = new OttServer.User { Id = "p2", Password = "pw2", Mdn = "+12015550102" };
            server.Groups["g1"] = new OttServer.Group { Id = "g1", Members = { "p1", "p2" } };
            server.Start();

            // the settings as OTT provisioning leaves them
            UserSettingsImpl.MDN = "+12015550101";
            EnrollmentInfoDbOperations.InsertEnrollmentInfo(new EnrollmentInfo { OTTProfileId = "p1" }, null);
            UserSettingsImpl.LoginToken = "pw1";
            UserSettingsImpl.IsOTTProvisioned = true;
            UserSettingsImpl.OTTFullSyncBeginTime = 1;
            // Renewal falls due a day from now, so only the renewal theory moves it into the past.
            UserSettingsImpl.PasswordRenewAfterTime = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds();
            OttSettings.OTTAPIBrokerHostURI = "127.0.0.1";
            OttSettings.OTTBrokerHostPort = port;
            BackgroundTaskRegistry.Register(Worker, typeof(SyncBackgroundWorker));
        }

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Every test uses this same push payload.
        /// </summary>
        private static Task Push() => BackgroundTaskRegistry.RunAsync(Worker, new RawNotification("<data.uid>Unknown for ott</data.uid>"));

        /// <summary>
        /// Stores an outgoing OTT message and queues its send event on the OTT channel, so the push
        /// is what sends it.
        /// </summary>
        private int StoreOutgoingWithSendEvent()
        {
            int id = MessageDbOperation.TransInsertMessage(new MessageRecord { Body = "hi back", Sender = "+12015550101", OTTGroupId = "g1", ClientMessageId = "c-out",
                MessageType = MessageType.OUTGOING_OTT, IgnoreProp_DisplayConversationId = "+12015550102" }, null, null, null, null);
            EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.MessageSend, MessageId = id, IsOTTChannel = true });
            return id;
        }

        [Fact]
        public async Task PushSyncsTheOttChangesAndWorksTheOttEvents()
        {
            server.Post("p2", "g1", "c-in", "hello", new[] { server.PutContent(new byte[] { 1, 2, 3 }, "a.png", "image/png") });
            int outgoing = StoreOutgoingWithSendEvent();

            await Push();
            MessageRecord incoming = MessageQuery.GetMessageIdByOTTMessageId(server.Messages[0].Id);
            Assert.Equal(("hello", "+12015550102", true), (incoming.Body, incoming.Sender, incoming.IsIncoming));
            string downloaded = AttachmentQuery.GetAttachmentByMessageId(incoming.Id).Single().FilePath;
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(downloaded));
            Assert.Equal(("p1", "hi back"), (server.Messages[1].Sender, server.Messages[1].Body));
            Assert.Equal(server.Messages[1].Id, MessageQuery.GetMessageById(outgoing).OTTMessageId);
            Assert.Empty(EventQueueQuery.GetAllOTTEvents(10));
            // The sync anchor advances to the time of the newest message received.
            Assert.Equal(server.Messages[0].Time, UserSettingsImpl.OTTSyncAnchor);

            // the next push brings the sent message back: the snapshot moves on, no message is stored twice;
            // a download event of the same message again (as a retry) fetches no content twice
            File.Delete(downloaded);
            EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.OTTContentDownload, MessageId = incoming.Id, IsOTTChannel = true });
            await Push();
            // The content is not fetched again, so the deleted file stays absent.
            Assert.False(File.Exists(downloaded));
            Assert.Equal(server.Messages[1].Time, UserSettingsImpl.OTTSyncAnchor);
            Assert.True(OTTSyncSnapshotDBQuery.GetOTTSyncSnapshot("g1", out DateTimeOffset maxTime, out _));
            Assert.Equal(server.Messages[1].Time, maxTime.ToUnixTimeMilliseconds());
            // Exactly two messages means the sent message that came back was not stored a second
            // time.
            Assert.Equal(2, MessageQuery.GetTotalMessageCount());

            // each push leaves the sync lock as it found it: free, once
            var syncLock = (SemaphoreSlim)typeof(SyncBackgroundWorker).GetField("_syncLock", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(1, syncLock.CurrentCount);
        }

        [Fact]
        public async Task PushWorksTheOttEventsBehindAFullBatchThatFails()
        {
            // Ten events for messages that do not exist fill a batch of ten. The real send event
            // sits behind them and still goes out.
            for (int i = 0; i < 10; i++)
                EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.MessageSend, MessageId = 1000 + i, IsOTTChannel = true });
            StoreOutgoingWithSendEvent();

            await Push();
            Assert.Equal("hi back", server.Messages.Single().Body);
        }

        [Fact]
        public async Task PushWithoutOttProvisioningSyncsNothing()
        {
            // Without provisioning, nothing is received or sent, the event stays queued and the
            // anchor stays 0.
            UserSettingsImpl.IsOTTProvisioned = false;
            server.Post("p2", "g1", "c-in", "hello", new string[0]);
            StoreOutgoingWithSendEvent();

            await Push();
            Assert.Null(MessageQuery.GetMessageIdByOTTMessageId(server.Messages[0].Id));
            Assert.Single(server.Messages);
            Assert.Single(EventQueueQuery.GetAllOTTEvents(10));
            Assert.Equal(0, UserSettingsImpl.OTTSyncAnchor);
        }

        /// <summary>
        /// Renewal happens only when it is due and the server accepts the current password.
        /// </summary>
        [Theory]
        [InlineData("pw1", -1, true)]
        [InlineData("pw1", 1, false)]
        [InlineData("wrong", -1, false)]
        public async Task PushRenewsTheOttTokenWhenItsTimeHasCome(string password, int renewInDays, bool renewed)
        {
            UserSettingsImpl.LoginToken = password;
            long renewAfter = DateTimeOffset.UtcNow.AddDays(renewInDays).ToUnixTimeMilliseconds();
            UserSettingsImpl.PasswordRenewAfterTime = renewAfter;

            await Push();
            Assert.Equal(renewed, UserSettingsImpl.LoginToken != password);
            Assert.Equal(renewed ? UserSettingsImpl.LoginToken : "pw1", server.Users["p1"].Password);
            // A renewal pushes the next renewal time more than 29 days out.
            Assert.Equal(renewed, UserSettingsImpl.PasswordRenewAfterTime > DateTimeOffset.UtcNow.AddDays(29).ToUnixTimeMilliseconds());
        }

        [Fact]
        public async Task PushWhileTheAppHoldsTheMutexLeavesTheWorkToTheApp()
        {
            server.Post("p2", "g1", "c-in", "hello", new string[0]);
            using var held = new ManualResetEventSlim();
            using var done = new ManualResetEventSlim();
            var app = new Thread(() =>
            {
                // The push task finds this mutex held and leaves the sync to the app, so no
                // message is stored and the anchor stays 0.
                var mutex = new MutexHelper("WELNEFEN_MESSAGEPLUS_MUTEX");
                mutex.CreateMutex();
                mutex.Wait();
                held.Set();
                done.Wait();
                mutex.ReleaseMutex();
                mutex.Dispose();
            });
            app.Start();
            // The push must start only after the app thread holds the mutex.
            held.Wait();

            await Push();
            // The mutex is released only after the push finishes.
            done.Set();
            app.Join();
            Assert.Equal(0, MessageQuery.GetTotalMessageCount());
            Assert.Equal(0, UserSettingsImpl.OTTSyncAnchor);
        }
    }
}
