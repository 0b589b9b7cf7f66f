using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELNEFEN.AppServices.Library;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;
using WELNEFEN.Library.StoreInterface;
using WELNEFEN.Sync.Manager;

namespace WELNEFEN.AppService.EventQueueManger
{
    /// <summary>
    /// Works the event queue through the sync manager: sends messages, fetches messages and attachments, deletes
    /// messages, removes the events that are done, counts the retries of the others and reports the server's errors;
    /// the other kinds of event stay in the queue
    /// </summary>
    public sealed class EventManager
    {
        private static Logger Log = new Logger(LoggerSessionType.BackgroundTask);
        /// <summary>
        /// Each query takes at most 50 rows, so one pass handles at most 100 events: up to 50 other
        /// events and up to 50 fetch events.
        /// </summary>
        private const int BatchSize = 50;
        /// <summary>
        /// Only these action types go through ProcessSendMessage. Any other type left in a batch is
        /// neither removed nor retried here.
        /// </summary>
        private static readonly EventActionType[] SendActionTypes = { EventActionType.MessageSend, EventActionType.MessageResend, EventActionType.DisconversationMessageSend, EventActionType.FilesTransferMessageSend, EventActionType.CustomSearchMessageSend };

        private readonly IVMAAppServices _appService;
        private readonly WELNEFENSyncManagerImpl _syncManager;

        public EventManager(IVMAAppServices appService, string serverURL, int serverPort, string mdn, string loginToken, IMessageStore messageStore, IVMAStore welnefenStore)
        {
            _appService = appService;
            _syncManager = new WELNEFENSyncManagerImpl(serverURL, serverPort, mdn, loginToken);
            // Fetch results reach the app service's handlers through this subscription. Without
            // it, FetchMessage and FetchAttachments would save nothing, and their events would
            // never be removed.
            _appService.SubscribeToFetchEvents(_syncManager);
        }

        public void StartPersistSendSession()
        {
            _syncManager.StartPersistSendSession();
        }

        public void StopPersistSendSession()
        {
            _syncManager.EndPersistSendSession();
        }

        public async Task ProcessEventQueueAsync()
        {
            try
            {
                // Other events come first, then fetch events, so sends and deletes run before
                // downloads in each pass.
                IEnumerable<EventQueueRecord> events = EventQueueQuery.GetOtherEvents(BatchSize).Concat(EventQueueQuery.GetMessageAndAttachmentFetchEvents(BatchSize));
                // The list is built once, before the first event runs. OTT channel events are
                // filtered out and stay queued untouched.
                foreach (EventQueueRecord eventQueueItem in events.Where(item => !item.IsOTTChannel).ToList())
                {
                    // the app service's handlers save what was fetched, then remove the event or count a retry
                    if (eventQueueItem.ActionType == EventActionType.AttachmentFileDownload)
                    {
                        // A false result only counts a retry here. On success, the attachment
                        // handler decides whether the event is removed.
                        if (!await Task.Run(() => _syncManager.FetchAttachments(eventQueueItem.Id, eventQueueItem.UID)))
                            EventQueueOperations.IncrementRetryCount(eventQueueItem.Id);
                    }
                    else if (eventQueueItem.ActionType == EventActionType.OTTContentDownload)
                    {
                        await Task.Run(() => Done(eventQueueItem, _syncManager.FetchMessage(eventQueueItem.Id, eventQueueItem.UID)));
                    }
                    else if (eventQueueItem.ActionType == EventActionType.RubeDelete)
                    {
                        // The event is removed only when the status is NoError. Every other status
                        // counts a retry.
                        await Task.Run(() => Done(eventQueueItem, _syncManager.DeleteMessage(eventQueueItem.UID) == (int)PerformSyncStatusType.NoError));
                    }
                    else if (SendActionTypes.Contains(eventQueueItem.ActionType))
                    {
                        await ProcessSendMessage(eventQueueItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // One exception ends the whole pass. Events not yet reached stay queued for the
                // next call.
                Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Sends the message of the event; the event is removed when the server took it
        /// </summary>
        public async Task<int> ProcessSendMessage(EventQueueRecord eventQueueItem)
        {
            // GetEventById yields null when no row has the id. The caller then gets Error, and
            // nothing is sent.
            if (eventQueueItem == null)
            {
                Log.LogMessage("ProcessSendMessage - no such event", LoggerType.ERROR);
                return (int)EventQueueErrorType.Error;
            }

            int result = await Task.Run(() => _syncManager.SendMessage(eventQueueItem.Id));
            // The event is removed or retried before the error report, so this bookkeeping does
            // not wait on the client callback.
            Done(eventQueueItem, result == (int)PerformSyncStatusType.NoError);
            if (result != (int)PerformSyncStatusType.NoError)
            {
                await _appService.DelegateWELNEFENErrors(_appService, result, eventQueueItem);
            }
            return result;
        }

        /// <summary>
        /// True removes the event from the queue; false keeps it and adds one to its retry count.
        /// </summary>
        private static void Done(EventQueueRecord eventQueueItem, bool isDone)
        {
            if (isDone)
                EventQueueOperations.DeleteEventFromEventId(eventQueueItem.Id);
            else
                EventQueueOperations.IncrementRetryCount(eventQueueItem.Id);
        }
    }
}
