/*
 * Builds Windows toast notifications as XML and shows them. PopToast assembles a generic toast
 * with a title line, a body line, an avatar or logo image, an optional inline attachment image, a
 * custom alert sound and a launch string holding the message id. It then hands the document to
 * PopCustomToast. Every overload ends in the XmlDocument form of PopCustomToast, which applies the
 * optional tag and group and shows the toast. ToString turns a ValueSet into readable lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WELNEFEN.DB.Manager;
using Windows.Data.Xml.Dom;
using Windows.Foundation.Collections;
using Windows.UI.Notifications;

namespace WELNEFEN.Global.Common.Notifications
{
    public sealed class ToastNotificationHelper
    {
        public static ToastNotification PopToast(string title, string content, string profileAvatar, string attachmentThumbnail, bool playDefaultSound, int messageId)
        {
            // Forwarding a null tag and group leaves both unset, so each call adds a separate
            // toast.
            return PopToast(title, content, profileAvatar, attachmentThumbnail, playDefaultSound, messageId, null, null);
        }


        public static ToastNotification PopToast(string title, string content, string profileAvatar, string attachmentThumbnail, bool playDefaultSound, int messageId, string tag, string group)
        {
            string toastXmlString = $@"<toast>
                                            <visual>
                                                <binding template='ToastGeneric'>
                                                </binding>
                                            </visual>
                                        </toast>";

            var doc = new XmlDocument();
            doc.LoadXml(toastXmlString);

            // Bind to a template
            var binding = doc.SelectSingleNode("//binding");

            // Fill in text nodes

            XmlElement textNode = doc.CreateElement("text");
            textNode.InnerText = title;
            binding.AppendChild(textNode);


            textNode = doc.CreateElement("text");
            textNode.InnerText = content;
            binding.AppendChild(textNode);

            string logoUrl = "file:///" + WELNEFEN.Global.Utility.GlobalConstants.WELNEFENRootFolder.Path + "\\Assets\\AppLogo\\Square44x44Logo.scale-100.png";

            textNode = doc.CreateElement("image");

            // A null or empty avatar falls back to the app logo file, so the toast always has a
            // logo image.
            if (!String.IsNullOrEmpty(profileAvatar))
            {
                textNode.SetAttribute("src", profileAvatar);
            }
            else
            {
                textNode.SetAttribute("src", logoUrl);
            }
            textNode.SetAttribute("placement", "appLogoOverride");
            binding.AppendChild(textNode);

            // The inline attachment image is added only when the thumbnail path is not empty.
            if (!String.IsNullOrEmpty(attachmentThumbnail))
            {
                textNode = doc.CreateElement("image");
                textNode.SetAttribute("src", attachmentThumbnail);
                textNode.SetAttribute("placement", "inline");
                binding.AppendChild(textNode);
            }

            // For Audio when app is closed
            IXmlNode toastNode = doc.SelectSingleNode("//toast");
            var audio = doc.CreateElement("audio");

            string soundUrl = "file:///" + WELNEFEN.Global.Utility.GlobalConstants.WELNEFENRootFolder.Path
                                              + "\\Assets\\Sounds\\message_receive_alert.wav";

            soundUrl = soundUrl.Replace("\\", "/");

            audio.SetAttribute("src", soundUrl);
            audio.SetAttribute("loop", "false");

            // playDefaultSound only switches silence on or off. When it is true, the custom alert
            // file set above plays, not the system default sound.
            if (playDefaultSound)
            {
                audio.SetAttribute("silent", "false");
            }
            else
            {
                audio.SetAttribute("silent", "true");
            }
            toastNode.AppendChild(audio);

            // set launch arguments
            XmlElement root = (XmlElement)doc.SelectSingleNode("/toast");
            // For message 42 the launch string is "ToastLaunch;MessageId:42", and the app receives
            // it when the toast is activated. Batch and comment toasts pass 0.
            root.SetAttribute("launch", $"ToastLaunch;MessageId:{messageId}");

            return PopCustomToast(doc, tag, group);
        }

        public static ToastNotification PopCustomToast(string xml)
        {
            return PopCustomToast(xml, null, null);
        }

        public static ToastNotification PopCustomToast(string xml, string tag, string group)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return PopCustomToast(doc, tag, group);
        }

        /// <summary>
        /// A Windows Runtime component needs one overload marked as default when several overloads
        /// take the same number of parameters. Here the XmlDocument form is marked over the
        /// three-argument string form.
        /// </summary>
        [Windows.Foundation.Metadata.DefaultOverload]
        public static ToastNotification PopCustomToast(XmlDocument doc, string tag, string group)
        {
            ToastNotification toast = new ToastNotification(doc);

            // Tag and group are set only when they are given. A toast with the same tag and group
            // as an earlier one replaces it.
            if(tag!=null)
            {
                toast.Tag = tag;
            }

            if (group!=null)
            {
                toast.Group = group;
            }

            // Keeps the banner popup instead of sending the toast straight into the notification
            // center.
            toast.SuppressPopup = false;

            ToastNotificationManager.CreateToastNotifier().Show(toast);
            return toast;
        }

        /// <summary>
        /// Writes each pair as "key: value", separated by newlines with none after the last pair.
        /// For example, {a=1, b=2} gives "a: 1\nb: 2", and an empty set gives "".
        /// </summary>
        public static string ToString(ValueSet valueSet)
        {
            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, object> pair in valueSet)
            {
                if (sb.Length > 0)
                {
                    sb.Append('\n');
                }

                sb.Append(pair.Key);
                sb.Append(": ");
                sb.Append(pair.Value);
            }

            return sb.ToString();
        }
    }
}
