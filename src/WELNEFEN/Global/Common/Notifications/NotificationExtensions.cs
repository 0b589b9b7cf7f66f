using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace WELNEFEN.Global.Common.Notifications
{
    public enum BadgeNotificationMode
    {
        Numeric = 0
    }

    /// <summary>
    /// The calls Notifications makes on the badge updater and on a tile's markup
    /// </summary>
    public static class NotificationExtensions
    {
        /// <summary>
        /// The badge shows a number (BadgeTemplateType.BadgeNumber), which the updater shows as given: nothing to set
        /// </summary>
        public static void SetNotificationMode(this BadgeUpdater badgeUpdater, BadgeNotificationMode mode)
        {
        }

        /// <summary>
        /// Replaces the markup of the document with the given one
        /// </summary>
        public static void SetXml(this XmlDocument document, string xml)
        {
            // LoadXml replaces the whole document, and malformed markup throws from here to the
            // caller.
            document.LoadXml(xml);
        }
    }
}
