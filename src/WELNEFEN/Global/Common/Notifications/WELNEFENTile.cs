using System;
using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Tables;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace WELNEFEN.Global.Common.Notifications
{
    /// <summary>
    /// The markup of the app's square tile for a message: the sender (and the message when asked), with the sender's avatar when given.
    /// </summary>
    public sealed class WELNEFENTile
    {
        /// <summary>
        /// The text is the sender's name, plus ": " and the body when includeMessage is true. For
        /// example: "Jane Doe: hello".
        /// </summary>
        public string GetTileXml(MessageRecord message, string messageUserAvatarImage, bool includeMessage)
        {
            User messageUser = DatabaseHandler.GetUserById(message.UserId);
            // When the user is not in the database, the message's own Sender text is used instead.
            string tileText = messageUser == null ? message.Sender : messageUser.FirstName + " " + messageUser.LastName;
            if (includeMessage)
            {
                tileText = tileText + ": " + message.Body;
            }

            XmlDocument tileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileSquareText04);
            tileXml.GetElementsByTagName("text")[0].InnerText = tileText;

            // Only a non-empty avatar path switches the tile to the peek template with an image.
            // Otherwise the tile stays text-only.
            if (!String.IsNullOrEmpty(messageUserAvatarImage))
            {
                XmlElement binding = (XmlElement)tileXml.SelectSingleNode("//binding");
                binding.SetAttribute("template", "TileSquarePeekImageAndText04");
                XmlElement image = tileXml.CreateElement("image");
                image.SetAttribute("id", "1");
                image.SetAttribute("src", messageUserAvatarImage);
                binding.AppendChild(image);
            }
            return tileXml.GetXml();
        }
    }
}
