using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
using Xunit;

namespace WELNEFEN.Tests
{
    /// <summary>
    /// Covers the store areas outside messages, often through both query layers.
    /// </summary>
    public class StoreAreasTests
    {
        [Fact]
        public void LinkQueueAndPreview()
        {
            StoreTests.FreshStore();
            int messageId = MessageStoreTests.StoreIncoming(1, "see http://a.example");
            // Two links are queued, and the last-N query with 1 returns only one of them.
            Assert.True(MessageDbOperation.TransInsertLinks(new List<string> { "http://a.example", "http://b.example" }, messageId));
            IList<LinkQueue> last = LinkQueueQuery.GetLast_N_LinkQueues(1);
            LinkQueue queued = Assert.Single(last);

            var preview = new LinkPreview { MessageId = messageId, LinkText = queued.LinkText, Title = "A site" };
            // Removes that queue row and stores its preview together, leaving the other link
            // queued.
            Assert.True(LinkQueueOperation.TransDeleteLinkQueueAndUpdateLinkPreview(queued, preview));
            Assert.False(LinkQueueQuery.IsLinkQueueExist(messageId, queued.LinkText));
            Assert.Single(LinkQueueQuery.GetAllLinkQueue());
            Assert.Equal("A site", Assert.Single(LinkPreviewQuery.GetLinkPreviewByMessageId(messageId)).Title);
        }

        [Fact]
        public void ProfileByEmailDocumentsAndMediaUpdates()
        {
            StoreTests.FreshStore();
            Assert.True(ProfileDbOperations.InsertProfile(new Profile { OTTProfileId = "p1", MDN = "+12015550102", Email = "ann@example.com" }, null));
            Assert.Equal("p1", ProfileDbQueries.GetProfileByMdnOrEmail("ann@example.com").OTTProfileId);
            // Both query layers find the profile by email as well as by MDN.
            Assert.Equal("p1", ProfileDBQuery.GetProfileByMdnOrEmail("ann@example.com").OTTProfileId);

            // audio and voice notes are the documents, of one conversation as of all
            int messageId = MessageStoreTests.StoreIncoming(1, "files");
            // Audio and voice attachments count as documents, both for one conversation and across
            // all of them.
            var audio = new AttachmentRecord { MessageId = messageId, AttachmentType = AttachmentType.AttachmentAudio, FilePath = "a.mp3" };
            using (var attachments = new EntityManager<AttachmentRecord>())
            {
                attachments.Insert(audio);
                attachments.Insert(new AttachmentRecord { MessageId = messageId, AttachmentType = AttachmentType.AttachVoice, FilePath = "v.amr" });
            }
            Assert.Equal(2, AttachmentQuery.GetAttachmentsForOthers(ConversationDBQuery.GetConversationByMessageId(messageId).Id, AttachmentType.Document).Count);
            Assert.Equal(2, AttachmentQuery.GetAttachmentsForOthersFullMSB(AttachmentType.Document).Count);

            // the media of the audio, with no file yet; then updated by its id and message id
            var media = new WelnefenMediaRecord { NotificationId = audio.Id.ToString(), AttachmentType = AttachmentType.Audio, MessageId = messageId };
            MediaOperations.InsertWELNEFENMedia(media);
            Assert.True(MediaOperations.TransUpdateWELNEFENMedia(media));
            media.Size = 10;
            Assert.True(MediaOperations.UpdateWELNEFENMedia(media, null));
        }

        [Fact]
        public void VCardWithPropertiesAndQueue()
        {
            StoreTests.FreshStore();
            Assert.True(VCardDbOperations.SaveVcard(new VCard { AttachmentId = 5, ContactName = "Jane" }));
            VCard stored = VCardDbQuery.GetVCardForAttachmentId(5);
            Assert.True(VCardPropertyDbOperations.SaveVcardProperty(new VCardProperty { VCardId = stored.Id, Key = "TEL", Value = "+12015550102" }));
            Assert.Equal("Jane", stored.ContactName);
            Assert.Equal("+12015550102", Assert.Single(VCardPropertyDbQueries.GetVcardPropertiesFor(stored.Id)).Value);

            var queue = new VCardQueue { AttachmentId = 5, OriginFilePath = "VCard\\jane.vcf" };
            Assert.True(VCardQueueDBOperation.InsertVCardQueue(queue));
            stored.ContactName = "Jane Doe";
            // Removes the queue row and renames the card in one transaction.
            Assert.True(VCardQueueDBOperation.TransDeleteVCardQueueAndUpdateVCardInfo(queue, stored));
            Assert.False(VCardQueueDbQuery.IsVCardQueueExist(5, "VCard\\jane.vcf"));
            Assert.Equal("Jane Doe", VCardDBQuery.GetVCardForId(stored.Id).ContactName);

            // a property that fails to insert fails the whole transaction, though a later one inserts
            var bobQueue = new VCardQueue { AttachmentId = 6, OriginFilePath = "VCard\\bob.vcf" };
            Assert.True(VCardQueueDbOperations.InsertVCardQueue(bobQueue));
            // The first property has no VCardId and fails to insert. The whole call then answers
            // false, the later property does not count, and the queue row of attachment 6 remains.
            var bob = new VCard { AttachmentId = 6, IgnoreProp_VcardProperties = new List<VCardProperty> { new VCardProperty { Key = "TEL" }, new VCardProperty { VCardId = stored.Id, Key = "EMAIL" } } };
            Assert.False(VCardQueueDbOperations.TransDeleteVCardQueueAndUpdateVCardInfo(bobQueue, bob));
            Assert.Equal(6, Assert.Single(VCardQueueDbQuery.GetLast_N_VCardFromQueue(5)).AttachmentId);
        }

