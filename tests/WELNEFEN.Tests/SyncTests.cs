using System.Net;
using System.Net.Sockets;
using System.Text;
using ImapServerStandIn;
using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Sync;
using WELNEFEN.Sync.Library;
using WELNEFEN.Sync.Manager;
using Xunit;

namespace WELNEFEN.Tests
{
    /// <summary>The sync jobs against the IMAP server stand-in (in process, one per test) with users A and B.</summary>
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// A and B are both server logins and MDNs in the store. B's store files its conversation
        /// with A, +12015550101, as "2015550101;".
        /// </summary>
        private const string A = "+12015550101", B = "+12015550102", Host = "messages.example";
        private const string ConversationWithA = "2015550101;";
        private readonly ImapServer _server;

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own server, which is stopped
        /// in Dispose.
        /// </summary>
        public SyncTests()
        {
            _server = new ImapServer(new[] { A + ":tokenA", B + ":tokenB" }, Path.Combine(TestEnvironment.LocalFolder, "imap-cert.der"));
            _server.Start();
            Environment.SetEnvironmentVariable("WINDOWS_TRUSTED_CERT", _server.CertificateFile);
            Environment.SetEnvironmentVariable("WINDOWS_HOSTS", Host + "=127.0.0.1");
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>An empty store provisioned for the user.</summary>
        private void Provision(string mdn, string token)
        {
            DatabaseManager.CreateSchema();
            DatabaseManager.DeleteAllDataFromAllTables();
            UserSettingsImpl.SetAppDefaultValuesAfterProvision(token, mdn, "device", "1.0");
            // Provisioning sets port 993, so it is replaced here by the port of this test's
            // server.
            UserSettingsImpl.ServerPort = _server.Port.ToString();
        }

        private WELNEFENSyncManagerImpl Manager(string mdn, string token)
        {
            return new WELNEFENSyncManagerImpl(Host, _server.Port, mdn, token);
        }

        /// <summary>A message of one user to another as the server files it, with a text attachment when one is named.</summary>
        internal static byte[] Mail(string from, string to, string body, string attachment = null)
        {
            // Each call gets a new Message-ID, so two mails with the same body are still distinct.
            string message = "From: " + from + "\r\nTo: " + to + "\r\nDate: " + DateTimeOffset.UtcNow.ToString("r") + "\r\nMessage-ID: <" + Guid.NewGuid() + "@test>\r\n";
            // The attachment part holds "file " plus its name in base64, so "notes.txt" reads back
            // as "file notes.txt".
            message += attachment == null ? "Content-Type: text/plain\r\n\r\n" + body
                : "Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\n" + body + "\r\n--b\r\nContent-Type: text/plain; name=\"" + attachment
                  + "\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(Encoding.UTF8.GetBytes("file " + attachment)) + "\r\n--b--\r\n";
            return Encoding.UTF8.GetBytes(message);
        }

        /// <summary>A sends B a message on the server, with a text attachment when one is named.</summary>
        private int Deliver(string body, string attachment = null)
        {
            _server.Append(A, Mail(A, B, body, attachment));
            // The message is appended as A and filed in B's INBOX. UIDs rise, so the highest one
            // belongs to the new message.
            return _server.Folder(B, "INBOX").Max(m => m.Uid);
        }

        private static T Await<T>(TaskCompletionSource<T> source)
        {
            // Waits at most 15 seconds, so a lost event fails the test instead of hanging it.
            Assert.True(source.Task.Wait(TimeSpan.FromSeconds(15)), "the event did not come");
            return source.Task.Result;
        }

        [Fact]
        public void FullSyncStoresMessagesAndSecondSyncFetchesOnlyWhatIsNew()
        {
            int first = Deliver("hello B");
            int second = Deliver("a file for B", "notes.txt");
            // The mail is on the server before the store is provisioned, so the first sync finds
            // it. PerformSync returns 0 on success.
            Provision(B, "tokenB");
            WELNEFENSyncManagerImpl manager = Manager(B, "tokenB");
            var fetched = new List<MessageFetchEventArgs>();
            var conversations = new List<FetchConversationEventArgs>();
            manager.MessageFetchEvent += (s, e) => fetched.Add(e);
            manager.ConversationFetchEvent += (s, e) => conversations.Add(e);

            Assert.Equal(0, manager.PerformSync());

            Assert.Equal("hello B", MessageQuery.GetMessageByUID(first).Body);
            MessageRecord withFile = MessageQuery.GetMessageByUID(second);
            Assert.Equal(ConversationWithA, ConversationDBQuery.GetConversationByMessageId(withFile.Id).DisplayConversationId);
            Assert.True(MessageMappingQuery.MessageUIDExists(second));
            AttachmentRecord attachment = AttachmentQuery.GetAttachmentByMessageId(withFile.Id).Single();
            Assert.Equal("file notes.txt", File.ReadAllText(attachment.FilePath));
            // Both messages raise a fetch event. They share one conversation, which is reported
            // once with the highest UID and 2 unread.
            Assert.Equal(2, fetched.Count);
            Assert.Equal(second, conversations.Single().highestUid);
            Assert.Equal(2, conversations.Single().unreadCount);
            // The mod sequences of INBOX and XINBOX are kept after the sync, and the second sync
            // then fetches only the third message.
            Assert.Equal(_server.Folder(B, "INBOX").Max(m => m.ModSeq), UserSettingsImpl.ModeSequence);
            Assert.Equal(_server.Folder(B, "XINBOX").Max(m => m.ModSeq), UserSettingsImpl.SecondaryModeSequence);

            int third = Deliver("one more");
            fetched.Clear();
            Assert.Equal(0, manager.PerformSync());
            Assert.Equal(third.ToString(), fetched.Single().m_uid);
        }

        [Fact]
        public void WrongTokenFailsLoginAndNoServerFailsConnect()
        {
            Provision(B, "tokenB");
            Assert.Equal((int)PerformSyncStatusType.LoginFailed, Manager(B, "wrong").PerformSync());

            // Binding port 0 and stopping at once yields a port on which nothing listens.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.Equal((int)PerformSyncStatusType.ConnectFailed, new SyncManager(Host, B, "tokenB", closedPort, true, false).PerformSync());
        }

        [Fact]
        public void SentMessageReachesTheRecipientsStoreThroughXUpdate()
        {
            Provision(A, "tokenA");
            var message = new MessageRecord { ToAddress = B, Body = "hi B", LocalMessageId = "local-1", CreatedOn = DateTimeOffset.Now, IgnoreProp_DisplayConversationId = "2015550102;" };
            int messageId = MessageDbOperation.TransInsertMessage(message, new MessageMappingRecord { LocalMessageId = "local-1", Hash = "h" }, null, null, null);
            // The message is stored first and the send is queued as an event pointing at it.
            // SendMessage works from the event id alone.
            int eventId = EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.MessageSend, MessageId = messageId, LocalMessageId = "local-1" });

