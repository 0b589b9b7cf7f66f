using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SocketMgr;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Utility.RTComponent;

namespace WELNEFEN.Sync
{
    /// <summary>
    /// The IMAP engine of the sync operations: one session with the WELNEFEN IMAP server through
    /// SocketManager (the wire format is written at the top of stubs/ImapServer/ImapServer.cs).
    /// The operations return a PerformSyncStatusType, or the server's error code (201..460) of a
    /// tagged NO. The session stays open between operations when bPersistSession is set (and for IDLE);
    /// otherwise each operation logs in and out.
    /// </summary>
    public sealed class SyncManager
    {
        private SocketManager _socket;
        private string _serverURL;
        private string _mdn;
        private string _loginToken;
        private int _port;
        private bool _bSSLEnabled;
        private bool _bPersistSession;
        /// <summary>
        /// Grows with every command and is never reset, so tags stay unique across reconnects:
        /// "RT1", "RT2", and so on.
        /// </summary>
        private int _tagCount;
        private bool _bLoggedIn;
        private string _selectedFolder;
        /// <summary>
        /// The tagged reply to this tag marks the end of IDLE.
        /// </summary>
        private string _idleTag;
        /// <summary>
        /// True from the "+" reply to IDLE until IDLE ends. Close clears it.
        /// </summary>
        private bool _bIdling;
        /// <summary>
        /// Set by StopSync and never cleared. It makes WaitForIdleNotification report 4 instead of
        /// 2.
        /// </summary>
        private bool _bStopped;

        static Logger Log = new Logger(LoggerSessionType.Sync);

        public event EventHandler<MessageFetchEventArgs> FetchMessageEvent;
        public event EventHandler<FetchConversationEventArgs> FetchConversationEvent;
        public event EventHandler<AttachmentFetchEventArgs> FetchAttachmentEvent;
        public event EventHandler<AutoReplyChangedEventArgs> AutoReplyChangedEvent;
        public event EventHandler<XUpdateEventArgs> XUpdateEvent;
        public event EventHandler<XTypeEventArgs> XTypeEvent;

        public SyncManager(string serverURL, string mdn, string loginToken, int port, bool bSSLEnabled, bool bPersistSession)
        {
            _serverURL = serverURL;
            _mdn = mdn;
            _loginToken = loginToken;
            _port = port;
            _bSSLEnabled = bSSLEnabled;
            _bPersistSession = bPersistSession;
        }

        #region Sync

        /// <summary>
        /// Fetches what changed in the INBOX since the saved mod sequence (everything before the first
        /// full sync) and the XUPDATE notices of the XINBOX, then saves the mod sequences.
        /// </summary>
        public int PerformSync()
        {
            // FullSyncDone is set only after an error-free sync. Until then every sync lists
            // changes from mod sequence 0.
            int status = Run(Sync);
            if (status == (int)PerformSyncStatusType.NoError)
                UserSettingsImpl.FullSyncDone = true;
            return status;
        }