        [Fact]
        public void ReactionsToggleAndCount()
        {
            StoreTests.FreshStore();
            var like = new UserCommentRecord { MessageId = 3, OTTMessageId = "m3", OTTProfileId = "p1", Emoticon = ":)" };
            Assert.Equal(1, UserCommentWriter.TransInsertOrRemoveEmoticon(like));
            UserCommentWriter.TransInsertOrRemoveEmoticon(new UserCommentRecord { MessageId = 3, OTTMessageId = "m3", OTTProfileId = "p2", Emoticon = ":)" });
            // Counts are grouped by emoticon, so two profiles with the same emoticon give one
            // group of 2.
            Assert.Equal(2, Assert.Single(UserCommentReader.GetCountGroupByEmotIcon(like)).EmoticonCount);

            // the same profile without an emoticon takes its reaction back
            UserCommentWriter.TransInsertOrRemoveEmoticon(new UserCommentRecord { MessageId = 3, OTTMessageId = "m3", OTTProfileId = "p1", Emoticon = "" });
            Assert.Equal(1, Assert.Single(UserCommentReader.GetCountGroupByEmotIcon(like)).EmoticonCount);

            // the counts of message 3 under another external id are not those of m3
            UserCommentWriter.TransInsertOrRemoveEmoticon(new UserCommentRecord { MessageId = 3, OTTMessageId = "m3b", OTTProfileId = "p3", Emoticon = ":)" });
            // The counts are keyed by the message id and the OTT message id together, so m3b's
            // reaction stays out of m3's counts.
            Assert.Single(UserCommentReader.GetCountGroupByEmotIcon(3, "m3"));

            // updating p2's comment on message 3 leaves p2's comment on message 4
            UserCommentWriter.TransInsertOrRemoveEmoticon(new UserCommentRecord { MessageId = 4, OTTMessageId = "m4", OTTProfileId = "p2", Emoticon = ":(" });
            // The arguments are the OTT message id, the message id as a string, then the profile.
            // Only the comment on that message changes.
            Assert.True(UserCommentWriter.UpdateUserCommentByOTTProfileId("m3", "3", "p2", null, "<3", DateTimeOffset.UtcNow, null));
            Assert.Equal(":(", Assert.Single(UserCommentReader.GetUserCommentByMessageAndProfile(4, "m4", "p2")).Emoticon);
        }

        [Fact]
        public void ThemesThroughBothLayers()
        {
            StoreTests.FreshStore();
            // Themes are written through one layer and read back through the other.
            Assert.True(ThemeDBOperation.InsertTheme(new Theme { Name = "Default", FontSize = 12 }));
            Theme theme = ThemeDbQueries.GetThemeByName("Default");
            Assert.Equal(12, theme.FontSize);
            theme.FontSize = 14;
            Assert.True(ThemeDbOperations.UpdateTheme(theme));
            Assert.Equal(14, ThemeDBQuery.GetThemeByName("Default").FontSize);

            Assert.True(ThemeRecipientDbOperations.SaveAllThemeRecipients(new List<ThemeRecipient> { new ThemeRecipient { ThemeId = theme.Id, IsOutgoing = true } }));
            Assert.True(Assert.Single(ThemeRecipientDBQuery.GetAllThemeRecipients(theme.Id)).IsOutgoing);
            // a recipient without its theme is not saved, and the list says so
            Assert.False(ThemeRecipientDbOperations.SaveAllThemeRecipients(new List<ThemeRecipient> { new ThemeRecipient { Id = 7, IsOutgoing = true } }));
            Assert.True(ThemeDBOperation.DeleteTheme(theme));
            Assert.False(ThemeDbQueries.IsThemeExists("Default"));
        }

