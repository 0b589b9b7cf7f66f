/*
 * Turns message records into Windows notifications: toasts for single messages, batches, comments
 * and new-user welcomes, plus the app's live tile and badge. Message toasts look up the sender and
 * any attachment thumbnail through DatabaseHandler, then pass the text to
 * ToastNotificationHelper.PopToast, which puts the message id into the toast's launch string.
 * Welcome and fallback toasts go through ShowToast1 instead, which uses a legacy template and sets
 * no launch data. The clear methods remove what ShowBadge, ShowTile and the toasts put on screen.
 * None of the methods keep any state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Common.RTComponent;
using Windows.Data.Xml.Dom;
using Windows.Foundation.Collections;
using Windows.UI.Notifications;

namespace WELNEFEN.Global.Common.Notifications
{
    public sealed class Notifications
    {
        public Notifications()
        {
        }

        /// <summary>
        /// Shows a single toast for one message. A new-user action gets the welcome text with no
        /// sender prefix. Any other action gets "First Last: body" under a "[channel] New Message"
        /// title. The sender is fetched before the branch, and both paths read the sender's names,
        /// so the user id must resolve to a user.
        /// </summary>
        public static void ShowToast(MessageRecord message, bool playDefaultSound)
        {
            string combinedMessage;

            User messageUser = DatabaseHandler.GetUserById(message.UserId);
            int messageId = message.Id;

            // Check for new users
            if (message.ActionId == (int)MessageActionType.NewUserLoggedin)
            {
                combinedMessage = "Please welcome new Frontline User - " + messageUser.FirstName + " " + messageUser.LastName;
                ShowToast1(combinedMessage);
            }
            else
            {

                string attachmentThumbnail = string.Empty;

                // AttachmentId is nullable, and the attachment is loaded only when it is set.
                // Otherwise the empty thumbnail makes PopToast leave out the inline image.
                if (message.AttachmentId != null)
                {
                    AttachmentRecord attachment = DatabaseHandler.GetAttachmentById((int)message.AttachmentId);
                    attachmentThumbnail = attachment.ThumbnailPath;
                }

                combinedMessage = messageUser.FirstName + " " + messageUser.LastName + ": " + message.Body;

                ToastNotificationHelper.PopToast($"[{message.AmiChannel}] New Message", $"{combinedMessage}", messageUser.UserAvatarPath, attachmentThumbnail, playDefaultSound, messageId);

            }

        }

        public static void SetTileQueueState(bool enable)
        {
        }

        public static void ClearTileUpdate()
        {
            TileUpdateManager.CreateTileUpdaterForApplication().Clear();
        }

        public static void ClearBadge()
        {
            BadgeUpdateManager.CreateBadgeUpdaterForApplication().Clear();
        }


        public static void ClearNotifications()
        {
            // Removes every toast this app has left in the notification history.
            ToastNotificationManager.History.Clear();
        }

        public static void ShowBadge()
        {
            BadgeUpdateManager.CreateBadgeUpdaterForApplication().SetNotificationMode(BadgeNotificationMode.Numeric);
            var badgeXml = BadgeUpdateManager.GetTemplateContent(BadgeTemplateType.BadgeNumber);
            var badgeElement = badgeXml.SelectSingleNode("/badge") as XmlElement;
            // The badge value is the fixed string "1", so the badge marks that something is unread
            // rather than counting the messages.
            badgeElement.SetAttribute("value", "1");

            var badge = new BadgeNotification(badgeXml);
            BadgeUpdateManager.CreateBadgeUpdaterForApplication().Update(badge);
        }

        /// <summary>
        /// Chooses how to show a batch. A null list gives one generic "New messages!" toast, and up
        /// to three messages get one toast each. More than three are merged into one toast only
        /// when every message has the same sender; otherwise the generic toast is shown. An empty
        /// list falls into the first branch and shows nothing.
        /// </summary>
        public static void DisplayNotification(IList<MessageRecord> lstNewMessages, bool playDefaultSound)
        {
            if(lstNewMessages!=null)
            {
                string combinedMessage = "";

                if (lstNewMessages.Count <= 3)
                {

                    // Each message here is shown with its sender prefix and attachment thumbnail,
                    // whatever its ActionId.
                    for (int jdx = 0; jdx < lstNewMessages.Count; jdx++)
                    {
                        string attachmentThumbnail = string.Empty;

                        var message = lstNewMessages[jdx];

                        User messageUser = DatabaseHandler.GetUserById(message.UserId);

                        if (message.AttachmentId != null)
                        {
                            AttachmentRecord attachment = DatabaseHandler.GetAttachmentById((int)message.AttachmentId);
                            attachmentThumbnail = attachment.ThumbnailPath;
                        }

                        int messageId = lstNewMessages[jdx].Id;
                        combinedMessage = messageUser.FirstName + " " + messageUser.LastName + ": " + message.Body;
                        ToastNotificationHelper.PopToast($"[{message.AmiChannel}] New Message", $"{combinedMessage}", messageUser.UserAvatarPath, attachmentThumbnail, playDefaultSound, messageId);
                       
                    }
                }
                else if (lstNewMessages.Count > 3)
                {
                    bool allSentBySameUser = true;

                    // Comparing each neighbouring pair is enough to prove a single sender. Ids
                    // 5,5,5,5 pass every comparison, while 5,5,7,5 stops at index 1 and clears the
                    // flag.
                    for (int jdx = 0; jdx < lstNewMessages.Count - 1; jdx++)
                    {
                        if (lstNewMessages[jdx].UserId != lstNewMessages[jdx + 1].UserId)
                        {
                            allSentBySameUser = false;
                            break;
                        }
                    }

                    if (allSentBySameUser)
                    {
                        for (int idx = 0; idx < lstNewMessages.Count; idx++)
                        {
                            var message = lstNewMessages[idx];


                            User messageUser = DatabaseHandler.GetUserById(message.UserId);

                            // New-user messages get their own welcome toast at once and are left
                            // out of the merged body.
                            if (message.ActionId == (int)MessageActionType.NewUserLoggedin)
                            {
                                ShowToast1($@"Please welcome new Frontline User - {messageUser.FirstName + " " + messageUser.LastName}");
                            }
                            else
                            {
                                // Bodies are joined with a newline except after the last index.
                                // Bodies A, B, C, D become "A\nB\nC\nD", and after the prefix
                                // below the text is "First Last: A\nB\nC\nD".
                                combinedMessage = combinedMessage + message.Body + (idx!= lstNewMessages.Count-1 ? Environment.NewLine : string.Empty);
                            }
                        }

                        int firstUserId = lstNewMessages[0].UserId;

                        // Because all senders match, the first message's user stands for the whole
                        // batch, supplying both the name prefix and the avatar.
                        User firstUser = DatabaseHandler.GetUserById(firstUserId);

                        combinedMessage = string.Format("{0}: ", firstUser.FirstName + " " + firstUser.LastName) + combinedMessage;

                        // The merged toast stands for several messages, so it carries no
                        // attachment image and passes message id 0.
                        ToastNotificationHelper.PopToast($"[{lstNewMessages[0].AmiChannel}] New Message", $"{combinedMessage}", firstUser.UserAvatarPath, String.Empty, playDefaultSound, 0);
                    }
                    else
                    {
                        // If muliple users on same channel
                        ShowToast1("New messages!");
                    }

                }
            }
        else
            {
                // A null list still produces a toast, but with no sender or message detail.
                ShowToast1("New messages!");
            }
        }

        /// <summary>
        /// Builds the toast from the ToastImageAndText02 template rather than the generic XML used
        /// by PopToast. As a result it sets no launch arguments, tag or group.
        /// </summary>
        public static void ShowToast1(string toastMessage)
        {
            // Construct the toast template
            ToastTemplateType toastTemplate = ToastTemplateType.ToastImageAndText02;
            XmlDocument toastXml = ToastNotificationManager.GetTemplateContent(toastTemplate);

            // Fill in the text elements
            XmlNodeList stringElements = toastXml.GetElementsByTagName("text");
            // The same text goes into every text element of the template, so it shows in both the
            // heading and the body lines.
            for (int i = 0; i < stringElements.Length; i++)
                stringElements[i].AppendChild(toastXml.CreateTextNode(toastMessage));

            // Specify the absolute path to an image
            XmlNodeList imageElements = toastXml.GetElementsByTagName("image");
            // The second attribute of the template's image element is overwritten with the logo
            // path under the app's root folder. The attribute is picked by its position, not by
            // its name.
            imageElements[0].Attributes[1].NodeValue = GlobalConstants.WELNEFENRootFolder.Path + "\\Assets\\AppLogo\\Square44x44Logo.scale-100.png";

            IXmlNode toastNode = toastXml.SelectSingleNode("//toast");
            var audioElement = toastXml.CreateElement("audio");
            // Adds the system's default notification sound to the toast.
            audioElement.SetAttribute("src", "ms-winsoundevent:Notification.Default");
            toastNode.AppendChild(audioElement);

            // Create the toast
            ToastNotification toast = new ToastNotification(toastXml);

            // Show the toast. Be sure to specify the AppUserModelId on your application's shortcut!
            ToastNotificationManager.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Shows a comment toast titled with the message author's name. The body says "You
        /// commented" when the comment comes from GlobalConstants.UserId, and gives the commenter's
        /// name otherwise. Nothing is shown when the commenter's user cannot be found.
        /// </summary>
        public static void ShowCommentToast(MessageRecord message, UserComment comment)
        {
            User commentUser = DatabaseHandler.GetUserById(comment.UserId);
            User messageUser = DatabaseHandler.GetUserById(message.UserId);

            if (commentUser != null)
            {
                String commentMessage;
                if (comment.UserId == GlobalConstants.UserId)
                {
                    commentMessage = "You commented: " + comment.Comment;
                }
                else
                {
                    commentMessage = commentUser.FirstName + " " + commentUser.LastName + " commented: " + comment.Comment;
                }
                // Tag and group are both the message id as a string, so a later comment on the
                // same message replaces this toast instead of stacking beside it. This toast is
                // silent, and its launch id is 0.
                ToastNotificationHelper.PopToast("New Comment on Message From: " + messageUser.FirstName + " " + messageUser.LastName, commentMessage, "ms-appx:///WELNEFEN_Global_Common_Notifications/app_icon.png", String.Empty, false, 0,message.Id+"",message.Id+"");

            }
           
        }

        /// <summary>
        /// A null message or a publish-to-store action resets the tile to a plain square text tile.
        /// Any other message gets a tile built by WELNEFENTile that expires after two minutes.
        /// </summary>
        public static void ShowTile(MessageRecord message)
        {
            XmlDocument tileXml = null;
            // The null test comes first, so with short-circuit evaluation ActionId is never read
            // from a null message.
            if (message == null || message.ActionId == (int)MessageActionType.PublishToStore)
            {
                tileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileSquareText01);

                var tileTextAttributes = tileXml.GetElementsByTagName("text");
                tileTextAttributes[0].AppendChild(tileXml.CreateTextNode("Frontline"));

                TileNotification tileNotification = new TileNotification(tileXml)
                {
                };

                TileUpdateManager.CreateTileUpdaterForApplication().Update(tileNotification);
            }
            else
            {
                tileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileSquareText04);
                // SetXml replaces the whole template document. The TileSquareText04 template
                // therefore only supplies an XmlDocument to load into, and the tile content comes
                // entirely from GetTileXml.
                tileXml.SetXml(new WELNEFENTile().GetTileXml(message, messageUserAvatarImage: null, includeMessage: false));

                TileNotification tileNotification = new TileNotification(tileXml)
                {
                    ExpirationTime = new DateTimeOffset(DateTime.Now).AddMinutes(2),
                    Tag = message.Id.ToString()
                };

                TileUpdateManager.CreateTileUpdaterForApplication().Update(tileNotification);
            }
        }


        #region Extra methods

        public static void PlaySound(MessageDirectionType messageDirectionType)
        {
        }
        #endregion
    }
}