        /// <summary>
        /// Fetches the INBOX messages that arrived on the server since the date (those already stored only get their flags).
        /// </summary>
        public int UpdateRecordsAfter(DateTime date)
        {
            return Run(() =>
            {
                // A null result from Select means the folder is selected.
                int status = Select("INBOX") ?? 0;
                Dictionary<string, FetchConversationEventArgs> conversations = new Dictionary<string, FetchConversationEventArgs>();
                // The date is sent as "d-MMM-yyyy" with invariant month names. SEARCH SINCE
                // ignores the time of day, so the whole day of date is included.
                string[] found = status != 0 ? new string[0] : Command("UID SEARCH SINCE " + date.ToString("d-MMM-yyyy", CultureInfo.InvariantCulture), out status);
                // UIDs come from the untagged "* SEARCH" lines. Substring(8) skips "* SEARCH".
                foreach (string uid in found.Where(line => line.StartsWith("* SEARCH")).SelectMany(line => line.Substring(8).Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                {
                    // Stops at the first failure. Messages stored before it stay stored, and no
                    // FetchConversationEvent is raised here.
                    if (status != 0 || (status = FetchAndStore(0, Convert.ToInt32(uid), conversations)) != 0)
                        break;
                }
                return status;
            });
        }

        /// <summary>
        /// Runs the same sync as PerformSync but does not set FullSyncDone.
        /// </summary>
        public int ProcessXUPDATE()
        {
            return Run(Sync);
        }

        /// <summary>
        /// The order is XINBOX notices, then INBOX changes, then conversation events. The mod
        /// sequences are saved last, so a failure part way leaves them unchanged and the next sync
        /// repeats the work.
        /// </summary>
        private int Sync()
        {
            int inboxModSequence, xinboxModSequence;
            int status = Select("XINBOX", out xinboxModSequence);
            if (status != 0)
                return status;

            XUpdateEventArgs xUpdate = new XUpdateEventArgs();
            // A failed FETCH yields no UIDs. Its status is caught by the check after the loop.
            foreach (int noticeUid in ChangedUids(UserSettingsImpl.SecondaryModeSequence, out status).Keys)
            {
                byte[] notice;
                string flags;
                status = FetchBody(noticeUid, out notice, out flags);
                if (status != 0)
                    return status;
                // Null when the notice's UID is no longer on the server.
                if (notice != null)
                    xUpdate.uidList.AddRange(Encoding.ASCII.GetString(notice).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(2));
            }
            if (status != 0)
                return status;
            // the listeners learn the new UIDs (none when nothing is new) first, then get each message as it is fetched
            XUpdateEvent?.Invoke(this, xUpdate);
            if ((status = Select("INBOX", out inboxModSequence)) != 0)
                return status;

            Dictionary<string, FetchConversationEventArgs> conversations = new Dictionary<string, FetchConversationEventArgs>();
            // Before the first full sync, CHANGEDSINCE 0 lists every message.
            foreach (KeyValuePair<int, string> changed in ChangedUids(UserSettingsImpl.FullSyncDone ? UserSettingsImpl.ModeSequence : 0, out status))
            {
                // Known UIDs only get their flags. Unknown messages flagged \Deleted are not
                // fetched.
                if (MessageMappingQuery.MessageUIDExists(changed.Key))
                    ApplyFlags(0, changed.Key, changed.Value);
                else if (!changed.Value.Contains("\\Deleted") && (status = FetchAndStore(0, changed.Key, conversations)) != 0)
                    return status;
            }
            if (status != 0)
                return status;

            foreach (FetchConversationEventArgs conversation in conversations.Values)
            {
                // Read after all inserts. It is 0 when the conversation is not found.
                conversation.unreadCount = ConversationDBQuery.GetConversationByDisplayConversationId(conversation.conversationID, false)?.UnreadCount ?? 0;
                FetchConversationEvent?.Invoke(this, conversation);
            }
            UserSettingsImpl.ModeSequence = inboxModSequence;
            UserSettingsImpl.SecondaryModeSequence = xinboxModSequence;
            return status;
        }

        /// <summary>
        /// The UIDs (and flags) of the selected folder whose mod sequence is above modSequence.
        /// </summary>
        private Dictionary<int, string> ChangedUids(int modSequence, out int status)
        {
            Dictionary<int, string> uids = new Dictionary<int, string>();
            // UID FETCH with CHANGEDSINCE lists only messages whose mod sequence is above
            // modSequence.
            foreach (string line in Command("UID FETCH 1:* (FLAGS) (CHANGEDSINCE " + modSequence + ")", out status))
            {
                // Expects UID before FLAGS. For example, "* 3 FETCH (UID 12 MODSEQ (5) FLAGS
                // (\Seen))" gives 12 with "\Seen". Lines in another order are skipped.
                Match match = Regex.Match(line, @"^\* \d+ FETCH \(UID (\d+) .*FLAGS \(([^)]*)\)");
                if (match.Success)
                    uids[Convert.ToInt32(match.Groups[1].Value)] = match.Groups[2].Value;
            }
            return uids;
        }

        private void ApplyFlags(int eventId, int uid, string flags)
        {
            // Flags only add: a message is marked read or deleted here, never unmarked.
            MessageFetchEventArgs args = new MessageFetchEventArgs { m_uid = uid.ToString(), m_eventID = eventId, m_flagSeen = flags.Contains("\\Seen"), m_flagDeleted = flags.Contains("\\Deleted") };
            if (args.m_flagSeen)
                MessageDbOperation.MarkAsReadByUID(args.m_uid);
            if (args.m_flagDeleted)
                MessageDbOperation.MarkAsDeleteByUID(args.m_uid);
            FetchMessageEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Fetches the message with the UID from the selected INBOX and stores it with its conversation,
        /// mapping, delivery status and attachments (saved as files); a stored one only gets its flags.
        /// </summary>
        private int FetchAndStore(int eventId, int uid, Dictionary<string, FetchConversationEventArgs> conversations)
        {
            byte[] raw;
            string flags;
            int status = FetchBody(uid, out raw, out flags);
            // A null raw means the UID is not on the server. Nothing is stored and the status (0)
            // is returned.
            if (status != 0 || raw == null)
                return status;
            // An already stored message only gets its flags, so a repeated fetch never inserts it
            // twice.
            if (MessageMappingQuery.MessageUIDExists(uid))
            {
                ApplyFlags(eventId, uid, flags);
                return status;
            }

            Dictionary<string, string> headers;
            List<AttachmentFetchItem> attachments;
            string body = ParseMessage(raw, uid, out headers, out attachments);
            string from = Header(headers, "from");
            List<string> toAddrs = Header(headers, "to").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(to => to.Trim()).ToList();
            string welnefenMessageId = Header(headers, "message-id");
            // The message is outgoing when From equals the user's MDN, with both trimmed to
            // NumberOnlyUS form.
            bool isIncoming = Trim(from) != Trim(_mdn);
            // Any attachment makes the message an MMS.
            bool isMMS = attachments.Count > 0;
            DateTimeOffset createdOn;
            // A missing or unreadable Date falls back to now. A date without an offset is read as
            // UTC.
            if (!DateTimeOffset.TryParse(Header(headers, "date"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out createdOn))
                createdOn = DateTimeOffset.Now;
            string conversationId = GlobalHelper.CreateConversationID(_mdn, from, toAddrs);

            MessageRecord message = new MessageRecord
            {
                MessageType = isMMS ? MessageType.MMS : MessageType.SMS,
                CreatedOn = createdOn,
                IsRead = flags.Contains("\\Seen") || !isIncoming,
                IsIncoming = isIncoming,
                Sender = from,
                ToAddress = string.Join(";", toAddrs),
                Subject = Header(headers, "subject"),
                Body = body,
                UID = uid,
                MMSCID = welnefenMessageId,
                Size = raw.Length,
                StatusType = MessageStatusType.DELIVERED,
                IgnoreProp_DisplayConversationId = conversationId
            };
            MessageMappingRecord mapping = new MessageMappingRecord
            {
                UID = uid,
                WELNEFENMessageId = welnefenMessageId,
                Hash = WELNEFENMessageHashGenerator.ComputeHash(conversationId, body, isMMS, welnefenMessageId, false)
            };
            // Outgoing messages get one DELIVERED row per recipient. Incoming messages get none.
            List<DeliveryStatusRecord> deliveryStatus = isIncoming ? null : toAddrs.Select(to => new DeliveryStatusRecord { Recipient = to, Status = MessageStatusType.DELIVERED, DeliveryDateTime = createdOn }).ToList();
            List<AttachmentRecord> attachmentRecords = attachments.Select(a => new AttachmentRecord
            {
                GroupId = a.m_attachmentID,
                ServerAttachmentId = a.m_attachmentID,
                MIMEHeader = a.m_mimeType,
                AttachmentType = MIMEAssistant.GetMessageAttachmentType(a.m_mimeType),
                FileName = a.m_fileName,
                FilePath = a.m_fileFullyQualifiedPath,
                Size = a.m_size,
                IsSaved = true,
                IsDownloaded = true
            }).ToList();

            // A result of 0 or less is DBFailed. The attachment files written by ParseMessage stay
            // on disk.
            if (MessageDbOperation.TransInsertMessage(message, mapping, deliveryStatus, attachmentRecords, null) <= 0)
                return (int)PerformSyncStatusType.DBFailed;

            // Seen is reported only for incoming messages.
            FetchMessageEvent?.Invoke(this, new MessageFetchEventArgs { m_uid = uid.ToString(), m_eventID = eventId, m_flagSeen = message.IsRead && isIncoming, m_messageText = body, m_toAddrs = toAddrs, m_attachments = attachments });
            FetchConversationEventArgs conversation;
            if (!conversations.TryGetValue(conversationId, out conversation))
                conversations[conversationId] = conversation = new FetchConversationEventArgs { conversationID = conversationId };
            // Keeps the largest UID per conversation, used later for the mark-read and delete
            // ranges.
            conversation.highestUid = Math.Max(conversation.highestUid, uid);
            return status;
        }

        #endregion

        #region Operations

        public bool FetchMessage(int eventId, int uid)
        {
            // True only when the run succeeded and the UID is stored afterwards. A UID that is not
            // on the server gives false.
            return Run(() => Select("INBOX") ?? FetchAndStore(eventId, uid, new Dictionary<string, FetchConversationEventArgs>())) == 0 && MessageMappingQuery.MessageUIDExists(uid);
        }

        /// <summary>
        /// Saves the attachments of the message with the UID under the root folder and raises FetchAttachmentEvent.
        /// </summary>
        public bool FetchAttachments(int eventId, int uid)
        {
            bool bFetched = false;
            Run(() =>
            {
                byte[] raw = null;
                string flags;
                // FetchBody runs only when the select succeeded.
                int status = Select("INBOX") ?? FetchBody(uid, out raw, out flags);
                if (status == 0 && raw != null)
                {
                    Dictionary<string, string> headers;
                    AttachmentFetchEventArgs args = new AttachmentFetchEventArgs { m_uid = uid.ToString(), m_eventID = eventId };
                    // The files are written again under Attachments/(uid), replacing files with
                    // the same name.
                    ParseMessage(raw, uid, out headers, out args.m_attachments);
                    FetchAttachmentEvent?.Invoke(this, args);
                    bFetched = true;
                }
                return status;
            });
            return bFetched;
        }

        /// <summary>
        /// Appends the message of the event queue row to the server, which delivers it to the recipients,
        /// and keeps the server's UID of the sent copy in the store.
        /// </summary>
        public int SendMessage(int eventId)
        {
            return Run(() =>
            {
                EventQueueRecord eventItem = EventQueueQuery.GetEventById(eventId);
                MessageRecord message = eventItem == null ? null : MessageQuery.GetMessageById(eventItem.MessageId);
                if (message == null)
                    return (int)PerformSyncStatusType.DBFailed;

                List<string> toAddrs = message.ToAddress.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(to => to.Trim()).ToList();
                IList<AttachmentRecord> attachments = AttachmentQuery.GetAttachmentByMessageId(message.Id) ?? new List<AttachmentRecord>();
                // A new Message-ID for each send: "<32 hex digits@server>".
                string welnefenMessageId = "<" + Guid.NewGuid().ToString("N") + "@" + _serverURL + ">";
                byte[] raw = ComposeMessage(toAddrs, welnefenMessageId, message.Subject, message.Body, attachments);

                int status;
                string tag = NextTag();
                string[] response;
                // APPEND with a literal: the server must answer "+" before the bytes are sent. The
                // size counts raw without the trailing CRLF.
                _socket.SendAndReceive(tag + " APPEND INBOX (\\Seen) {" + raw.Length + "}\r\n", out response);
                if (response == null || !response.Last().StartsWith("+"))
                    return Status(response, tag);
                // The CRLF after the literal ends the APPEND command.
                _socket.SendMessageAndReceive(raw.Concat(Encoding.ASCII.GetBytes("\r\n")).ToArray(), out response);
                if ((status = Status(response, tag)) != 0)
                    return status;

                // The UID of the stored copy is the second number of "APPENDUID validity uid".
                Match appendUid = Regex.Match(response.Last(), @"APPENDUID \d+ (\d+)");
                // Built from the user's own MDN as sender, the same way FetchAndStore builds it
                // for an outgoing message, so both hashes agree.
                string conversationId = GlobalHelper.CreateConversationID(_mdn, _mdn, toAddrs);
                string hash = WELNEFENMessageHashGenerator.ComputeHash(conversationId, message.Body, attachments.Count > 0, welnefenMessageId, false);
                // A missing UID only logs a warning. The message is still marked DELIVERED.
                if (!appendUid.Success || !MessageDbOperation.TransUpdateUIdMappingByLocalMessageId(Convert.ToInt32(appendUid.Groups[1].Value), welnefenMessageId, hash, false, DateTimeOffset.Now, raw.Length, false, message.LocalMessageId))
                    Log.LogMessage("SendMessage: the UID of the sent message was not stored for " + message.LocalMessageId, LoggerType.Warning);
                MessageDbOperation.UpdateStatusType(message.Id, MessageStatusType.DELIVERED);
                DeliveryStatusDbOperations.UpdateDeliveryStatusByMessageId(MessageStatusType.DELIVERED, message.Id);
                return status;
            });
        }

        public int MarkMessageRead(int uid)
        {
            return Run(() => Select("INBOX") ?? Store(uid.ToString(), "\\Seen"));
        }

        public int MarkMessageDeleted(int uid)
        {
            return Run(() => Select("INBOX") ?? Store(uid.ToString(), "\\Deleted"));
        }

        public int MarkConversationRead(string conversationId, int highestUid)
        {
            return Run(() => Select("INBOX") ?? Store(ConversationUids(conversationId, highestUid), "\\Seen"));
        }

        public int MarkConversationDeleted(string conversationId, int highestUid)
        {
            return Run(() => Select("INBOX") ?? Store(ConversationUids(conversationId, highestUid), "\\Deleted"));
        }

        /// <summary>
        /// Sends the typing state ("senderMDN|conversationID|TYPING=ON" or "...=OFF") to the other participants.
        /// </summary>
        public int XType(string param)
        {
            int status = 0;
            return Run(() =>
            {
                Command("XTYPE " + param, out status);
                return status;
            });
        }

        /// <summary>
        /// Keeps a persisted session alive.
        /// </summary>
        public int GetCapabilities()
        {
            int status = 0;
            return Run(() =>
            {
                Command("CAPABILITY", out status);
                return status;
            });
        }

        /// <summary>
        /// The HIGHESTMODSEQ of the INBOX and of the XINBOX.
        /// </summary>
        public int GetModSequence(out int modSequence, out int secondaryModSequence)
        {
            int inbox = 0, xinbox = 0;
            int status = Run(() =>
            {
                int selectStatus = Select("INBOX", out inbox);
                return selectStatus != 0 ? selectStatus : Select("XINBOX", out xinbox);
            });
            modSequence = inbox;
            secondaryModSequence = xinbox;
            return status;
        }

        public void StopSync(bool bUIInitiated)
        {
            try
            {
                // Set before the session closes, so a waiting WaitForIdleNotification returns 4
                // rather than 2.
                _bStopped = true;
                // In IDLE the server expects only DONE, so the socket is closed instead of logging
                // out.
                if (!_bIdling)
                    Logout();
                else
                    Close();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }

        #endregion

        #region IDLE

        /// <summary>
        /// Starts IDLE on the XINBOX: 0 idling, -1 connection or server failure, -2 login failed.
        /// </summary>
        public int BeginXIdle()
        {
            try
            {
                int status = Open();
                if (status == (int)PerformSyncStatusType.LoginFailed)
                    return -2;
                // Selects only when XINBOX is not already selected. A non-null Select result means
                // the select failed.
                if (status != 0 || (_selectedFolder != "XINBOX" && Select("XINBOX") != null))
                    return -1;

                _idleTag = NextTag();
                string[] response;
                _socket.SendAndReceive(_idleTag + " IDLE\r\n", out response);
                // The "+" continuation means the server accepted IDLE.
                _bIdling = response != null && response.Last().StartsWith("+");
                return _bIdling ? 0 : -1;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                return -1;
            }
        }

        /// <summary>
        /// Waits in IDLE, raising XTypeEvent for each * XTYPE: 1 an * XUPDATE came (IDLE is ended),
        /// 5 the IDLE ended (AbortIdle or the server), 4 stopped, 2 the connection failed.
        /// </summary>
        public int WaitForIdleNotification()
        {
            try
            {
                while (true)
                {
                    string[] response;
                    // A failed or empty receive means the connection is gone. The result is 4 when
                    // StopSync closed it.
                    if (!_socket.Receive(out response) || response == null)
                    {
                        Close();
                        return _bStopped ? 4 : 2;
                    }
                    foreach (string line in response.Where(l => l.StartsWith("* XTYPE ")))
                    {
                        // For example, "* XTYPE 5551|5552;5553|TYPING=ON" gives senderMdn "5551",
                        // conversationID "5552;5553" and bTyping true.
                        string[] param = line.Substring(8).Split('|');
                        XTypeEvent?.Invoke(this, new XTypeEventArgs { senderMdn = param[0], conversationID = param.Length > 1 ? param[1] : "", bTyping = line.EndsWith("TYPING=ON") });
                    }
                    // An XUPDATE ends IDLE with DONE. Lines are then read up to the IDLE's tagged
                    // reply, so the session is ready for the next command.
                    if (response.Any(l => l.StartsWith("* XUPDATE")))
                    {
                        _socket.Send("DONE\r\n");
                        // Any XTYPE lines received in this stretch raise no event.
                        while (_socket.Receive(out response) && response != null && !response.Any(l => l.StartsWith(_idleTag + " ")))
                        {
                        }
                        _bIdling = false;
                        return 1;
                    }
                    // A tagged reply without an XUPDATE means IDLE ended, after AbortIdle's DONE
                    // or from the server.
                    if (response.Any(l => l.StartsWith(_idleTag + " ")))
                    {
                        _bIdling = false;
                        return 5;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                Close();
                return 2;
            }
        }

        /// <summary>
        /// Ends the IDLE (the waiting thread returns 5): 0 sent, -1 not idling.
        /// </summary>
        public int AbortIdle()
        {
            // Only sends DONE. The thread in WaitForIdleNotification reads the tagged reply.
            return _bIdling && _socket != null && _socket.Send("DONE\r\n") ? 0 : -1;
        }

        #endregion

        #region Session

        /// <summary>
        /// Opens the session if needed, runs the operation, closes the session unless it is persisted.
        /// </summary>
        private int Run(Func<int> operation)
        {
            int status;
            try
            {
                status = Open();
                if (status == 0)
                    status = operation();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                status = (int)PerformSyncStatusType.UnknownError;
            }
            // A failed operation always logs out, so the next Run reconnects. A persisted session
            // stays open only after success.
            if (!_bPersistSession || status != 0)
                Logout();
            return status;
        }

        private int Open()
        {
            // The session is reused only while logged in and while the socket still reports a
            // connection.
            if (_bLoggedIn && _socket != null && _socket.IsConnected())
                return 0;

            // Drops any half-open socket and the state of the earlier session.
            Close();
            _socket = new SocketManager();
            if (!_socket.Connect(_serverURL, _port, _bSSLEnabled))
            {
                Log.LogMessage("SyncManager: cannot connect to " + _serverURL + ":" + _port, LoggerType.Error);
                Close();
                return (int)PerformSyncStatusType.ConnectFailed;
            }
            int status;
            string[] response = Command("LOGIN " + _mdn + " " + _loginToken, out status);
            if (status != 0)
            {
                Close();
                // A missing tagged reply stays ConnectFailed. Any NO or BAD to LOGIN becomes
                // LoginFailed, which BeginXIdle maps to -2.
                return status == (int)PerformSyncStatusType.ConnectFailed ? status : (int)PerformSyncStatusType.LoginFailed;
            }
            _bLoggedIn = true;
            // For example, "[XSETTINGS 42]" in the login reply raises AutoReplyChangedEvent with
            // 42.
            Match settings = Regex.Match(response.Last(), @"\[XSETTINGS (\d+)\]");
            if (settings.Success)
                AutoReplyChangedEvent?.Invoke(this, new AutoReplyChangedEventArgs { autoReplyChangedTime = Convert.ToInt64(settings.Groups[1].Value) });
            return status;
        }

        private void Logout()
        {
            int status;
            if (_bLoggedIn && _socket != null && _socket.IsConnected())
                Command("LOGOUT", out status);
            Close();
        }

        private void Close()
        {
            _socket?.Close();
            _socket = null;
            _bLoggedIn = false;
            _bIdling = false;
            _selectedFolder = null;
        }

        private string NextTag()
        {
            return "RT" + (++_tagCount);
        }

        private string[] Command(string command, out int status)
        {
            string tag = NextTag();
            string[] response;
            _socket.SendAndReceive(tag + " " + command + "\r\n", out response);
            status = Status(response, tag);
            // Never null, so callers can iterate the result directly.
            return response ?? new string[0];
        }

        /// <summary>
        /// 0 for a tagged OK, the server's code (201..460) of a tagged NO or BAD, ConnectFailed without a tagged line.
        /// </summary>
        private int Status(string[] response, string tag)
        {
            // The space after the tag keeps "RT1" from matching a line of "RT12".
            string tagged = response?.LastOrDefault(line => line.StartsWith(tag + " "));
            if (tagged == null)
            {
                // No tagged line means the exchange was cut off. Closing here makes the next Open
                // reconnect.
                Close();
                return (int)PerformSyncStatusType.ConnectFailed;
            }
            if (tagged.StartsWith(tag + " OK"))
                return (int)PerformSyncStatusType.NoError;

            // Takes the first three-digit code in brackets. For example, "RT5 NO [404] ..." gives
            // 404. A missing code, or one outside 201..460, gives UnknownError.
            Match code = Regex.Match(tagged, @"\[(\d{3})\]");
            int serverCode = code.Success ? Convert.ToInt32(code.Groups[1].Value) : 0;
            Log.LogMessage("SyncManager: " + tagged, LoggerType.Error);
            return serverCode >= 201 && serverCode <= 460 ? serverCode : (int)PerformSyncStatusType.UnknownError;
        }

        /// <summary>
        /// Selects the folder: null when done, else the status.
        /// </summary>
        private int? Select(string folder)
        {
            int modSequence;
            int status = Select(folder, out modSequence);
            // Null means success, so callers can write "Select(...) ?? next" and run next only
            // after a successful select.
            return status == 0 ? (int?)null : status;
        }

        private int Select(string folder, out int highestModSequence)
        {
            int status;
            // CONDSTORE makes the server report HIGHESTMODSEQ.
            string[] response = Command("SELECT " + folder + " (CONDSTORE)", out status);
            Match match = Regex.Match(string.Join("\n", response), @"HIGHESTMODSEQ (\d+)");
            // 0 when the line is missing. A later CHANGEDSINCE 0 then lists everything.
            highestModSequence = match.Success ? Convert.ToInt32(match.Groups[1].Value) : 0;
            // A failed select clears the folder, so BeginXIdle selects again.
            _selectedFolder = status == 0 ? folder : null;
            return status;
        }

        private int Store(string uidSet, string flag)
        {
            int status = 0;
            // An empty set, such as a conversation with no stored UIDs, sends nothing and returns
            // 0.
            if (!string.IsNullOrEmpty(uidSet))
            {
                Command("UID STORE " + uidSet + " +FLAGS (" + flag + ")", out status);
                // EXPUNGE removes every message flagged \Deleted in the folder, not just this set.
                if (status == 0 && flag == "\\Deleted")
                    Command("EXPUNGE", out status);
            }
            return status;
        }

        /// <summary>
        /// The message (null when the UID is not on the server) and its flags, from the selected folder.
        /// </summary>
        private int FetchBody(int uid, out byte[] raw, out string flags)
        {
            string tag = NextTag();
            string[] response;
            // The flags are read from the first response line. Without a FLAGS match there is no
            // message, and raw is dropped.
            _socket.SendAndReceiveMessage(tag + " UID FETCH " + uid + " (FLAGS BODY[])\r\n", out response, out raw);
            Match match = Regex.Match(response?.FirstOrDefault() ?? "", @"FLAGS \(([^)]*)\)");
            flags = match.Groups[1].Value;
            if (!match.Success)
                raw = null;
            return Status(response, tag);
        }

        /// <summary>
        /// The UIDs (comma separated) of the stored messages of the conversation up to highestUid.
        /// </summary>
        private static string ConversationUids(string conversationId, int highestUid)
        {
            int id = ConversationDBQuery.GetConversationIdByDisplayConversationId(conversationId);
            // Reads at most 100000 messages of the conversation.
            IList<MessageRecord> messages = MessageQuery.GetMessagesByConversationId(id, 0, 100000) ?? new List<MessageRecord>();
            // Messages without a server UID (0 or less) are left out. For example, UIDs 3, 7 and 9
            // with highestUid 8 give "3,7".
            return string.Join(",", messages.Where(m => m.UID > 0 && m.UID <= highestUid).Select(m => m.UID));
        }

        private static string Trim(string mdn)
        {
            return GlobalHelper.TrimPhoneNumbers(new List<string> { mdn }, TrimMDNType.NumberOnlyUS).FirstOrDefault();
        }

        #endregion

        #region RFC 822 / MIME

        private byte[] ComposeMessage(List<string> toAddrs, string welnefenMessageId, string subject, string body, IList<AttachmentRecord> attachments)
        {
            StringBuilder text = new StringBuilder();
            // The date is in UTC, in RFC 1123 form ("r").
            text.Append("From: " + _mdn + "\r\nTo: " + string.Join(", ", toAddrs) + "\r\nDate: " + DateTimeOffset.UtcNow.ToString("r") + "\r\nMessage-ID: " + welnefenMessageId + "\r\n");
            if (!string.IsNullOrEmpty(subject))
                text.Append("Subject: " + subject + "\r\n");
            text.Append("MIME-Version: 1.0\r\n");
            if (attachments.Count == 0)
            {
                // Without attachments, the message is a single text/plain part.
                text.Append("Content-Type: text/plain; charset=utf-8\r\n\r\n" + body);
                return Encoding.UTF8.GetBytes(text.ToString());
            }

            string boundary = "WELNEFEN-" + Guid.NewGuid().ToString("N");
            text.Append("Content-Type: multipart/mixed; boundary=\"" + boundary + "\"\r\n\r\n");
            text.Append("--" + boundary + "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + body + "\r\n");
            foreach (AttachmentRecord attachment in attachments)
            {
                text.Append("--" + boundary + "\r\nContent-Type: " + attachment.MIMEHeader + "; name=\"" + attachment.FileName + "\"\r\nContent-Disposition: attachment; filename=\"" + attachment.FileName + "\"\r\nContent-Transfer-Encoding: base64\r\n\r\n");
                // Each file is read whole into memory. A missing file throws, and Run turns that
                // into UnknownError.
                text.Append(Convert.ToBase64String(File.ReadAllBytes(attachment.FilePath), Base64FormattingOptions.InsertLineBreaks) + "\r\n");
            }
            text.Append("--" + boundary + "--\r\n");
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        /// <summary>
        /// The text of the message; its attachments are saved as files under Attachments/(uid) in the root folder.
        /// </summary>
        private static string ParseMessage(byte[] raw, int uid, out Dictionary<string, string> headers, out List<AttachmentFetchItem> attachments)
        {
            attachments = new List<AttachmentFetchItem>();
            // The whole message is decoded as UTF-8.
            string body = ParseEntity(Encoding.UTF8.GetString(raw), out headers);
            // Accepts a quoted or unquoted boundary. For example, boundary="WELNEFEN-abc" gives
            // WELNEFEN-abc.
            Match boundary = Regex.Match(Header(headers, "content-type"), "boundary=\"?([^\";]+)\"?");
            if (!boundary.Success)
                return body;

            string text = "";
            // parts[0] is the preamble. The part that starts with "--" follows the closing
            // delimiter and ends the loop.
            string[] parts = body.Split(new[] { "--" + boundary.Groups[1].Value }, StringSplitOptions.None);
            for (int i = 1; i < parts.Length && !parts[i].StartsWith("--"); i++)
            {
                Dictionary<string, string> partHeaders;
                string content = ParseEntity(parts[i].TrimStart('\r', '\n'), out partHeaders);
                string contentType = Header(partHeaders, "content-type");
                Match name = Regex.Match(Header(partHeaders, "content-disposition") + ";" + contentType, "name=\"?([^\";]+)\"?");
                // Unnamed text/plain parts are joined into the text. Every other part is saved as
                // a file.
                if (!name.Success && contentType.StartsWith("text/plain"))
                {
                    text += content.TrimEnd('\r', '\n');
                    continue;
                }

                // Only the last path segment of the given name is kept, so the file stays in
                // folder. Unnamed parts become "attachment(i)".
                string fileName = Path.GetFileName(name.Success ? name.Groups[1].Value : "attachment" + i);
                string folder = Path.Combine(GlobalConstants.WELNEFENRootFolder.Path, "Attachments", uid.ToString());
                Directory.CreateDirectory(folder);
                // Base64 parts are decoded. Any other transfer encoding is stored as the UTF-8
                // bytes of the text.
                byte[] data = Header(partHeaders, "content-transfer-encoding").ToLowerInvariant() == "base64" ? Convert.FromBase64String(content) : Encoding.UTF8.GetBytes(content.TrimEnd('\r', '\n'));
                File.WriteAllBytes(Path.Combine(folder, fileName), data);
                // The MIME type is stored without its parameters.
                attachments.Add(new AttachmentFetchItem { m_attachmentID = uid + "." + i, m_fileName = fileName, m_fileFullyQualifiedPath = Path.Combine(folder, fileName), m_mimeType = contentType.Split(';')[0].Trim(), m_size = data.Length });
            }
            return text;
        }

        private static string ParseEntity(string entity, out Dictionary<string, string> headers)
        {
            headers = new Dictionary<string, string>();
            // The headers end at the first blank line. Without one, the whole entity is headers
            // and the body is empty.
            int end = entity.IndexOf("\r\n\r\n");
            string head = end < 0 ? entity : entity.Substring(0, end);
            // Splits only on line breaks not followed by a space or tab, so folded lines stay with
            // their field.
            foreach (string field in Regex.Split(head, "\r\n(?![ \t])"))
            {
                int colon = field.IndexOf(':');
                // Names are lowercased. A later duplicate header overwrites an earlier one.
                if (colon > 0)
                    headers[field.Substring(0, colon).Trim().ToLowerInvariant()] = Regex.Replace(field.Substring(colon + 1), "\r\n[ \t]+", " ").Trim();
            }
            return end < 0 ? "" : entity.Substring(end + 4);
        }

        private static string Header(Dictionary<string, string> headers, string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : "";
        }

        #endregion
    }
}