        [Fact]
        public void ContactCacheDevicesAndEnrollment()
        {
            StoreTests.FreshStore();
            // The same ContactStoreId updates the existing row and returns its id, and only one
            // store id is listed.
            int id = WELNEFENContactDBOperations.InsertOrUpdateWELNEFENContact(new WELNEFENContact { ContactStoreId = "c1", MDN = "+12015550102", DisplayName = "Ann" });
            Assert.Equal(id, WELNEFENContactDBOperations.InsertOrUpdateWELNEFENContact(new WELNEFENContact { ContactStoreId = "c1", MDN = "+12015550102", DisplayName = "Ann B" }));
            Assert.Equal(new[] { "c1" }, WELNEFENContactDBQueries.GetAllWELNEFENContactStoreIds());
            Assert.Equal("Ann B", WELNEFENContactsDBQuery.GetWELNEFENContactByMDN("+12015550102").DisplayName);

            // The enrollment and its devices are stored together, and the devices are read back
            // with the enrollment.
            Assert.True(EnrollmentInfoDbOperations.TransInsertEnrollmentInfo(new EnrollmentInfo
            {
                OTTProfileId = "me", ScreenName = "Me",
                IgnoreProp_Devices = new List<DeviceRecord> { new DeviceRecord { DeviceId = "d1", OTTProfileId = "me", LoginToken = "old" } }
            }));
            Assert.True(DevicesDBOperation.UpdateLoginTokenByDeviceID("d1", "new"));
            Assert.Equal("new", Assert.Single(DevicesDBQuery.GetDeviceByOTTProfileId("me")).LoginToken);
            EnrollmentInfo enrollment = EnrollmentInfoDbQueries.GetEnrollmentInfoWithDevices();
            Assert.Equal("Me", enrollment.ScreenName);
            Assert.Single(enrollment.IgnoreProp_Devices);
        }

        [Fact]
        public void SyncBookkeepingIsWrittenAndReadBack()
        {
            StoreTests.FreshStore();
            using (var entity = new EntityManager<EventQueueRecord>())
            {
                // The snapshot is written through the entity manager passed in.
                Assert.True(SyncSnapshotDbOperations.SaveSyncSnapshot("c1", 90, 10, entity));
            }
            Assert.True(SyncSnapshotDBQuery.GetSyncSnapshot("c1", out int maxUid, out int minUid));
            Assert.Equal((90, 10), (maxUid, minUid));

            var max = new DateTimeOffset(2026, 1, 2, 0, 0, 0, TimeSpan.Zero);
            // Both max and min times are saved, but only the max is checked here.
            Assert.True(OttSyncSnapshotDbOperations.SaveOTTSyncSnapshot("g1", max, max.AddDays(-1)));
            Assert.True(OTTSyncSnapshotDBQuery.GetOTTSyncSnapshot("g1", out DateTimeOffset maxTime, out _));
            Assert.Equal(max, maxTime);

            Assert.True(OttEventsHistoryWriter.InsertOTTEventsHistory(new OttEventsHistoryRecord { Hash = "e1", MessageId = 4 }));
            Assert.Equal("e1", Assert.Single(OttEventsHistoryReader.GetAllOTTEventHistory()).Hash);

            Assert.True(BackupStoreCheckPointOperations.InsertBackupStoreCheckPoint(new BackupStoreCheckPointRecord { StoreConversationId = "s1", LastRecordedMessageId = 11 }) > 0);
            Assert.True(ConversationsChangesHistoryOperations.InsertConversationsChangesHistory(new ConversationsChangesHistoryRecord { ConversationId = 8 }));
            Assert.Equal(8, Assert.Single(ConversationsChangesHistoryQueries.GetConversationsChangesHistory()).ConversationId);
        }

