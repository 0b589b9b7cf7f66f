using SQLite;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;
using Xunit;

namespace WELNEFEN.Tests
{
    /// <summary>
    /// Every test begins with StoreTests.FreshStore, so counts such as unread totals include only
    /// the rows that test writes.
    /// </summary>
    public class MessageStoreTests
    {
        /// <summary>An incoming message from A to the device and C, with one picture, stored as the sync stores it.</summary>
        internal static int StoreIncoming(int uid, string body, string pictureFile = null)
        {
            // DisplayConversationId decides the conversation. Every message stored here carries
            // the same key, so a second call joins the first call's conversation instead of
            // opening another.
            var message = new MessageRecord
            {
                Body = body, Sender = "+12015550102", ToAddress = "+12015550101;+12015550103", UID = uid, IsIncoming = true,
                MessageType = MessageType.MMS, StatusType = MessageStatusType.DELIVERED, CreatedOn = DateTimeOffset.Now,
                IgnoreProp_DisplayConversationId = "2015550102;2015550103;"
            };
            // The mapping row is keyed by UID, so GetMessageIdByUID can find the message from the
            // sync's UID.
            var mapping = new MessageMappingRecord { UID = uid, WELNEFENMessageId = "W" + uid, Hash = "h" + uid };
            // One status per recipient in ToAddress. Two recipients give the two rows counted in
            // the first test.
            var statuses = new List<DeliveryStatusRecord>
            {
                new DeliveryStatusRecord { Recipient = "+12015550101", Status = MessageStatusType.DELIVERED },
                new DeliveryStatusRecord { Recipient = "+12015550103", Status = MessageStatusType.DELIVERED }
            };
            var attachments = pictureFile == null ? null : new List<AttachmentRecord>
            {
                new AttachmentRecord { AttachmentType = AttachmentType.Image, MIMEHeader = "image/png", FilePath = "Images\\" + pictureFile, FileName = pictureFile }
            };
            return MessageDbOperation.TransInsertMessage(message, mapping, statuses, attachments, null);
        }

        [Fact]
        public void IncomingMessageIsStoredWithAllItsRows()
        {
            StoreTests.FreshStore();
            int id = StoreIncoming(7, "hello", "p.png");
            Assert.True(id > 0);

            MessageRecord message = MessageQuery.GetMessageByUID(7);
            Assert.Equal("hello", message.Body);
            ConversationRecord conversation = ConversationDBQuery.GetConversationByMessageId(id);
            Assert.Equal("2015550102;2015550103;", conversation.DisplayConversationId);
            // Incoming messages are stored unread, so one message gives an unread count of 1.
            Assert.Equal(1, conversation.UnreadCount);
            Assert.Single(MessageQuery.GetMessagesByConversationId(conversation.Id, 0, 10));
            Assert.Equal(id, MessageMappingQuery.GetMessageIdByUID(7));
            Assert.Equal(2, DeliveryStatusDbQuery.GetDeliveryStatusByMessageId(id).Count);
            AttachmentRecord picture = Assert.Single(AttachmentQuery.GetAttachmentByMessageId(id));
            Assert.Equal("image/png", picture.MIMEHeader);

            // a second message of the same conversation joins it
            StoreIncoming(8, "again");
            // The second message raises the same conversation to 2. That conversation is the only
            // one, so the store-wide total is also 2.
            Assert.Equal(2, ConversationDBQuery.GetConversationByConversationId(conversation.Id).UnreadCount);
            Assert.Equal(2, ConversationDBQuery.TotalUnReadCount());
        }

        /// <summary>An incoming OTT message of group g1, stored as the OTT sync stores it.</summary>
        private static int StoreCloud(string clientMessageId, DateTimeOffset createdOn)
        {
            // The message has no DisplayConversationId. Its conversation comes from the group
            // record, so every call with group g1 lands in one conversation.
            var message = new MessageRecord
            {
                Body = clientMessageId, Sender = "+12015550102", IsIncoming = true, SourceType = MessageSourceType.CloudMessage,
                MessageType = MessageType.SMS, ClientMessageId = clientMessageId, CreatedOn = createdOn
            };
            // Mapping, statuses and attachments may all be null for a cloud message.
            return MessageDbOperation.TransInsertMessage(message, null, null, null, new GroupRecord { OTTGroupId = "g1", Name = "Team" });
        }

