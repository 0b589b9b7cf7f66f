// Stand-in for the Windows Runtime (the UWP host): Windows.UI.Notifications as a plain notification
// service. Every toast, tile or badge that is shown, updated or cleared is written as one line on the
// console and kept in NotificationLog.Shown. The templates are Windows' own (version 1 markup).
// NotificationLog.ShownXml keeps the markup of each toast and tile (its images).
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Xml.Dom;

namespace Windows.UI.Notifications
{
    /// <summary>What the notification service showed, one line each (e.g. "TOAST title | text | launch=...").</summary>
    public static class NotificationLog
    {
        private static readonly List<string> _shown = new List<string>();
        private static readonly List<string> _shownXml = new List<string>();

        public static IReadOnlyList<string> Shown
        {
            get
            {
                lock (_shown)
                {
                    return _shown.ToArray();
                }
            }
        }

        /// <summary>The markup of every toast and tile shown, in order.</summary>
        public static IReadOnlyList<string> ShownXml
        {
            get
            {
                lock (_shown)
                {
                    return _shownXml.ToArray();
                }
            }
        }

        public static void Clear()
        {
            lock (_shown)
            {
                _shown.Clear();
                _shownXml.Clear();
            }
        }

        internal static void Add(string line)
        {
            lock (_shown)
            {
                _shown.Add(line);
                Console.WriteLine(line);
            }
        }

        /// <summary>"KIND text1 | text2 | launch=..." from the text elements of the first binding (a tile may
        /// carry one per size) and the launch attribute.</summary>
        internal static void Add(string kind, XmlDocument content)
        {
            XmlElement binding = content.GetElementsByTagName("binding")[0] as XmlElement;
            XmlNodeList texts = binding != null ? binding.GetElementsByTagName("text") : content.GetElementsByTagName("text");
            List<string> parts = texts.Select(t => t.InnerText).ToList();
            XmlElement root = content.DocumentElement;
            string launch = root == null ? "" : root.GetAttribute("launch");
            if (!string.IsNullOrEmpty(launch))
            {
                parts.Add("launch=" + launch);
            }
            lock (_shown)
            {
                _shownXml.Add(content.GetXml());
            }
            Add(kind + " " + string.Join(" | ", parts).Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '));
        }
    }

    /// <summary>Windows' template markup: images then texts in one binding.</summary>
    internal static class NotificationTemplate
    {
        internal static XmlDocument Create(string root, string template, int images, int texts)
        {
            string binding = "";
            for (int i = 1; i <= images; i++)
            {
                binding += "<image id=\"" + i + "\" src=\"\"/>";
            }
            for (int i = 1; i <= texts; i++)
            {
                binding += "<text id=\"" + i + "\"></text>";
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml("<" + root + "><visual><binding template=\"" + template + "\">" + binding + "</binding></visual></" + root + ">");
            return document;
        }
    }

    public enum ToastTemplateType { ToastImageAndText02 = 1, ToastText02 = 5 }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content) { Content = content; }

        public XmlDocument Content { get; }

        public string Tag { get; set; }

        public string Group { get; set; }

        public bool SuppressPopup { get; set; }
    }

    public sealed class ToastNotifier
    {
        internal ToastNotifier()
        {
        }

        public void Show(ToastNotification notification)
        {
            // Tag, Group and SuppressPopup are not read, so every Show adds one more line. Windows
            // replaces a toast that has the same Tag and Group, and puts a suppressed toast only
            // in the action center without a popup.
            NotificationLog.Add("TOAST", notification.Content);
        }
    }

    public sealed class ToastNotificationHistory
    {
        internal ToastNotificationHistory()
        {
        }

        public void Clear()
        {
            NotificationLog.Add("TOAST history cleared");
        }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotificationHistory History { get; } = new ToastNotificationHistory();

        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            return NotificationTemplate.Create("toast", type.ToString(), type == ToastTemplateType.ToastImageAndText02 ? 1 : 0, 2);
        }

        public static ToastNotifier CreateToastNotifier()
        {
            return new ToastNotifier();
        }
    }

    public enum TileTemplateType
    {
        TileSquareText01 = 2,
        TileSquareText02 = 3,
        TileSquareText04 = 5,
        TileSquarePeekImageAndText02 = 7,
        TileWideSmallImageAndText04 = 32,
        TileWideText01 = 34
    }

    public sealed class TileNotification
    {
        public TileNotification(XmlDocument content) { Content = content; }

        public XmlDocument Content { get; }

        public string Tag { get; set; }

        public DateTimeOffset? ExpirationTime { get; set; }
    }

    public sealed class TileUpdater
    {
        internal TileUpdater()
        {
        }

        public void Update(TileNotification notification)
        {
            // Tag and ExpirationTime are not read, and every update is logged. Windows removes a
            // tile notification once its ExpirationTime passes, and with the queue on it replaces
            // the queued notification that has the same Tag.
            NotificationLog.Add("TILE", notification.Content);
        }

        public void Clear()
        {
            NotificationLog.Add("TILE cleared");
        }

        /// <summary>
        /// The argument is ignored. In Windows, enabling the queue lets the tile cycle through
        /// several recent notifications instead of showing only the last one.
        /// </summary>
        public void EnableNotificationQueue(bool enable)
        {
        }
    }

    public static class TileUpdateManager
    {
        public static XmlDocument GetTemplateContent(TileTemplateType type)
        {
            switch (type)
            {
                case TileTemplateType.TileSquareText01: return NotificationTemplate.Create("tile", type.ToString(), 0, 4);
                case TileTemplateType.TileSquareText04: return NotificationTemplate.Create("tile", type.ToString(), 0, 1);
                case TileTemplateType.TileWideText01: return NotificationTemplate.Create("tile", type.ToString(), 0, 5);
                case TileTemplateType.TileSquarePeekImageAndText02:
                case TileTemplateType.TileWideSmallImageAndText04: return NotificationTemplate.Create("tile", type.ToString(), 1, 2);
                default: return NotificationTemplate.Create("tile", type.ToString(), 0, 2);
            }
        }

        public static TileUpdater CreateTileUpdaterForApplication()
        {
            return new TileUpdater();
        }
    }

    public enum BadgeTemplateType { BadgeNumber = 1 }

    public sealed class BadgeNotification
    {
        public BadgeNotification(XmlDocument content) { Content = content; }

        public XmlDocument Content { get; }
    }

    public sealed class BadgeUpdater
    {
        internal BadgeUpdater()
        {
        }

        public void Update(BadgeNotification notification)
        {
            XmlElement badge = notification.Content.DocumentElement;
            NotificationLog.Add("BADGE " + (badge == null ? "" : badge.GetAttribute("value")));
        }

        public void Clear()
        {
            NotificationLog.Add("BADGE cleared");
        }
    }

    public static class BadgeUpdateManager
    {
        public static XmlDocument GetTemplateContent(BadgeTemplateType type)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<badge value=\"\"/>");
            return document;
        }

        public static BadgeUpdater CreateBadgeUpdaterForApplication()
        {
            return new BadgeUpdater();
        }
    }
}
