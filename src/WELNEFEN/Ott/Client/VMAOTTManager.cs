using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Common.Notifications;
using WELNEFEN.Global.Common.RTComponent;
using WELNEFEN.Global.Log;
using WELNEFEN.Library.StoreInterface;
using Windows.Storage;

namespace WELNEFEN.Ott.Client
{
    /// <summary>
    /// The app's client of the OTT server: the partial sync of the OTT groups' messages into the store,
    /// the OTT events of the event queue and the OTT token
    /// </summary>
    public sealed class VMAOTTManager
    {
        private static Logger Log = new Logger(LoggerSessionType.Sync);
        /// <summary>
        /// One HttpClient serves every call, so connections are reused rather than opened for each
        /// request.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        private static readonly object instanceLock = new object();
        private static VMAOTTManager instance;

        /// <summary>
        /// Counts only new events: the fetch limit grows by the events already tried in this call.
        /// </summary>
        private const int ottEventsBatchSize = 10;

        /// <summary>The OTT message ids already handled (the OTT events history)</summary>
        private readonly HashSet<string> ottEventsHistory = new HashSet<string>();

        private VMAOTTManager()
        {
            OTTProvisioningInstance = new OTTProvisioning();
        }

        public OTTProvisioning OTTProvisioningInstance { get; private set; }

        /// <summary>
        /// A null store gives null; any other store gets the one shared instance, and the store
        /// itself is not kept.
        /// </summary>
        public static VMAOTTManager GetInstance(IVMAStore welnefenStore)
        {
            if (welnefenStore == null)
                return null;

            lock (instanceLock)
            {
                if (instance == null)
                    instance = new VMAOTTManager();
                return instance;
            }
        }