            Assert.Equal(0, Manager(A, "tokenA").SendMessage(eventId));
            // The sent copy lands in A's INBOX, and its UID is written back to the local message.
            Assert.Equal(_server.Folder(A, "INBOX").Single().Uid, MessageQuery.GetMessageById(messageId).UID);
            int delivered = _server.Folder(B, "INBOX").Single().Uid;

            // The same store is wiped and provisioned again for B, so B's copy can only come from
            // the server.
            Provision(B, "tokenB");
            WELNEFENSyncManagerImpl manager = Manager(B, "tokenB");
            XUpdateEventArgs update = null;
            manager.OnXUpdateEvent += (s, e) => update = e;
            Assert.Equal(0, manager.ProcessXUPDATE());
            Assert.Equal(new[] { delivered.ToString() }, update.uidList);
            Assert.Equal("hi B", MessageQuery.GetMessageByUID(delivered).Body);
        }

        [Fact]
        public void MarkReadAndDeleteChangeTheServersFlags()
        {
            int first = Deliver("one"), second = Deliver("two"), third = Deliver("three");
            Provision(B, "tokenB");
            WELNEFENSyncManagerImpl manager = Manager(B, "tokenB");
            Assert.Equal(0, manager.PerformSync());
            // SingleOrDefault gives null once a message is deleted on the server.
            Func<int, ImapServer.Mail> mail = uid => _server.Folder(B, "INBOX").SingleOrDefault(m => m.Uid == uid);

            Assert.Equal(0, manager.MarkMessageRead(first));
            Assert.Contains("\\Seen", mail(first).Flags);
            // The conversation is marked read up to the given UID, so the third message stays
            // unseen.
            Assert.Equal(0, manager.MarkConversationRead(ConversationWithA, second));
            Assert.Contains("\\Seen", mail(second).Flags);
            Assert.DoesNotContain("\\Seen", mail(third).Flags);

            Assert.Equal(0, manager.DeleteMessage(first));
            Assert.Null(mail(first));
            Assert.NotNull(mail(second));
            // Deleting the conversation up to its last UID leaves B's INBOX empty.
            Assert.Equal(0, manager.DeleteConversation(ConversationWithA, third));
            Assert.Empty(_server.Folder(B, "INBOX"));
        }

        [Fact]
        public void IdlingClientHearsTypingAndNewMessages()
        {
            var idle = new XIdleClient(null, B, "tokenB", Host, _server.Port);
            TaskCompletionSource<XTypeEventArgs> typing = null;
            TaskCompletionSource<string> updated = null;
            // The handlers capture the variables, not the sources, so each round's new sources
            // receive that round's events.
            idle.XTypeEvent += (s, e) => typing.TrySetResult(e);
            idle.XUpdateEvent += (s, e) => updated.TrySetResult(e);
            idle.StartIDLE();
            try
            {
                WELNEFENSyncManagerImpl sender = Manager(A, "tokenA");
                for (int round = 0; round < 3; round++)
                {
                    // stopped and started again, the client idles on, round after round
                    if (round == 1)
                    {
                        idle.StopIDLE();
                        idle.StartIDLE();
                    }
                    typing = new TaskCompletionSource<XTypeEventArgs>();
                    updated = new TaskCompletionSource<string>();
                    // Typing is sent again every 200 ms, at most 50 times, until it is heard,
                    // since the client may not be idling yet when the first notice goes out.
                    for (int i = 0; i < 50 && !typing.Task.IsCompleted; i++)
                    {
                        Assert.Equal(0, sender.XType("2015550101", "2015550102", true));
                        typing.Task.Wait(200);
                    }
                    XTypeEventArgs typed = Await(typing);
                    Assert.Equal("2015550101", typed.conversationID);
                    Assert.True(typed.bTyping);

                    Deliver("are you there?");
                    Await(updated);
                }
            }
            finally
            {
                idle.StopIDLE();
            }
        }

        [Fact]
        public void MessageAndAttachmentsAreFetchedOnDemand()
        {
            int uid = Deliver("see the file", "plan.txt");
            Provision(B, "tokenB");
            WELNEFENSyncManagerImpl manager = Manager(B, "tokenB");
            MessageFetchEventArgs message = null;
            AttachmentFetchEventArgs attachments = null;
            manager.MessageFetchEvent += (s, e) => message = e;
            manager.AttachmentFetchEvent += (s, e) => attachments = e;

            Assert.True(manager.FetchMessage(7, uid));
            // The event id passed in comes back unchanged in the event.
            Assert.Equal(7, message.m_eventID);
            Assert.Equal("see the file", MessageQuery.GetMessageByUID(uid).Body);

            Assert.True(manager.FetchAttachments(8, uid));
            Assert.Equal(8, attachments.m_eventID);
            Assert.Equal("file plan.txt", File.ReadAllText(attachments.m_attachments.Single().m_fileFullyQualifiedPath));
            // A UID that is not on the server makes the fetch return false.
            Assert.False(manager.FetchMessage(9, uid + 100));
        }

        [Fact]
        public void ConversationsMutedOnTheServerAreMutedInTheStore()
        {
            Deliver("hello");
            Provision(B, "tokenB");
            WELNEFENSyncManagerImpl manager = Manager(B, "tokenB");
            manager.AutoReplyChangedEvent += (s, e) => { };
            Assert.Equal(0, manager.PerformSync());
            var settings = new TaskCompletionSource<UserSettingsEventArgsImpl>();
            EventHandler<UserSettingsEventArgsImpl> handler = (s, e) => settings.TrySetResult(e);
            // The event is static, so the handler is removed in finally to keep it from reaching
            // later tests.
            WELNEFENSyncManagerImpl.WELNEFENUserSettingsUpdatedEvent += handler;
            try
            {
                _server.SetMuted(B, new[] { ConversationWithA });
                Assert.Equal(0, manager.PerformSync());
                UserSettingsEventArgsImpl muted = Await(settings);
                Assert.Equal(WELNEFENUserSettingsType.Mute, muted.SettingsType);
                Assert.True(ConversationDBQuery.GetConversationByDisplayConversationId(ConversationWithA, false).IsMute);

                // a request that the service refuses changes nothing
                settings = new TaskCompletionSource<UserSettingsEventArgsImpl>();
                _server.SetMuted(B, new[] { ConversationWithA });
                UserSettingsImpl.LoginToken = "refused";
                // The sync still returns 0. Only the mute change is refused, so no settings event
                // comes within 3 seconds.
                Assert.Equal(0, manager.PerformSync());
                Assert.False(settings.Task.Wait(TimeSpan.FromSeconds(3)));
                Assert.True(ConversationDBQuery.GetConversationByDisplayConversationId(ConversationWithA, false).IsMute);

                // The token is restored before unmuting so that the request is accepted.
                UserSettingsImpl.LoginToken = "tokenB";
                _server.SetMuted(B, new string[0]);
                Assert.Equal(0, manager.PerformSync());
                Assert.Equal(WELNEFENUserSettingsType.UnMute, Await(settings).SettingsType);
                Assert.False(ConversationDBQuery.GetConversationByDisplayConversationId(ConversationWithA, false).IsMute);
            }
            finally
            {
                WELNEFENSyncManagerImpl.WELNEFENUserSettingsUpdatedEvent -= handler;
            }
        }
    }
}
