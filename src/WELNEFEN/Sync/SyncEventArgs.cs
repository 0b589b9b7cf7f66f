using System;
using System.Collections.Generic;

namespace WELNEFEN.Sync
{
    /// <summary>
    /// A message fetched from the INBOX (new, or with changed flags).
    /// </summary>
    public sealed class MessageFetchEventArgs
    {
        /// <summary>
        /// The UID as text. m_flagSeen and m_flagDeleted mirror the IMAP \Seen and \Deleted flags.
        /// </summary>
        public string m_uid;
        /// <summary>
        /// The id of the event queue row behind the request, or 0 for messages found by a sync.
        /// </summary>
        public int m_eventID;
        public bool m_flagSeen;
        public bool m_flagDeleted;
        public string m_messageText;
        public List<string> m_toAddrs = new List<string>();
        public List<AttachmentFetchItem> m_attachments = new List<AttachmentFetchItem>();
        public List<string> m_deliveryReport = new List<string>();
    }

    /// <summary>
    /// One attachment saved as a file under the root folder.
    /// </summary>
    public sealed class AttachmentFetchItem
    {
        /// <summary>
        /// Built as "(uid).(part index)". For example, "42.2" is the second part of UID 42.
        /// </summary>
        public string m_attachmentID;
        public string m_fileName;
        public string m_fileFullyQualifiedPath;
        public string m_mimeType;
        public long m_size;
    }

    /// <summary>
    /// The attachments of a message fetched on demand.
    /// </summary>
    public sealed class AttachmentFetchEventArgs
    {
        public string m_uid;
        public int m_eventID;
        public List<AttachmentFetchItem> m_attachments = new List<AttachmentFetchItem>();
    }

    /// <summary>
    /// A conversation that received messages in a sync.
    /// </summary>
    public sealed class FetchConversationEventArgs
    {
        public string conversationID;
        /// <summary>
        /// The largest UID fetched for the conversation in this sync. MarkConversationRead and
        /// MarkConversationDeleted take it as their upper bound.
        /// </summary>
        public int highestUid;
        public int unreadCount;
    }

    /// <summary>
    /// The server's settings (auto reply, muted conversations) changed at this time.
    /// </summary>
    public sealed class AutoReplyChangedEventArgs
    {
        /// <summary>
        /// The number from the "[XSETTINGS n]" code in the login reply.
        /// </summary>
        public long autoReplyChangedTime;
    }

    /// <summary>
    /// The INBOX UIDs named by the XUPDATE notices of the XINBOX.
    /// </summary>
    public sealed class XUpdateEventArgs
    {
        /// <summary>
        /// Taken from each notice's body, after its first two words.
        /// </summary>
        public List<string> uidList = new List<string>();
    }

    /// <summary>
    /// Another participant started or stopped typing.
    /// </summary>
    public sealed class XTypeEventArgs
    {
        public string senderMdn;
        /// <summary>
        /// Raised with the text after the first '|'. XIdleClient rewrites it to the participants
        /// without its own MDN.
        /// </summary>
        public string conversationID;
        /// <summary>
        /// True when the line ends with "TYPING=ON".
        /// </summary>
        public bool bTyping;
    }
}