        [Fact]
        public void OlderCloudMessagesJoinTheGroupConversation()
        {
            StoreTests.FreshStore();
            DateTimeOffset now = DateTimeOffset.Now;
            int conversationId = MessageQuery.GetMessageById(StoreCloud("c1", now)).ConversationId;
            // an older unread message still counts on the conversation
            StoreCloud("c2", now.AddHours(-1));
            Assert.Equal(2, ConversationDBQuery.GetConversationByConversationId(conversationId).UnreadCount);
            // one sent before the conversation was read on another device arrives read
            Assert.True(ConversationOperations.UpdateConversationLastOTTMessageReadDateTime(now.AddMinutes(-30), conversationId));
            Assert.True(MessageQuery.GetMessageById(StoreCloud("c3", now.AddHours(-2))).IsRead);

            // TryInsertConversation returns the id of the row that a lookup by
            // DisplayConversationId finds.
            int otherId = MessageDbOperation.TryInsertConversation(new ConversationRecord { DisplayConversationId = "2015550109" });
            Assert.Equal(ConversationDBQuery.GetConversationIdByDisplayConversationId("2015550109"), otherId);
        }

        [Fact]
        public void ReadDeleteAndStatusOfMessages()
        {
            StoreTests.FreshStore();
            // The attachment path is Images\d.png under the root folder. The file must exist so
            // the full delete below has a file to remove.
            Directory.CreateDirectory(Path.Combine(GlobalConstants.WELNEFENRootFolder.Path, "Images"));
            string file = Path.Combine(GlobalConstants.WELNEFENRootFolder.Path, "Images", "d.png");
            File.WriteAllText(file, "png");
            int first = StoreIncoming(1, "one", "d.png");
            int second = StoreIncoming(2, "two");
            int conversationId = MessageQuery.GetMessageById(first).ConversationId;

            // The UID is passed as a string here, unlike the int UID used when storing.
            Assert.True(MessageDbOperation.MarkAsReadByUID("1"));
            Assert.True(MessageQuery.GetMessageById(first).IsRead);
            Assert.False(MessageQuery.GetMessageById(second).IsRead);
            // Marking the conversation read also marks the second message read and clears the
            // unread count to 0.
            Assert.True(MessageDbOperation.MarkAsReadByConversationId(conversationId));
            Assert.True(MessageQuery.GetMessageById(second).IsRead);
            Assert.Equal(0, ConversationDBQuery.GetConversationByConversationId(conversationId).UnreadCount);

            // Once every status row of the message is IS_READ, the summary status is IS_READ too.
            Assert.True(DeliveryStatusDbOperations.UpdateDeliveryStatusByMessageId(MessageStatusType.IS_READ, second));
            Assert.Equal(MessageStatusType.IS_READ, DeliveryStatusDbQuery.GetSummationMessageStatusTypeByMessageId(second));

            // Deleting by UID only flags the row, which can still be read with IsDeleted set. The
            // transactional delete below removes the row, its attachments and the picture file.
            Assert.True(MessageDbOperation.MarkAsDeleteByUID("2"));
            Assert.True(MessageQuery.GetMessageById(second).IsDeleted);

            Assert.True(MessageDbOperation.TransDeleteMessageByMessageId(first));
            Assert.Null(MessageQuery.GetMessageById(first));
            Assert.Empty(AttachmentQuery.GetAttachmentByMessageId(first));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void AttachmentIsUpdatedById()
        {
            StoreTests.FreshStore();
            int id = StoreIncoming(3, "pic", "a.png");
            // Index 0 is safe because the message was stored with exactly one picture.
            AttachmentRecord attachment = AttachmentQuery.GetAttachmentByMessageId(id)[0];
            attachment.IsDownloaded = true;
            attachment.Size = 42;
            Assert.True(AttachmentOperations.UpdateAttachmentByAttachmentId(attachment));
            Assert.Equal(42, AttachmentQuery.GetAttachmentByAttachmentId(attachment.Id).Size);
        }

        [Fact]
        public void SameProfileTwiceTakesTheErrorPath()
        {
            StoreTests.FreshStore();
            // The schema update must report success before profiles are inserted.
            Assert.True(WELNEFEN.DB.Manager.SchemaChange.SchemaUpdater.SchemaUpdate("2.0", "2.0").AsTask().Result);
            Assert.True(ProfileDbOperations.InsertProfile(new Profile { OTTProfileId = "p9", MDN = "+12015550109" }, null));
            // the unique index on OTTProfileId refuses the second row; the code logs it and answers false
            Assert.False(ProfileDbOperations.InsertProfile(new Profile { OTTProfileId = "p9", MDN = "+12015550110" }, null));
            // The refused second insert leaves the first row's MDN in place.
            Assert.Equal("+12015550109", ProfileDbQueries.GetProfileByOTTProfileId("p9").MDN);
        }

        [Fact]
        public void EventQueueRoundTrip()
        {
            StoreTests.FreshStore();
            // InsertEvent returns the new row id.
            int id = EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.MessageSend, MessageId = 5 });
            Assert.True(id > 0);
            EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.OTTContentDownload, MessageId = 6, IsOTTChannel = true });

            Assert.Equal(5, EventQueueQuery.GetEventById(id).MessageId);
            // The retry count starts at 0, so one increment reads back as 1.
            Assert.True(EventQueueOperations.IncrementRetryCount(id));
            Assert.Equal(1, EventQueueQuery.GetEventById(id).RetryCount);
            // Only the event flagged IsOTTChannel is an OTT event. The MessageSend event is not
            // returned.
            Assert.Equal(6, Assert.Single(EventQueueQuery.GetAllOTTEvents(10)).MessageId);
            Assert.True(EventQueueOperations.DeleteEventFromEventId(id));
            Assert.Null(EventQueueQuery.GetEventById(id));

            // a batch whose second event has no row to update saves nothing
            var batched = new EventQueueRecord { ActionType = EventActionType.MessageSend, MessageId = 7 };
            // Event 999 has no row, so the batch fails as a whole and the first event gets no row
            // either.
            Assert.False(EventQueueOperations.BatchSaveEvents(new List<EventQueueRecord> { batched, new EventQueueRecord { Id = 999, MessageId = 8 } }));
            Assert.Null(EventQueueQuery.GetEventById(batched.Id));
        }

        [Fact]
        public void GroupsProfilesInvitesAndMutes()
        {
            StoreTests.FreshStore();
            // The signed-in MDN equals profile p2's MDN, which makes p2 the user who leaves the
            // group below.
            UserSettingsImpl.MDN = "+12015550101";
            var group = new GroupRecord
            {
                OTTGroupId = "g1", Name = "Team", CreatorOTTProfileId = "p1",
                IgnoreProp_Profiles = new List<Profile> { new Profile { OTTProfileId = "p1", MDN = "+12015550102" }, new Profile { OTTProfileId = "p2", MDN = "+12015550101" } }
            };
            // The group and its two profiles are stored in one transaction.
            Assert.NotNull(GroupDbOperations.TransInsertGroup(group));
            Assert.Equal("Team", GroupQuery.GetGroupByOTTGroupId("g1", false).Name);
            Assert.Equal("p1", ProfileDbQueries.GetProfileByMdnOrEmail("+12015550102").OTTProfileId);
            Assert.Equal("+12015550101", ProfileDbQueries.GetProfileByOTTProfileId("p2").MDN);
            Assert.True(GroupDbOperations.TransUpdateLeaveGroup("p2", "g1"));
            Assert.Equal(GroupStatusType.LeaveGroup, GroupQuery.GetGroupByOTTGroupId("g1", false).GroupStatusType);

            Assert.True(GroupMessagingInviteDbOperations.InsertGroupMessagingInvite(new GroupMessagingInviteRecord { MDN = "+12015550104" }));
            Assert.True(GroupMessagingInviteDbOperations.UpdateGroupMessagingInviteByMDN(GroupMessagingInviteActionType.REJECTED, "+12015550104"));
            Assert.Equal(GroupMessagingInviteActionType.REJECTED, Assert.Single(GroupMessagingInviteDbQuery.GetGroupMessagingInviteByMDN("+12015550104")).ActionType);

            int conversationId = MessageQuery.GetMessageById(StoreIncoming(4, "mute me")).ConversationId;
            // Muting puts the conversation in the muted list, and unmuting with false removes it
            // again.
            Assert.True(ConversationOperations.TransUpdateMuteOrUnMuteByConversationIds(new List<int> { conversationId }, true));
            Assert.Equal(new[] { conversationId }, ConversationDBQuery.GetListOfMuteOrUnMuteWELNEFENConversationIds(true));
            Assert.True(ConversationOperations.TransUpdateMuteOrUnMuteByConversationIds(new List<int> { conversationId }, false));
            Assert.Empty(ConversationDBQuery.GetListOfMuteOrUnMuteWELNEFENConversationIds(true));
        }
    }
}