        /// <summary>
        /// Loads the OTT events already handled, so that a partial sync skips them
        /// </summary>
        public bool LoadOTTEventsHistory()
        {
            try
            {
                IList<OttEventsHistoryRecord> history = OttEventsHistoryReader.GetAllOTTEventHistory();
                // The partial sync reads and adds to this set; Clear and UnionWith under one lock
                // mean a reader never sees it half loaded.
                lock (ottEventsHistory)
                {
                    ottEventsHistory.Clear();
                    ottEventsHistory.UnionWith(history.Select(e => e.Hash));
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Stores the messages of the OTT groups that came to the OTT server since the sync anchor, and moves
        /// the anchor and the groups' snapshots on. New incoming messages are shown when isNotifyNewMessages.
        /// </summary>
        public async Task<bool> PerformOTTPartialSync(bool isNotifyNewMessages)
        {
            try
            {
                // The anchor only moves after every message is stored, so a failed sync fetches
                // the same changes again and the history set skips what was stored.
                JsonNode changes = JsonNode.Parse(await ReadAsync(HttpMethod.Get, "changes?since=" + UserSettingsImpl.OTTSyncAnchor, null));
                // A repeated group id throws here, and so does a message whose group is not
                // listed; both end in the catch, with the anchor unmoved.
                Dictionary<string, JsonNode> groups = changes["groups"].AsArray().ToDictionary(g => (string)g["id"]);
                List<MessageRecord> newMessages = new List<MessageRecord>();

                foreach (JsonNode ottMessage in changes["messages"].AsArray())
                {
                    string ottMessageId = (string)ottMessage["id"];
                    lock (ottEventsHistory)
                    {
                        // Also skips an id repeated later in the same response, since each stored
                        // id is added below.
                        if (ottEventsHistory.Contains(ottMessageId))
                            continue;
                    }

                    GroupRecord group = ToGroupRecord(groups[(string)ottMessage["groupId"]]);
                    string senderProfileId = (string)ottMessage["sender"];
                    // A message from the own profile is outgoing and counts as read.
                    bool isIncoming = senderProfileId != UserSettingsImpl.ProvisionSubscriberId;
                    MessageRecord message = new MessageRecord
                    {
                        OTTMessageId = ottMessageId, ClientMessageId = (string)ottMessage["clientMessageId"], Body = (string)ottMessage["body"],
                        Sender = group.IgnoreProp_Profiles.First(p => p.OTTProfileId == senderProfileId).MDN, IsIncoming = isIncoming, IsRead = !isIncoming,
                        CreatedOn = DateTimeOffset.FromUnixTimeMilliseconds((long)ottMessage["time"]), SourceType = MessageSourceType.CloudMessage,
                        MessageType = isIncoming ? MessageType.INCOMING_OTT : MessageType.OUTGOING_OTT, StatusType = MessageStatusType.DELIVERED
                    };
                    // IsUploaded keeps UploadContents from sending these back; DownloadContents
                    // fetches them, since it skips only rows marked downloaded or without a server
                    // id.
                    List<AttachmentRecord> attachments = ottMessage["contents"].AsArray().Select(c => new AttachmentRecord
                    {
                        ServerAttachmentId = (string)c["id"], FileName = (string)c["name"], MIMEHeader = (string)c["mime"], Size = (long)c["size"], GroupId = group.OTTGroupId, IsUploaded = true
                    }).ToList();

                    // A failure stops the sync: messages stored before it stay, the anchor does
                    // not move.
                    int messageId = MessageDbOperation.TransInsertMessage(message, null, null, attachments, group);
                    if (messageId <= 0)
                    {
                        Log.LogMessage("VMAOTTManager => OTT message " + ottMessageId + " could not be stored; the partial sync stops", LoggerType.ERROR);
                        return false;
                    }

                    // A message that is new to the store: its content is fetched through the event queue
                    if (message.Id == messageId)
                    {
                        if (attachments.Count > 0)
                            EventQueueOperations.InsertEvent(new EventQueueRecord { ActionType = EventActionType.OTTContentDownload, MessageId = messageId, IsOTTChannel = true, OTTMessageId = ottMessageId, GroupId = group.OTTGroupId });
                        // Only incoming messages new to the store are counted and notified.
                        if (isIncoming)
                            newMessages.Add(message);
                    }

                    // The id enters the history only after the message is stored, so a failure
                    // before this point lets the next sync try it again.
                    OttEventsHistoryWriter.InsertOTTEventsHistory(new OttEventsHistoryRecord { Hash = ottMessageId, MessageId = messageId, OTTPayloadType = (int)message.MessageType, Time = message.CreatedOn });
                    lock (ottEventsHistory)
                    {
                        ottEventsHistory.Add(ottMessageId);
                    }
                    // Widens the group's time range: with a stored range of 10:00 to 12:00, a
                    // message at 09:30 gives 09:30 to 12:00.
                    SaveOTTSyncSnapshot(group.OTTGroupId, message.CreatedOn);
                }

                // Read after the loop; a missing anchor throws, and the stored messages stay while
                // the anchor stays as it was.
                UserSettingsImpl.OTTSyncAnchor = (long)changes["anchor"];
                Log.LogMessage("VMAOTTManager => OTT partial sync stored " + newMessages.Count + " new incoming messages", LoggerType.TRACE);

                // One notification for all new incoming messages of this sync.
                if (isNotifyNewMessages && newMessages.Count > 0)
                    Notifications.DisplayNotification(newMessages, true);
                return true;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Works the OTT events of the event queue, each once a call: a worked event leaves the queue, a failed one
        /// counts a retry. isAllEvents: batch after batch until none is left, else one batch. In the background task
        /// (isBackgroundTask) the work stops as soon as the app holds the Message+ mutex: the app in the foreground
        /// works the queue itself.
        /// </summary>
        public void ProcessMessagesEventQueue(bool isBackgroundTask, bool isAllEvents, MutexHelper welnefenMutex)
        {
            try
            {
                // Each event is worked at most once per call. A failed event stays queued and
                // comes back in later fetches, so the Where drops ids already seen. After a first
                // batch of 10 the next fetch asks for 20; any of those 10 still queued are dropped
                // and the rest are new. The loop ends when a fetch brings nothing untried.
                HashSet<int> triedEvents = new HashSet<int>();
                List<EventQueueRecord> ottEvents;
                while ((ottEvents = EventQueueQuery.GetAllOTTEvents(ottEventsBatchSize + triedEvents.Count).Where(e => triedEvents.Add(e.Id)).ToList()).Count > 0)
                {
                    foreach (EventQueueRecord ottEvent in ottEvents)
                    {
                        if (isBackgroundTask && welnefenMutex != null)
                        {
                            // Wait(0) only probes: it never blocks, and a mutex it takes is
                            // released at once, so the background task never holds it while
                            // working.
                            if (!welnefenMutex.Wait(0))
                            {
                                Log.LogMessage("VMAOTTManager => Message+ is in foreground; the OTT events are left to it", LoggerType.TRACE);
                                // The events not yet worked stay in the queue.
                                return;
                            }
                            welnefenMutex.ReleaseMutex();
                        }

                        // Blocks until this event is done, so events are worked one at a time.
                        if (ProcessOTTEvent(ottEvent).GetAwaiter().GetResult())
                            EventQueueOperations.DeleteEventFromEventId(ottEvent.Id);
                        else
                            EventQueueOperations.IncrementRetryCount(ottEvent.Id);
                    }

                    // One batch only.
                    if (!isAllEvents)
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }

        private async Task<bool> ProcessOTTEvent(EventQueueRecord ottEvent)
        {
            try
            {
                switch (ottEvent.ActionType)
                {
                    case EventActionType.MessageSend:
                    case EventActionType.MessageResend:
                        return await SendMessage(ottEvent.MessageId);
                    case EventActionType.OTTContentUpload:
                        return await UploadContents(ottEvent.MessageId);
                    case EventActionType.OTTContentDownload:
                        return await DownloadContents(ottEvent.MessageId);
                }
                // An unknown type returns false, so the event stays queued and its retry count
                // goes up.
                Log.LogMessage("VMAOTTManager => no OTT work for the event " + ottEvent.Id + " of type " + ottEvent.ActionType, LoggerType.WARNING);
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            return false;
        }

        /// <summary>
        /// Posts the message (its content first) to its OTT group; the OTT message id and the server's time go on the message
        /// </summary>
        private async Task<bool> SendMessage(int messageId)
        {
            MessageRecord message = MessageQuery.GetMessageById(messageId);
            // The contents go first so that their server ids can be listed in the request; a
            // failure leaves the event for a retry.
            if (message == null || !await UploadContents(messageId))
                return false;

            // The client id is made once and saved before the post, so a resend posts the same id
            // and the reply is matched to the message by it.
            if (string.IsNullOrEmpty(message.ClientMessageId))
            {
                message.ClientMessageId = Guid.NewGuid().ToString("N");
                MessageDbOperation.UpdateClientMessageIdByMessageId(messageId, message.ClientMessageId);
            }

            JsonObject request = new JsonObject
            {
                ["groupId"] = message.OTTGroupId, ["clientMessageId"] = message.ClientMessageId, ["body"] = message.Body,
                ["contents"] = new JsonArray(AttachmentQuery.GetAttachmentByMessageId(messageId).Select(a => (JsonNode)a.ServerAttachmentId).ToArray())
            };
            JsonNode sent = JsonNode.Parse(await ReadAsync(HttpMethod.Post, "messages", new StringContent(request.ToJsonString(), Encoding.UTF8, "application/json")));
            return MessageDbOperation.UpdateOTTMessageIdByClientMessageId(message.ClientMessageId, (string)sent["id"], DateTimeOffset.FromUnixTimeMilliseconds((long)sent["time"]));
        }

        private async Task<bool> UploadContents(int messageId)
        {
            // Each attachment is saved right after its upload, so after a failure a retry uploads
            // only the rest. Errors throw rather than return false.
            foreach (AttachmentRecord attachment in AttachmentQuery.GetAttachmentByMessageId(messageId).Where(a => !a.IsUploaded))
            {
                ByteArrayContent content = new ByteArrayContent(File.ReadAllBytes(attachment.FilePath));
                // A missing MIME type is sent as octet-stream.
                content.Headers.ContentType = new MediaTypeHeaderValue(attachment.MIMEHeader ?? "application/octet-stream");
                // A missing file name is sent as an empty name.
                JsonNode uploaded = JsonNode.Parse(await ReadAsync(HttpMethod.Post, "contents?name=" + Uri.EscapeDataString(attachment.FileName ?? ""), content));
                attachment.ServerAttachmentId = (string)uploaded["id"];
                attachment.IsUploaded = true;
                AttachmentOperations.UpdateAttachmentByAttachmentId(attachment);
            }
            return true;
        }

        private async Task<bool> DownloadContents(int messageId)
        {
            // the row is saved whole, so that its IsDownloaded mark is kept (UpdateAttachmentByAttachmentId does not write it)
            string folder = Path.Combine(ApplicationData.Current.LocalFolder.Path, "ott");
            Directory.CreateDirectory(folder);
            foreach (AttachmentRecord attachment in AttachmentQuery.GetAttachmentByMessageId(messageId).Where(a => !a.IsDownloaded && !string.IsNullOrEmpty(a.ServerAttachmentId)))
            {
                using (HttpResponseMessage response = await SendAsync(HttpMethod.Get, "contents/" + attachment.ServerAttachmentId, null))
                {
                    byte[] data = await response.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync();
                    // The server id prefix keeps names apart and GetFileName drops any folder
                    // part: id "A1" with name "Pic.JPG" gives "a1_pic.jpg".
                    attachment.FilePath = Path.Combine(folder, (attachment.ServerAttachmentId + "_" + Path.GetFileName(attachment.FileName)).ToLower());
                    File.WriteAllBytes(attachment.FilePath, data);
                    // The size comes from the bytes actually received.
                    attachment.Size = data.Length;
                    attachment.IsDownloaded = true;
                    using (EntityManager<AttachmentRecord> manager = new EntityManager<AttachmentRecord>())
                    {
                        manager.Update(attachment);
                    }
                }
            }
            return true;
        }

        private static GroupRecord ToGroupRecord(JsonNode group)
        {
            return new GroupRecord
            {
                OTTGroupId = (string)group["id"], CreatorOTTProfileId = (string)group["creator"],
                IgnoreProp_Profiles = group["profiles"].AsArray().Select(p => new ProfileRecord { OTTProfileId = (string)p["id"], MDN = (string)p["mdn"] }).ToList()
            };
        }

        /// <summary>
        /// Keeps, per OTT group, the earliest and latest time of the stored messages.
        /// </summary>
        private static void SaveOTTSyncSnapshot(string ottGroupId, DateTimeOffset messageTime)
        {
            DateTimeOffset maxTime, minTime;
            if (OTTSyncSnapshotDBQuery.GetOTTSyncSnapshot(ottGroupId, out maxTime, out minTime))
                OttSyncSnapshotDbOperations.SaveOTTSyncSnapshot(ottGroupId, messageTime > maxTime ? messageTime : maxTime, messageTime < minTime ? messageTime : minTime);
            else
                OttSyncSnapshotDbOperations.SaveOTTSyncSnapshot(ottGroupId, messageTime, messageTime);
        }

        /// <summary>
        /// A call to the OTT server (OTT API host and port of the OTT settings) as the provisioned OTT profile,
        /// with its password (the login token)
        /// </summary>
        internal static async Task<HttpResponseMessage> SendAsync(HttpMethod method, string pathAndQuery, HttpContent content)
        {
            // The scheme, host and port are read on every call, so a change of the OTT settings
            // applies to the next request.
            UriBuilder server = new UriBuilder(OttSettings.OTTIsBrokerChannelSecured ? "https" : "http", OttSettings.OTTAPIBrokerHostURI, OttSettings.OTTBrokerHostPort);
            HttpRequestMessage request = new HttpRequestMessage(method, new Uri(server.Uri, pathAndQuery)) { Content = content };
            string credentials = UserSettingsImpl.ProvisionSubscriberId + ":" + UserSettingsImpl.LoginToken;
            // Basic credentials are "subscriberId:token" in UTF-8 and base64; for instance "u:p"
            // gives "dTpw".
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
            // The caller gets the response and must dispose of it.
            return await httpClient.SendAsync(request);
        }

        private static async Task<string> ReadAsync(HttpMethod method, string pathAndQuery, HttpContent content)
        {
            using (HttpResponseMessage response = await SendAsync(method, pathAndQuery, content))
            {
                // A status outside 2xx throws HttpRequestException, which the callers' catch turns
                // into false.
                return await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
            }
        }
    }
}
