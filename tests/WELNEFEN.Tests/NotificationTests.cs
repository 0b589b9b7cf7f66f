using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Common.Notifications;
using Windows.ApplicationModel.Contacts;
using Windows.UI.Notifications;
using Xunit;

namespace WELNEFEN.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with an empty store, no
    /// contacts, an empty log, toasts on and provisioning not required.
    /// </summary>
    public class NotificationTests
    {
        public NotificationTests()
        {
            DatabaseManager.CreateSchema();
            DatabaseManager.DeleteAllDataFromAllTables();
            UserSettingsImpl.IsProvisionRequired = false;
            UserSettingsImpl.IsToastNotificationOn = true;
            ContactManager.ClearContacts();
            NotificationLog.Clear();
        }

        private static Profile AddProfile(string mdn, string name, string first = null, string last = null)
        {
            // The profile id is derived from the number, for example "2015550101" gives
            // "p2015550101".
            Profile profile = new Profile { MDN = mdn, Name = name, FirstName = first, LastName = last, OTTProfileId = "p" + mdn };
            using (var manager = new EntityManager<Profile>()) manager.Insert(profile);
            return profile;
        }

        private static MessageRecord Message(string sender, string body, GroupRecord group = null, AttachmentRecord attachment = null)
        {
            // The sender doubles as the conversation key, so each sender gets its own
            // conversation. A group makes the message a cloud message, and an attachment makes it
            // MEDIA. Fresh GUIDs keep the OTT and client ids unique per message.
            MessageRecord message = new MessageRecord
            {
                Sender = sender, Body = body, IsIncoming = true, AmiChannel = "ops", CreatedOn = DateTimeOffset.Now, IgnoreProp_DisplayConversationId = sender,
                MessageType = attachment == null ? MessageType.SMS : MessageType.MEDIA, SourceType = group == null ? 0 : MessageSourceType.CloudMessage,
                OTTMessageId = Guid.NewGuid().ToString(), ClientMessageId = Guid.NewGuid().ToString()
            };
            MessageDbOperation.TransInsertMessage(message, null, null, attachment == null ? null : new List<AttachmentRecord> { attachment }, group);
            // The insert sets message.Id, which the expected launch strings use.
            return message;
        }

        /// <summary>
        /// Only TOAST lines are kept, because the log also records badges and tiles.
        /// </summary>
        private static string[] Toasts() => NotificationLog.Shown.Where(l => l.StartsWith("TOAST")).ToArray();

        // NotificationManager.ShowBadge updates the badge on a task of its own.
        private static void WaitForBadges(int count) => SpinWait.SpinUntil(() => NotificationLog.Shown.Count(l => l.StartsWith("BADGE")) >= count, 5000);

        [Fact]
        public void NewMessageToastsOneCombinedManyThumbnailAndSyncCompleted()
        {
            AddProfile("2015550101", null, "Ann", "Lee");
            AddProfile("2015550102", null, "Bob", "Ray");
            MessageRecord one = Message("2015550101", "hi");
            Notifications.DisplayNotification(new List<MessageRecord> { one }, true);
            // A single message's toast carries its own id in the launch argument.
            Assert.Equal($"TOAST [ops] New Message | Ann Lee: hi | launch=ToastLaunch;MessageId:{one.Id}", Toasts().Single());

            NotificationLog.Clear();
            // Several messages from one sender merge into one toast. The bodies are joined by
            // spaces and the launch id is 0.
            Notifications.DisplayNotification(new[] { "a", "b", "c", "d" }.Select(body => Message("2015550101", body)).ToList(), true);
            Assert.Equal("TOAST [ops] New Message | Ann Lee: a b c d | launch=ToastLaunch;MessageId:0", Toasts().Single());

            NotificationLog.Clear();
            // Messages from more than one sender give a single generic toast with no launch
            // argument.
            Notifications.DisplayNotification(new[] { "2015550101", "2015550102", "2015550101", "2015550101" }.Select(sender => Message(sender, "x")).ToList(), true);
            Assert.Equal("TOAST New messages! | New messages!", Toasts().Single());

            NotificationLog.Clear();
            Notifications.DisplayNotification(new List<MessageRecord> { Message("2015550102", "pic", attachment: new AttachmentRecord { ThumbnailPath = "thumb.png" }) }, false);
            Assert.StartsWith("TOAST [ops] New Message | Bob Ray: pic", Toasts().Single());
            // An attachment's thumbnail appears as an inline image in the toast XML.
            Assert.Contains("src=\"thumb.png\" placement=\"inline\"", NotificationLog.ShownXml.Last());

            NotificationLog.Clear();
            Notifications.ShowToast1("Sync Completed !");
            Assert.Equal("TOAST Sync Completed ! | Sync Completed !", Toasts().Single());
            // This toast uses the square 44x44 logo in its XML.
            Assert.Contains("Square44x44Logo", NotificationLog.ShownXml.Last());
        }

        [Fact]
        public void NewUserLoggedInToastsAWelcome()
        {
            AddProfile("2015550110", null, "Kim", "Low");
            MessageRecord message = Message("2015550110", "joined");
            // This action id turns the toast into a welcome for the sender's profile name.
            message.ActionId = (int)MessageActionType.NewUserLoggedin;
            Notifications.ShowToast(message, true);
            Assert.Equal("TOAST Please welcome new Frontline User - Kim Low | Please welcome new Frontline User - Kim Low", Toasts().Single());
        }

        [Fact]
        public void NewMessageToastsNameSenderByProfileInAnyFormElseByNumber()
        {
            // The profile is stored with "+1" but messages arrive without it, and the sender is
            // still matched by profile. Without a profile, the number is shown followed by " :".
            AddProfile("+12015550109", null, "Gil", "Hart");
            MessageRecord[] messages = { Message("2015550109", "by profile"), Message("2015550102", "Hello") };
            Notifications.DisplayNotification(messages, true);
            Assert.Equal(new[]
            {
                $"TOAST [ops] New Message | Gil Hart: by profile | launch=ToastLaunch;MessageId:{messages[0].Id}",
                $"TOAST [ops] New Message | 2015550102 : Hello | launch=ToastLaunch;MessageId:{messages[1].Id}"
            }, Toasts());

            NotificationLog.Clear();
            Notifications.DisplayNotification(new[] { "a", "b", "c", "d" }.Select(body => Message("2015550102", body)).ToList(), true);
            Notifications.DisplayNotification(new[] { "2015550102", "2015550103", "2015550102", "2015550102" }.Select(sender => Message(sender, "x")).ToList(), true);
            Assert.Equal(new[] { "TOAST [ops] New Message | 2015550102 : a b c d | launch=ToastLaunch;MessageId:0", "TOAST New messages! | New messages!" }, Toasts());
        }

        [Fact]
        public void ManagerToastNamesSenderByProfileContactOrRawAndGroup()
        {
            // This profile has only Name set. The contact is matched although its number is
            // formatted with "+1" and spaces. An unknown sender is shown as the raw number, and a
            // group message is prefixed with the group name.
            AddProfile("2015550103", "Carol");
            ContactManager.AddContact(new Contact { FirstName = "Dan", LastName = "Fox", Phones = { new ContactPhone { Number = "+1 201 555 0104" } } });
            MessageRecord[] messages = { Message("2015550103", "p"), Message("2015550104", "c"), Message("2015550105", "r"), Message("2015550103", "g", new GroupRecord { OTTGroupId = "g1", Name = "Team" }) };
            NotificationManager.DisplayNotification(messages, true);
            // NotificationManager writes one badge per message, so four badges mean all four
            // messages were handled before the log is read.
            WaitForBadges(4);
            string[] senders = { "Carol | p", "Dan Fox | c", "2015550105 | r", "Team - Carol | g" };
            Assert.Equal(senders.Select((s, i) => $"TOAST {s} | launch=ToastLaunch;MessageId:{messages[i].Id}"), Toasts());
        }

        [Fact]
        public void ManagerToastDecodesAnEncodedBody()
        {
            MessageRecord message = Message("2015550105", "SGkgdGhlcmU=");
            // The encoding type is set after storing, and ShowToast decodes the body from the
            // record.
            message.ContentEncodingType = (int)MessageContentEncodingType.BASE64;
            NotificationManager.ShowToast(message, false);
            Assert.Equal($"TOAST 2015550105 | Hi there | launch=ToastLaunch;MessageId:{message.Id}", Toasts().Single());
        }

        [Fact]
        public void ManagerToastsGatedBySettingsAndMuteAndBadgeCountsUnread()
        {
            // Three unread messages in two conversations make every badge read 3. Muting, and then
            // turning toasts off, stops the toasts but not the badges.
            MessageRecord first = Message("2015550106", "one"), muted = Message("2015550107", "two");
            Message("2015550106", "three");
            ConversationOperations.MuteByConversationId(muted.ConversationId, true);
            NotificationManager.DisplayNotification(new[] { muted }, true);
            UserSettingsImpl.IsToastNotificationOn = false;
            NotificationManager.DisplayNotification(new[] { first }, true);
            WaitForBadges(2);
            Assert.Empty(Toasts());
            Assert.Equal(new[] { "BADGE 3", "BADGE 3" }, NotificationLog.Shown.Where(l => l.StartsWith("BADGE")));
        }

        [Fact]
        public void CommentToastTileAndClearing()
        {
            Profile eve = AddProfile("2015550108", "Eve", "Eve", "Moss");
            MessageRecord message = Message("2015550108", "lunch?", new GroupRecord { OTTGroupId = "g2", Name = "Crew" });
            // The manager's toast names the group and the reacting profile for an emoticon. The
            // Notifications version below names the commenter by first and last name and shows the
            // comment text.
            NotificationManager.ShowCommentToast(message, new UserComment { OTTProfileId = eve.OTTProfileId, Emoticon = "\u2764" });
            Notifications.ShowCommentToast(message, new UserComment { UserId = eve.Id, Comment = "yes" });
            NotificationManager.ShowTile(message);
            Notifications.ShowTile(message);
            Notifications.ClearTileUpdate();
            Notifications.ClearBadge();
            Notifications.ClearNotifications();
            // The whole log is compared, so this order of calls is also the expected order of the
            // lines.
            Assert.Equal(new[]
            {
                $"TOAST Crew - Eve |  reacted on your message | launch=ToastLaunch;MessageId:{message.Id}",
                "TOAST New Comment on Message From: Eve Moss | Eve Moss commented: yes | launch=ToastLaunch;MessageId:0",
                "TILE 2015550108 | lunch? |  |  | ", "TILE Eve Moss", "TILE cleared", "BADGE cleared", "TOAST history cleared"
            }, NotificationLog.Shown);
        }

        [Fact]
        public void CommentToastOfTheSignedInUserSaysYouCommented()
        {
            Profile me = AddProfile("2015550111", "Me", "Ida", "Cole");
            // The signed-in MDN carries "+1" and the profile does not, yet the comment still reads
            // as the user's own.
            UserSettingsImpl.MDN = "+12015550111";
            Notifications.ShowCommentToast(Message("2015550112", "done?"), new UserComment { UserId = me.Id, Comment = "yes" });
            Assert.Equal("TOAST New Comment on Message From: 2015550112  | You commented: yes | launch=ToastLaunch;MessageId:0", Toasts().Single());
        }
    }
}
