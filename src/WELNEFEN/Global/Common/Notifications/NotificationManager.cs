/*
 * Turns stored chat messages into Windows notifications: the badge with the unread count, live
 * tiles for wide and square sizes, toast pop-ups, and short alert sounds. DisplayNotification is
 * the usual entry point: for each new message it decides from user settings and conversation state
 * whether to pop a toast or only play the received sound, then always refreshes the tile and the
 * badge. The toast and tile methods resolve a display name and decode the body before handing text
 * and image paths to the Windows templates or to ToastNotificationHelper. Static fields hold the
 * lazily created contact store and the two sound players, so they are shared across all calls.
 * Every public entry point logs and swallows its exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;
using WELNEFEN.Library.Store.ChatContactStore;
using WELNEFEN.Global.Common.Enums;
using Windows.Storage;
using Windows.UI.Notifications;
using Windows.UI.Xaml.Controls;
using WELNEFEN.Global.Common.RTComponent;
using WELNEFEN.DB.Manager.Helper;
using ToastComposer = WELNEFEN.Global.Common.Notifications.ToastNotificationHelper;

namespace WELNEFEN.Global.Common.Notifications
{
    public sealed class NotificationManager
    {
        /// <summary>
        /// A single file-backed logger is shared by every method; each catch block reports through
        /// it.
        /// </summary>
        private static WELNEFEN.Global.Log.Logger NotificationLogger = new WELNEFEN.Global.Log.Logger(LoggerSessionType.FILE);
        /// <summary>
        /// Created on the first contact lookup in either toast method and reused after that, so a
        /// later call does not initialize a second store.
        /// </summary>
        private static WELNEFEN.Library.Store.ChatContactStore.WELNEFENContactStore welnefenContactStore;
        /// <summary>
        /// Player for the outgoing alert; it stays null until _InitializeSoundFiles loads it
        /// successfully for a SEND request.
        /// </summary>
        private static MediaElement _mySendMessageSound;
        /// <summary>
        /// Initial count 1, so only one caller at a time holds it while the sent sound starts.
        /// </summary>
        private static SemaphoreSlim _mySendSoundLock = new SemaphoreSlim(1);
        /// <summary>
        /// Player for the incoming alert; it is loaded only by a RECEIVED request.
        /// </summary>
        private static MediaElement _myRecievedMessageSound;
        /// <summary>
        /// Serializes starts of the received sound in the same way as the send lock.
        /// </summary>
        private static SemaphoreSlim _myRecievedSoundLock = new SemaphoreSlim(1);

        /// <summary>
        /// Writes a badge value string to the application badge; the parameterless ShowBadge
        /// supplies the unread total as text.
        /// </summary>
        private static void ShowBadge(String number)
        {
            try
            {
                Windows.Data.Xml.Dom.XmlDocument tileXml = BadgeUpdateManager.GetTemplateContent(BadgeTemplateType.BadgeNumber);
                if (string.IsNullOrEmpty(number) || number=="0")
                {
                    //we are setting here badge into 0 so donot need to show anything
                    number = string.Empty;
                }

                Windows.Data.Xml.Dom.XmlElement badgeElement = tileXml.DocumentElement;
                // The root element of the BadgeNumber template holds the count in its value
                // attribute, so the string is written there unchanged; for example, a count of 12
                // is shown as 12.
                badgeElement.Attributes.GetNamedItem("value").NodeValue = number;

                // Send the notification to the app's application tile.
                BadgeNotification badge = new BadgeNotification(tileXml);
                BadgeUpdateManager.CreateBadgeUpdaterForApplication().Update(badge);
            }
            catch (Exception ex)
            {
                // A badge update that fails is only logged, so callers never see the error.
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Builds one tile notification that carries both a wide and a square binding, using
        /// text-only templates for plain messages and peek or small-image templates when a media
        /// message has a stored thumbnail.
        /// </summary>
        public static void ShowTile([In] WELNEFEN.DB.Manager.Tables.MessageRecord message)
        {
            try
            {
                Windows.Data.Xml.Dom.XmlDocument tileXml = null;
                Windows.Data.Xml.Dom.XmlDocument squareTileXml = null;

                // A null sender turns into an empty first line rather than a failed template fill.
                String tileHeader = message.Sender == null ? "" : message.Sender;
                String tileDescription = "";
                tileDescription = DecodeMessageBody(message);
                Boolean isToContainMedia = false;
                // The first attachment's thumbnail is the only image used; extra attachments are
                // ignored.
                IList<WELNEFEN.DB.Manager.Tables.AttachmentRecord> attachments = AttachmentQuery.GetAttachmentByMessageId(message.Id);
                // Both conditions must hold: a MEDIA message with no attachment rows still gets
                // the text-only templates.
                if (message.MessageType == WELNEFEN.Global.Common.Enums.MessageType.MEDIA && attachments.Count > 0)
                {
                    //set is media is true
                    isToContainMedia = true;
                }

                if (!isToContainMedia)
                {
                    // The wide text template has two text slots: the sender goes into the first
                    // slot and the decoded body into the second.
                    tileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileWideText01);

                    var tileTextAttributes = tileXml.GetElementsByTagName("text");
                    (tileTextAttributes[0] as Windows.Data.Xml.Dom.IXmlNodeSerializer).InnerText = tileHeader;
                    (tileTextAttributes[1] as Windows.Data.Xml.Dom.IXmlNodeSerializer).InnerText = tileDescription;

                    squareTileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileSquareText02);
                    var squareTextAttributes = squareTileXml.GetElementsByTagName("text");
                    squareTextAttributes[0].AppendChild(squareTileXml.CreateTextNode(tileHeader));
                    squareTextAttributes[1].AppendChild(squareTileXml.CreateTextNode(tileDescription));
                }
                else
                {
                    if (attachments != null && attachments.Count > 0)
                    {
                        String attachmentFilePath = "file:///" + attachments[0].ThumbnailPath;
                        attachmentFilePath = attachmentFilePath.Replace(@"\", "/");

                        tileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileWideSmallImageAndText04);
                        var tileTextAttributes = tileXml.GetElementsByTagName("text");
                        tileTextAttributes[0].AppendChild(tileXml.CreateTextNode(tileHeader));
                        tileTextAttributes[1].AppendChild(tileXml.CreateTextNode(tileDescription));

                        ((tileXml.GetElementsByTagName("image")[0] as Windows.Data.Xml.Dom.XmlElement).Attributes[1]
                            as Windows.Data.Xml.Dom.IXmlNodeSerializer).InnerText = attachmentFilePath;

                        squareTileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileSquarePeekImageAndText02);
                        var squareTextAttributes = squareTileXml.GetElementsByTagName("text");
                        squareTextAttributes[0].AppendChild(squareTileXml.CreateTextNode(tileHeader));
                        squareTextAttributes[1].AppendChild(squareTileXml.CreateTextNode(tileDescription));

                        ((squareTileXml.GetElementsByTagName("image")[0] as Windows.Data.Xml.Dom.XmlElement).Attributes[1]
                            as Windows.Data.Xml.Dom.IXmlNodeSerializer).InnerText = attachmentFilePath;

                    }
                }

                // The square binding is copied into the wide tile's visual element, so a single
                // notification updates both tile sizes.
                Windows.Data.Xml.Dom.IXmlNode visualNode = tileXml.SelectSingleNode("/tile/visual");

                Windows.Data.Xml.Dom.IXmlNode squareBindingNode = squareTileXml.SelectSingleNode("/tile/visual/binding");
                // ImportNode with deep set to true copies the binding and all of its text and
                // image children into tileXml; a node owned by the other document cannot be
                // appended directly.
                visualNode.AppendChild(tileXml.ImportNode(squareBindingNode, true));

                String tileXmlString = tileXml.GetXml();


                // Create a tile notification for the wide and square tiles, and send the updates.
                TileNotification tile = new TileNotification(tileXml);
                // The tag is a 14-digit local timestamp accurate to the second. Updates made in
                // different seconds get different tags, while two updates in the same second share
                // one tag.
                tile.Tag = DateTime.Now.ToString("MMddyyyyHHmmss");
                TileUpdateManager.CreateTileUpdaterForApplication().Update(tile);
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Resolves a display name for the sender, adds the group name and avatar when the message
        /// belongs to a known group, and pops one toast through ToastNotificationHelper; null or
        /// deleted messages produce nothing.
        /// </summary>
        public static void ShowToast([In] WELNEFEN.DB.Manager.Tables.MessageRecord message, [In] bool playDefaultSound)
        {
            try
            {
                WELNEFEN.DB.Manager.Tables.GroupRecord group = null;
                if (message == null)
                {
                    return;
                }

                if (message.IsDeleted)
                {
                    //message flag is deleted...don't pop up toast
                    return;
                }

                String senderMDN = string.Empty;
                if (!String.IsNullOrEmpty(message.OTTMessageId))
                {
                    // The group is looked up only when the message carries an OTT message id;
                    // otherwise group stays null and the toast gets no group prefix or avatar.
                    group = GroupQuery.GetGroupByOTTGroupId(message.OTTGroupId, false);
                }

                // A stored profile name takes priority; the device contact lookup runs only when
                // no profile name exists and the sender is not null.
                WELNEFEN.DB.Manager.Tables.Profile profile = ProfileDBQuery.GetProfileByMdnOrEmail(message.Sender);
                if (profile != null && !String.IsNullOrEmpty(profile.Name))
                {
                    senderMDN += profile.Name;
                }
                else if (message.Sender != null)
                {
                    IList<Windows.ApplicationModel.Contacts.Contact> contacts = null;
                    try
                    {
                        // The lookup runs on a thread-pool task and blocks on Result until it
                        // completes. An exception thrown inside the task reaches the catch below
                        // as an AggregateException.
                        contacts = Task<IList<Windows.ApplicationModel.Contacts.Contact>>.Factory.StartNew(() =>
                        {
                            try
                            {
                                if (welnefenContactStore == null)
                                {
                                    welnefenContactStore = new WELNEFENContactStore();
                                }
                                // Wait(5000) limits the wait for store initialization to five
                                // seconds, and the contact search runs after that whether or not
                                // initialization finished.
                                welnefenContactStore.InitAsync().Wait(5000);
                            }
                            catch (Exception ex)
                            {
                                NotificationLogger.LogMessage(ex);
                            }
                            return welnefenContactStore.FindContactsAsync(message.Sender).Result;
                        }).Result;

                        if (contacts != null)
                        {
                            foreach (Windows.ApplicationModel.Contacts.Contact contact in contacts)
                            {
                                // Each matching contact's display name is appended in order, so
                                // two matches are joined into one string with no separator.
                                senderMDN += contact.DisplayName;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        NotificationLogger.LogMessage(ex);
                    }

                    // When neither the profile nor the contacts give a name, the raw sender string
                    // is shown.
                    if (String.IsNullOrEmpty(senderMDN))
                    {
                        senderMDN = message.Sender;
                    }
                }

                // The prefix is added only when both parts are non-empty; for example, group Team
                // and sender Ann give "Team - Ann".
                if (group != null && !String.IsNullOrEmpty(group.Name) && !String.IsNullOrEmpty(senderMDN))
                {
                    senderMDN = group.Name + " - " + senderMDN;
                }

                String messageBody = "";
                messageBody = DecodeMessageBody(message);
                String imagePath = null;

                // Sticker messages get an image here as well as media messages, unlike the tile,
                // which only checks MEDIA.
                if (message.MessageType == MessageType.MEDIA || message.MessageType==MessageType.STICKER)
                {
                    IList<WELNEFEN.DB.Manager.Tables.AttachmentRecord> attachments = AttachmentQuery.GetAttachmentByMessageId(message.Id);
                    if (attachments != null && attachments.Count > 0)
                    {
                        imagePath = "file:///" + attachments[0].ThumbnailPath;
                        imagePath = imagePath.Replace(@"\", "/");
                    }
                }

                // Avatar choice: with no group or no avatar URL, the toast gets no avatar; with a
                // URL but no local file, the remote URL is passed; with both, the local copy under
                // the root folder's Avatars directory is used.
                if (string.IsNullOrEmpty(group?.AvatarURL))
                {
                    ToastComposer.PopToast(senderMDN, messageBody, null, imagePath, playDefaultSound, message.Id);
                }
                else if (string.IsNullOrEmpty(group?.AvatarPath))
                {
                    ToastComposer.PopToast(senderMDN, messageBody, group?.AvatarURL, imagePath, playDefaultSound, message.Id);
                }
                else
                {
                    String groupAvatarURL = "file:///" + GlobalConstants.WELNEFENRootFolder.Path + @"\Avatars\" + group.AvatarPath;
                    groupAvatarURL = groupAvatarURL.Replace(@"\", "/");
                    ToastComposer.PopToast(senderMDN, messageBody, groupAvatarURL, imagePath, playDefaultSound, message.Id);
                }
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
                // The stack trace also goes to the user-zone log so failures appear there.
                LoggingHelper.LogMessage(ZONE_TYPE.USER, "", "Exception at ShowToast() + " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Pops a toast announcing a reaction to a message. It requires toast notifications to be
        /// enabled, a known sender profile for the comment, and a known group for the message; if
        /// any of these is missing it returns silently.
        /// </summary>
        public static void ShowCommentToast([In] WELNEFEN.DB.Manager.Tables.MessageRecord message, [In] WELNEFEN.DB.Manager.Tables.UserComment comment)
        {
            try
            {
                if (message == null)
                {
                    return;
                }

                if (message.IsDeleted)
                {
                    //message flag is deleted...don't pop up toast
                    return;
                }

                // Both settings are read once, before any other checks; the sound flag is passed
                // straight to the toast.
                bool isToastNotificationOn = WELNEFEN.DB.Manager.Helper.UserSettingsImpl.IsToastNotificationOn;
                bool playDefaultSound = WELNEFEN.DB.Manager.Helper.UserSettingsImpl.IsIncomingSoundNotificationOn;

                if (!isToastNotificationOn)
                {
                    return;
                }

                // The sender comes from the comment's profile id, not from the message sender,
                // because the person reacting is not the author of the message.
                WELNEFEN.DB.Manager.Tables.Profile senderProfile = ProfileDBQuery.GetProfileByOTTProfileId(comment.OTTProfileId);
                if (senderProfile == null)
                {
                    return;
                }
                String senderMDN = string.Empty;
                if (!String.IsNullOrEmpty(senderProfile.MDN))
                {
                    IList<Windows.ApplicationModel.Contacts.Contact> contacts = null;
                    try
                    {
                        // The contact store is searched only when the profile has no name;
                        // otherwise the profile name is used directly.
                        if (String.IsNullOrEmpty(senderProfile.Name))
                        {
                            contacts = Task<IList<Windows.ApplicationModel.Contacts.Contact>>.Factory.StartNew(() =>
                            {
                                try
                                {
                                    if (welnefenContactStore == null)
                                    {
                                        welnefenContactStore = new WELNEFENContactStore();
                                    }
                                    welnefenContactStore.InitAsync().Wait(5000);
                                }
                                catch (Exception ex)
                                {
                                    NotificationLogger.LogMessage(ex);
                                }
                                return welnefenContactStore.FindContactsAsync(senderProfile.MDN).Result;
                            }).Result;

                            if (contacts != null)
                            {
                                foreach (Windows.ApplicationModel.Contacts.Contact contact in contacts)
                                {
                                    // Each match overwrites the previous one, so the last contact
                                    // returned supplies the name.
                                    senderMDN = contact.DisplayName;
                                }
                            }
                        }
                        else
                        {
                            senderMDN = senderProfile.Name;
                        }
                    }
                    catch (AggregateException ex)
                    {
                        NotificationLogger.LogMessage(ex);
                    }
                    catch (Exception ex)
                    {
                        NotificationLogger.LogMessage(ex);
                    }

                    // If the lookup failed or matched nothing, the phone number itself is shown.
                    if (String.IsNullOrEmpty(senderMDN))
                    {
                        senderMDN = senderProfile.MDN;
                    }
                }
                else
                {
                    // A profile without an MDN leaves the name empty, so the title becomes just
                    // the group name followed by " - ".
                    senderMDN = "";
                }
                WELNEFEN.DB.Manager.Tables.GroupRecord group = GroupQuery.GetGroupByOTTGroupId(message.OTTGroupId, false);
                if (group == null)
                {
                    return;
                }

                // Unlike ShowToast, the group prefix is always added here, because the method
                // returned earlier if no group was found.
                senderMDN = group.Name + " - " + senderMDN;

                String commentBody = "";
                // The body is fixed text rather than the reaction content, and the image argument
                // stays empty.
                commentBody = " reacted on your message";

                String emoticonFilePath = string.Empty;
                // Uses the same three-way avatar choice as ShowToast, but here group is known to
                // be non-null.
                if (string.IsNullOrEmpty(group.AvatarURL))
                {
                    ToastComposer.PopToast(senderMDN, commentBody, null, emoticonFilePath, playDefaultSound, message.Id);
                }
                else if (string.IsNullOrEmpty(group.AvatarPath))
                {
                    ToastComposer.PopToast(senderMDN, commentBody, group.AvatarURL, emoticonFilePath, playDefaultSound, message.Id);
                }
                else
                {
                    String groupAvatarURL = "file:///" + GlobalConstants.WELNEFENRootFolder.Path + @"\Avatars\" + group.AvatarPath;
                    groupAvatarURL = groupAvatarURL.Replace(@"\", "/");
                    ToastComposer.PopToast(senderMDN, commentBody, groupAvatarURL, emoticonFilePath, playDefaultSound, message.Id);
                }

            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Maps a reaction emoticon to a small image file name by exact string comparison; any
        /// other input, including null, returns String.Empty.
        /// </summary>
        private static String GetEmoticonFileName(String emoticon)
        {
            String fileName = String.Empty;

            //Red Heart    
            if (emoticon == "\u2764")
            {
                fileName = "small_heart.png";
            }
            //Smile
            else if (emoticon == "\ud83d\ude06")
            {
                fileName = "small_smile.png";
            }
            //Shock
            else if (emoticon == "\ud83d\ude32")
            {
                fileName = "small_shock.png";
            }
            //Sad
            else if (emoticon == "\ud83d\ude22")
            {
                fileName = "small_sad.png";
            }
            //Angry
            else if (emoticon == "\ud83d\ude21")
            {
                fileName = "small_angry.png";
            }
            //Thumbsup
            else if (emoticon == "\ud83d\udc4d")
            {
                fileName = "small_thumb_up.png";
            }

            return fileName;
        }

        /// <summary>
        /// Shows a plain two-line toast with a fixed title and the given text, without any sender,
        /// image, or sound handling.
        /// </summary>
        public static void ShowToast1([In] String toastMessage)
        {
            try
            {
                Windows.Data.Xml.Dom.XmlDocument toastXml = null;

                toastXml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText02);

                var toastTextAttributes = toastXml.GetElementsByTagName("text");
                // The ToastText02 template has two text slots: a bold first line and a wrapped
                // second line.
                toastTextAttributes[0].AppendChild(toastXml.CreateTextNode("Message+"));
                toastTextAttributes[1].AppendChild(toastXml.CreateTextNode(toastMessage));
                Windows.Data.Xml.Dom.XmlElement toastNode = toastXml.SelectSingleNode("/toast") as Windows.Data.Xml.Dom.XmlElement;

                var toast = new ToastNotification(toastXml);
                ToastNotificationManager.CreateToastNotifier().Show(toast);
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }


        /// <summary>
        /// Removes both the badge and the current tile content. ShowBadge calls it when
        /// provisioning is still required.
        /// </summary>
        public static void ClearNotifications()
        {
            try
            {
                BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
                TileUpdateManager.CreateTileUpdaterForApplication().Clear();
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Clears only the tile and leaves the badge count in place.
        /// </summary>
        public static void ClearTileUpdate()
        {
            try
            {
                TileUpdateManager.CreateTileUpdaterForApplication().Clear();
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }

        }

        /// <summary>
        /// Clears only the badge and leaves the tile in place.
        /// </summary>
        public static void ClearBadge()
        {
            try
            {
                BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Global. This is to enable tile notification to queue in the item.
        /// </summary>
        public static void SetTileQueueState([In] bool enable)
        {
            // With queueing enabled, Windows cycles through up to five recent tile notifications,
            // and a new one replaces an entry only when their tags match; this is why ShowTile
            // gives each update a timestamp tag.
            TileUpdateManager.CreateTileUpdaterForApplication().EnableNotificationQueue(enable);
        }

        /// <summary>
        /// Processes a batch of new messages in list order, so the last message handled decides
        /// what the tile shows at the end.
        /// </summary>
        public static void DisplayNotification([In] IList<WELNEFEN.DB.Manager.Tables.MessageRecord> lstNewMessages, [In] bool playDefaultSound)
        {
            try
            {
                if (lstNewMessages != null && lstNewMessages.Count > 0)
                {
                    foreach (WELNEFEN.DB.Manager.Tables.MessageRecord message in lstNewMessages)
                    {
                        if (message != null)
                        {
                            // When toasts are switched off, nothing is played or shown for the
                            // message, but the tile and badge below are still updated.
                            if (!UserSettingsImpl.IsToastNotificationOn)
                            {
                                NotificationLogger.LogMessage("WELNEFEN.DB.Manager.Helper.UserSettings.IsToastNotificationOn = FALSE; NO TOAST NOTIFICATION IS SHOWN", LoggerType.TRACE);
                            }
                            else
                            {
                                bool isShownToast = false;
                                WELNEFEN.DB.Manager.Tables.ConversationRecord conversation = ConversationDBQuery.GetConversationByMessageId(message.Id);
                                // A toast is shown only for an unread, undeleted message in a
                                // conversation that exists, is not muted, and is not being
                                // deleted. The toast setting is checked again here on top of the
                                // outer check.
                                if (conversation != null && conversation.IsMute == false && conversation.IsDeleting == false && UserSettingsImpl.IsToastNotificationOn
                                    && message.IsRead == false && message.IsDeleted == false)
                                {
                                    if (!UserSettingsImpl.IsIncomingSoundNotificationOn)
                                    {
                                        // The parameter is changed in place, so once the
                                        // incoming-sound setting clears it, it stays false for the
                                        // rest of the batch.
                                        playDefaultSound = false;
                                    }
                                    ShowToast(message, playDefaultSound);
                                    isShownToast = true;
                                }

                                if (!isShownToast)
                                {
                                    // A message that gets no toast, for example one in a muted
                                    // conversation, still gets the received sound; PlaySound
                                    // checks the incoming-sound setting itself.
                                    PlaySound(MessageDirectionType.RECEIVED);
                                }
                            }

                            // The tile and badge are refreshed for every non-null message,
                            // whatever the toast outcome.
                            ShowTile(message);
                            
                            ShowBadge();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Starts on the thread pool and returns immediately. The unread total comes from the
        /// database, so the badge reflects all conversations rather than the batch just processed.
        /// </summary>
        public static void ShowBadge()
        {
            Task.Run(() => 
            {
                try
                {
                    if (UserSettingsImpl.IsProvisionRequired)
                    {
                        // While provisioning is required, the badge and tile are cleared instead
                        // of showing a count.
                        ClearNotifications();
                    }
                    else
                    {
                        // The numeric total is converted to a string here; a total of 0 becomes an
                        // empty badge value in ShowBadge(String).
                        ShowBadge(ConversationDBQuery.TotalUnReadCount().ToString());
                    }
                }
                catch (Exception ex)
                {
                    NotificationLogger.LogMessage(ex);
                }

            });
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and the sound may start after they have
        /// returned; errors are logged inside. UNDEFINED directions do nothing.
        /// </summary>
        public async static void PlaySound([In] MessageDirectionType messageDirectionType)
        {
            try
            {
                if (messageDirectionType != MessageDirectionType.UNDEFINED)
                {
                    // Loads the player for the requested direction if it is missing; if loading
                    // fails, the field stays null and the matching branch below is skipped.
                    await _InitializeSoundFiles(messageDirectionType);
                    if (_mySendMessageSound != null && messageDirectionType == MessageDirectionType.SEND)
                    {
                        // The outgoing-sound setting is checked after loading, so the player is
                        // loaded even when sent sounds are disabled.
                        if (!UserSettingsImpl.IsOutgoingSoundNotificationOn)
                        {
                            return;
                        }

                        bool sendSoundLockEntered = false;
                        try
                        {
                            // Waits up to 1500 ms for the lock. Play is called whether or not the
                            // lock was obtained, and the flag makes sure only a lock that was
                            // really taken is released.
                            sendSoundLockEntered = _mySendSoundLock.Wait(1500);
                            _mySendMessageSound.Play();
                        }
                        finally
                        {
                            if (sendSoundLockEntered)
                            {
                                _mySendSoundLock?.Release();
                            }
                        }
                    }
                    else if (_myRecievedMessageSound != null && messageDirectionType == MessageDirectionType.RECEIVED)
                    {
                        // The incoming-sound setting is checked here too, so callers that skip the
                        // check still respect it.
                        if (!UserSettingsImpl.IsIncomingSoundNotificationOn)
                        {
                            return;
                        }

                        bool receiveSoundLockEntered = false;
                        try
                        {
                            // Uses the same 1500 ms bounded wait and conditional release as the
                            // send path, with its own lock, so a sent sound and a received sound
                            // never wait on each other.
                            receiveSoundLockEntered = _myRecievedSoundLock.Wait(1500);
                            _myRecievedMessageSound.Play();
                        }
                        finally
                        {
                            if (receiveSoundLockEntered)
                            {
                                _myRecievedSoundLock?.Release();
                            }
                        }
                    }
                }
                else
                {
                    return;
                }

            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Loads only the WAV for the requested direction from Assets\Sounds under the app root
        /// folder and binds it to a new player. It does nothing once both players exist.
        /// </summary>
        private async static Task _InitializeSoundFiles(MessageDirectionType messageDirectionType)
        {
            try
            {
                if (_mySendMessageSound == null || _myRecievedMessageSound == null)
                {
                    // OpenIfExists creates the Assets and Sounds folders on first use and opens
                    // them afterwards. GetFileAsync below throws if the WAV is absent, and that
                    // error is logged by the outer catch.
                    StorageFolder assetsFolder = await WELNEFEN.Global.Utility.GlobalConstants.WELNEFENRootFolder.CreateFolderAsync(@"Assets", CreationCollisionOption.OpenIfExists);
                    StorageFolder soundsFolder = await assetsFolder.CreateFolderAsync(@"Sounds", CreationCollisionOption.OpenIfExists);
                    StorageFile sound = null;
                    if (messageDirectionType == MessageDirectionType.SEND)
                    {
                        sound = await soundsFolder.GetFileAsync("message_sent_alert.wav");
                    }
                    else if (messageDirectionType == MessageDirectionType.RECEIVED)
                    {
                        sound = await soundsFolder.GetFileAsync("message_receive_alert.wav");
                    }

                    if (sound != null)
                    {
                        var stream = await sound.OpenReadAsync();
                        if (stream == null)
                        {
                            return;
                        }

                        // The player is created only if this direction's field is still null, so
                        // repeated calls never replace a player that already works.
                        if (_mySendMessageSound == null && messageDirectionType == MessageDirectionType.SEND)
                        {
                            _mySendMessageSound = new MediaElement();
                            try
                            {
                                _mySendMessageSound.AudioCategory = Windows.UI.Xaml.Media.AudioCategory.Alerts;
                                // The stream is handed to the player as its source. If the
                                // assignment fails, the stream is disposed and the field is reset
                                // to null, so the next PlaySound call tries again.
                                _mySendMessageSound.SetSource(stream, sound.ContentType);
                            }
                            catch (Exception)
                            {
                                stream.Dispose();
                                _mySendMessageSound = null;
                            }
                        }
                        else if (_myRecievedMessageSound == null && messageDirectionType == MessageDirectionType.RECEIVED)
                        {
                            _myRecievedMessageSound = new MediaElement();
                            try
                            {
                                _myRecievedMessageSound.AudioCategory = Windows.UI.Xaml.Media.AudioCategory.Alerts;
                                _myRecievedMessageSound.SetSource(stream, sound.ContentType);
                            }
                            catch (Exception)
                            {
                                stream.Dispose();
                                _myRecievedMessageSound = null;
                            }
                        }
                        else
                        {
                            // This branch runs when the requested direction is already loaded but
                            // the other one is not. For example, a SEND request with the send
                            // player ready and the received player null opens the sent file again,
                            // so the unused stream is closed here.
                            stream.Dispose();
                        }
                    }

                    soundsFolder = null;
                    sound = null;
                }
            }
            catch (Exception ex)
            {
                NotificationLogger.LogMessage(ex);
            }
        }

        /// <summary>
        /// Returns the message text decoded according to its ContentEncodingType; ShowTile and both
        /// toast paths use it for the visible body.
        /// </summary>
        private static String DecodeMessageBody(WELNEFEN.DB.Manager.Tables.MessageRecord msg)
        {
            String messageBody = "";
            // An empty body is returned as it is, and a null body is returned as null, not as an
            // empty string.
            if (String.IsNullOrEmpty(msg.Body))
                return msg.Body;

            try
            {
                // Base64 and quoted-printable bodies are decoded, and plain text passes through
                // unchanged. Any other encoding value leaves the result as the empty string set
                // above.
                switch ((WELNEFEN.Global.Common.Enums.MessageContentEncodingType)msg.ContentEncodingType)
                {
                    case WELNEFEN.Global.Common.Enums.MessageContentEncodingType.BASE64:
                        messageBody = ContentEncodeAndDecoder.DecodeMessageFromBase64(msg.Body);
                        break;
                    case WELNEFEN.Global.Common.Enums.MessageContentEncodingType.QUOTED_PRINTABLE:
                        messageBody = ContentEncodeAndDecoder.DecodeFromQuotedPrintable(msg.Body);
                        break;
                    case WELNEFEN.Global.Common.Enums.MessageContentEncodingType.PLAIN_TEXT:
                        messageBody = msg.Body;
                        break;
                }
            }
            catch (Exception ex)
            {
                // A body that fails to decode is logged, and the method returns whatever was
                // assigned before the failure, normally the empty string.
                NotificationLogger.LogMessage(ex);
            }

            return messageBody;
        }
    }
}