        [Fact]
        public void LayerBRoundTrips()
        {
            StoreTests.FreshStore();
            Assert.True(ProfileDbOperations.InsertProfile(new Profile { OTTProfileId = "p1", MDN = "+12015550102" }, null));
            Assert.True(ProfileDBOperation.UpdateProfileAvatarFilePathByOTTProfileId("p1", "a.png"));
            Assert.Equal("a.png", ProfileDBQuery.GetProfileByMdnOrEmail("+12015550102").AvatarPath);

            // These layer-B saves answer 0 on success, as the assertions expect.
            Assert.Equal(0, SettingsDBOperation.SaveSettings(new Settings { Key = "NICKNAME", Value = "Bo" }));
            Assert.Equal("Bo", SettingsDBQuery.GetSettingValueByKey("NICKNAME"));
            Assert.Equal(0, OTTConfigDBOperation.SaveOTTConfig(new OTTConfig { STRINGKEY = "OTT_CHANNEL", Channel = "Windows" }));
            Assert.Equal("Windows", OTTConfigDBQuery.GetOTTConfigValueByKey("OTT_CHANNEL").Channel);

            Assert.Equal(0, UserCommentDBOperation.TransInsertOrRemoveEmoticon(new UserComment { MessageId = 2, OTTMessageId = "m2", OTTProfileId = "p1", Emoticon = ":(" }));
            Assert.Equal(":(", Assert.Single(UserCommentDBQuery.GetCountGroupByEmotIcon(2, "m2")).Emoticon);
            // p1 reacts on message 5 too, then takes it back there: p1's reaction on message 2 stays
            UserCommentDBOperation.TransInsertOrRemoveEmoticon(new UserComment { MessageId = 5, OTTMessageId = "m5", OTTProfileId = "p1", Emoticon = ":(" });
            Assert.Single(UserCommentDBQuery.GetCountGroupByEmotIcon(5, "m5"));
            // The same emoticon again from p1 on message 5 removes the reaction there only.
            UserCommentDBOperation.TransInsertOrRemoveEmoticon(new UserComment { MessageId = 5, OTTMessageId = "m5", OTTProfileId = "p1", Emoticon = ":(" });
            Assert.Single(UserCommentDBQuery.GetCountGroupByEmotIcon(2, "m2"));
            Assert.True(VCardDBOperation.InsertVcard(new VCard { AttachmentId = 9, ContactName = "Zed" }));
            Assert.True(VCardDBQuery.IsVCardExist(9));
            Assert.Equal(0, WELNEFENContactsDBOperation.InsertOrUpdateWELNEFENContact(new WELNEFENContact { ContactStoreId = "c2", MDN = "+12015550103" }));
            Assert.Equal("c2", WELNEFENContactsDBQuery.GetWELNEFENContactByMDN("+12015550103").ContactStoreId);
            // media stored by layer A is read by layer B
            int mediaId = MediaOperations.InsertWELNEFENMedia(new WelnefenMediaRecord { NotificationId = "n1", AttachmentType = AttachmentType.Video, MessageId = 12 });
            Assert.Equal(12, WELNEFENMediaDBQuery.GetWELNEFENMediaById(mediaId).MessageId);
            Assert.Single(WELNEFENMediaDBQuery.GetWELNEFENMediaByNotificationId("n1", AttachmentType.Video));
        }

        [Fact]
        public void LayerBCountsMediaUpdateAndEventHistoryRows()
        {
            StoreTests.FreshStore();
            var heart = new UserComment { MessageId = 4, OTTMessageId = "m4", OTTProfileId = "p1", Emoticon = "<3" };
            UserCommentDBOperation.TransInsertOrRemoveEmoticon(heart);
            UserCommentDBOperation.TransInsertOrRemoveEmoticon(new UserComment { MessageId = 4, OTTMessageId = "m4", OTTProfileId = "p2", Emoticon = "<3" });
            UserCommentDBOperation.TransInsertOrRemoveEmoticon(new UserComment { MessageId = 4, OTTMessageId = "m4", OTTProfileId = "p3", Emoticon = ":)" });
            // Counting by the record and by the id pair give the same grouping: two hearts and one
            // smile.
            Assert.Equal(2, UserCommentDBQuery.GetCountGroupByEmotIcon(heart).Single(c => c.Emoticon == "<3").EmoticonCount);
            Assert.Equal(1, UserCommentDBQuery.GetCountGroupByEmotIcon(4, "m4").Single(c => c.Emoticon == ":)").EmoticonCount);

            var media = new WELNEFENMedia { NotificationId = "n2", MessageId = 7 };
            // RowID is the id the media row is read back by.
            Assert.Equal(0, WELNEFENMediaDBOperation.InsertWELNEFENMedia(media));
            media.IsDownloaded = true;
            Assert.True(WELNEFENMediaDBOperation.UpdateWELNEFENMedia(media));
            Assert.True(WELNEFENMediaDBQuery.GetWELNEFENMediaById(media.RowID).IsDownloaded);

            Assert.True(OTTEventsHistoryDBOperation.InsertOTTEventsHistory(new OTTEventsHistory { EventID = "e1" }));
            Assert.True(OTTEventsHistoryDBOperation.InsertOTTEventsHistory(new OTTEventsHistory { EventID = "e2" }));
            Assert.Equal(2, OTTEventsHistoryDBQuery.GetAllOTTEventHistory().Count);
        }

        [Fact]
        public void DeliverySummaryOfAMessageWithoutStatusesIsUnknown()
        {
            StoreTests.FreshStore();
            // A message with no status rows summarises as UNKNOWN.
            Assert.Equal(MessageStatusType.UNKNOWN, DeliveryStatusDbQuery.GetSummationMessageStatusTypeByMessageId(99));
        }
    }
}
