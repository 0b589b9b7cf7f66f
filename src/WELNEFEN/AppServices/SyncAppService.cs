/*
 * Hosts a background app service that a foreground client drives by sending ValueSet requests
 * keyed by "Command", and that pushes callback messages back over the same connection. Run keeps
 * the task alive with a deferral and wires RequestReceived. The client must send InitAppService
 * first, because that stores the connection used for every callback and the account and server
 * values that each sync manager and EventManager is built from. The message and account stores are
 * created lazily once and shared by every later request. Sync manager events for fetched messages,
 * attachments, conversations, auto-reply changes and XUPDATE batches become database updates and
 * callback messages such as MessageActionCallBack and NotificationCallback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.ExtendedExecution;
using Windows.ApplicationModel.AppService;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Globalization;
using Windows.Storage;
using Windows.UI.Notifications;
using WELNEFEN.Library.StoreInterface;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.Sync;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.Manager;
using WELNEFEN.Sync.Matching;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility.RTComponent;
using WELNEFEN.Sync.Manager;
using WELNEFEN.Global.Log;
using WELNEFEN.Library.Store.Factory;
using WELNEFEN.AppServices.Library;
using WELNEFEN.AppService.EventQueueManger;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Common.Notifications;

namespace WELNEFEN.AppServices
{
    public sealed partial class SyncAppService : IBackgroundTask, IVMAAppServices
    {
        /// <summary>
        /// Account and server values filled in by InitServerConfiguration and passed to every sync
        /// manager, SyncManager and EventManager this class creates. Until InitAppService runs they
        /// stay empty, with the port at 993.
        /// </summary>
        private string MDN = String.Empty;
        private string LOGIN_TOKEN = String.Empty;
        private string SERVER_URL = String.Empty;
        private int SERVER_PORT = 993;

        /// <summary>
        /// Both stores are set together by InitializeMessageStore on its first success and reused
        /// afterwards. They stay null if the factory returns null or throws.
        /// </summary>
        private IMessageStore MessageStoreObj = null;
        private IVMAStore WELNEFENStoreObj = null;
        /// <summary>
        /// Created once by ProcessXUPDATEHelper with the handlers below attached. ClientActivated
        /// and ClientDeActivated start and end its persistent XUPDATE session only after it exists.
        /// </summary>
        private WELNEFENSyncManagerImpl _syncXUpdateSyncMgr = null;
        private WELNEFENSyncManagerImpl _syncMgr = null;
        /// <summary>
        /// Shared EventManager created by the first SendMessage request and kept for later sends;
        /// ProcessEvents builds its own instead.
        /// </summary>
        private EventManager _EventManager = null;
        /// <summary>
        /// Held from Run until Quit completes it, which keeps the background task alive between
        /// requests.
        /// </summary>
        private BackgroundTaskDeferral _serviceDeferral = null;
        /// <summary>
        /// Connection stored by InitAppService. Every callback method sends through it, so
        /// callbacks depend on InitAppService having run first.
        /// </summary>
        private AppServiceConnection _sender = null;
        /// <summary>
        /// Read by SyncCompletedCallback: the completion toast is shown only while this is false.
        /// </summary>
        private bool _IsFullSyncDone = false;
        /// <summary>
        /// Matcher from the latest message fetch event. Each non-deleted fetch replaces it, and it
        /// is disposed when the task is cancelled.
        /// </summary>
        MessageMatching messageMatching;
        private int _count;
        /// <summary>
        /// Incremented in the finally blocks of the message and attachment fetch handlers, so it
        /// counts every such event, including failed ones.
        /// </summary>
        private int _CollectionInterval;
        /// <summary>
        /// Initial count 1, so only one HandleOnXUpdate waits on a UID batch at a time; later
        /// batches block on Wait until Release.
        /// </summary>
        SemaphoreSlim _uidListLock = new SemaphoreSlim(1);


        /// <summary>
        /// Exposed through IVMAAppServices so _DelegateWELNEFENErrors can send through the
        /// connection of whichever service instance it is handed.
        /// </summary>
        public AppServiceConnection WELNEFENAppServiceConnection { get { return _sender; } private set { _sender = value; } }

        public SyncAppService()
        {
        }

        /// <summary>
        /// Entry point for BackgroundTask
        /// </summary>
        /// <param name="taskInstance"></param>
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            try
            {
                // Support cancellation 
                taskInstance.Canceled += TaskInstance_Canceled;

                // Make sure the background task doesn't get terminated early by running async code
                _serviceDeferral = taskInstance.GetDeferral();

                // Get the AppService trigger from the Background Task and hook up a handler for the 
                // RequestReceived event. This will get called when the foreground app sends a message.
                AppServiceTriggerDetails appService = taskInstance.TriggerDetails as AppServiceTriggerDetails;
                // Only a connection opened under the expected service name gets the request
                // handler. Any other trigger still holds the deferral taken above but handles no
                // requests.
                if (appService != null && appService.Name == "Dalradex-MessagePlus-SyncAppService")
                {
                    AppServiceConnection conn = appService.AppServiceConnection;
                    conn.RequestReceived += AppServiceConnection_RequestReceived;
                }
            }
            catch (Exception ex)
            {
                //On exception complete the deferral to release the underlying message queue
                //This causes the remote process to get an error response on the Message we
                //sent for sync b'coz it does not get the AppServiceResponse back. Ideally it should get "Failure:Exception generated"
                _serviceDeferral?.Complete();
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        public event EventHandler<XTypeEventArgs> OnXType;


        /// <summary>
        /// Dispatches one client request by its "Command" entry. It is async void because it is an
        /// event handler, so every failure must be caught here. A per-request deferral keeps the
        /// request open across awaits, and the finally completes it even on error. Commands not
        /// listed fall through and get no response.
        /// </summary>
        private async void AppServiceConnection_RequestReceived(AppServiceConnection sender, AppServiceRequestReceivedEventArgs args)
        {
            // Declared before the try so finally can complete it; the ?. covers a failure before
            // it is set.
            AppServiceDeferral messageDeferral = null;
            try
            {

                // Get a deferral because we use an awaitable API below to respond to the message
                // and we don't want this call to get cancelled while we are waiting.
                messageDeferral = args.GetDeferral();

                var message = args.Request.Message;
                // A non-string value gives null through as, which matches no case.
                var command = message["Command"] as string;

                switch (command)
                {
                    case "InitAppService":
                        {
                            AppServiceLogger.Log.LogMessage("AppService => InitAppService message recieved");
                            // The connection must be stored before anything else, since every
                            // later callback is sent through it.
                            WELNEFENAppServiceConnection = sender;
                            // InitServerConfiguration logs its own exceptions, so true means the
                            // provisioning and access checks passed, not that every setting was
                            // read.
                            var isInitDone = InitAppService(args);
                            // Runs even when init returned false, so the stores are ready for
                            // later requests.
                            await InitializeMessageStore();
                            var valueSet = new ValueSet();
                            valueSet.Add("Result", isInitDone);
                            await args.Request.SendResponseAsync(valueSet);
                        }
                        break;
                    case "PerformSync":
                        {
                            AppServiceLogger.Log.LogMessage("AppService => PerformSync message recieved");
                            // PerformSync only starts PerformSyncHelper on a task, so Result 1
                            // acknowledges the start, not the outcome.
                            PerformSync(args);
                            var valueSet = new ValueSet();
                            valueSet.Add("Result", 1);
                            var resp = await args.Request.SendResponseAsync(valueSet);
                        }
                        break;
                    case "PerformSyncBlocking":
                        {
                            AppServiceLogger.Log.LogMessage("AppService => PerformSync message recieved");
                            // Unlike PerformSync, the response waits for PerformSyncBlocking and
                            // carries its return value.
                            var rs = PerformSyncBlocking();
                            var valueSet = new ValueSet();
                            valueSet.Add("Result", rs);
                            var resp = await args.Request.SendResponseAsync(valueSet);
                        }
                        break;
                    case "ProcessXUpdate":
                        {
                            AppServiceLogger.Log.LogMessage("AppService => ProcessXUpdate message recieved");
                            var valueSet = new ValueSet();
                            // Runs XUPDATE handling on this request and returns its int result, or
                            // the Error value if it threw.
                            int result = ProcessXUPDATEHelper();
                            valueSet.Add("Result", result);
                            var resp = await args.Request.SendResponseAsync(valueSet);
                        }
                        break;
                    case "ProcessEvents":
                        AppServiceLogger.Log.LogMessage("AppService => ProcessEvents message recieved");
                        // ProcessEvents is async void and gets null args, so this command is not
                        // answered and the handler does not wait for the queue work to finish.
                        ProcessEvents(null);
                        break;
                    case "ClientActivated":
                        AppServiceLogger.Log.LogMessage("AppService => ClientActivated message recieved");
                        // Both managers are created lazily by other commands. If no request has
                        // created a manager yet, activation does nothing for it.
                        if (_EventManager != null)
                        {
                            _EventManager.StartPersistSendSession();
                        }
                        if (_syncXUpdateSyncMgr != null)
                        {
                            _syncXUpdateSyncMgr.StartPersistXUpdateSession();
                        }

                        break;
                    case "ClientDeActivated":
                        AppServiceLogger.Log.LogMessage("AppService => ClientDeactivated message recieved");
                        if (_EventManager != null)
                        {
                            _EventManager.StopPersistSendSession();
                        }
                        if (_syncXUpdateSyncMgr != null)
                        {
                            _syncXUpdateSyncMgr.EndPersistXUpdateSession();
                        }
                        break;
                    case "SendMessage":
                        AppServiceLogger.Log.LogMessage("AppService => SendMessage message recieved");
                        // SendMessage answers the request itself in its finally block.
                        await SendMessage(args);
                        break;
                    case "PerformMessageMatching":
                        AppServiceLogger.Log.LogMessage("AppService => PerformMessageMatching message recieved");
                        // Not awaited because PerformMessageMatching is async void; it answers the
                        // request itself once matching ends.
                        this.PerformMessageMatching(args);
                        break;
                    case "Quit":
                        AppServiceLogger.Log.LogMessage("AppService => Quit message recieved");
                        // Quit sends no response; it ends the whole background task.
                        Quit(args);
                        break;
                    case "CheckHeartBeat":
                        {
                            AppServiceLogger.Log.LogMessage("AppService => CheckHeartBeat message recieved");
                            var valueSet = new ValueSet();
                            // Fixed reply so the client can confirm the service process is
                            // responsive.
                            valueSet.Add("Result", "Alive And Well");
                            var resp = await args.Request.SendResponseAsync(valueSet);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
            finally
            {
                messageDeferral?.Complete();
            }

        }

        /// <summary>
        /// Returns false without reading any settings when the user settings flag that provisioning
        /// is required or access is violated. Otherwise it copies the server configuration from the
        /// request and returns true. An exception outside InitServerConfiguration also yields
        /// false.
        /// </summary>
        private bool InitAppService(AppServiceRequestReceivedEventArgs args)
        {
            bool isInitDone = false;
            try
            {
                if ((WELNEFEN.DB.Manager.Helper.UserSettingsImpl.IsProvisionRequired) || (WELNEFEN.DB.Manager.Helper.UserSettingsImpl.IsAccessVoilated))
                {
                    return false;
                }

                InitServerConfiguration(args);

                isInitDone = true;
            }
            catch (Exception ex)
            {
                isInitDone = false;
                AppServiceLogger.Log.LogMessage(ex);
            }

            return isInitDone;
        }

        /// <summary>
        /// Fire-and-forget: the task is neither stored nor awaited, so the caller learns nothing of
        /// its outcome here.
        /// </summary>
        private void PerformSync(AppServiceRequestReceivedEventArgs args)
        {
            Task.Factory.StartNew(() => PerformSyncHelper());
        }

        /// <summary>
        /// Runs ProcessXUPDATEHelper on a task and discards its result. Exceptions are logged
        /// inside the task, so the returned Task completes normally.
        /// </summary>
        private Task ProcessXUpdateAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    ProcessXUPDATEHelper();
                }
                catch (Exception ex)
                {
                    AppServiceLogger.Log.LogMessage(ex);
                }
            });
        }

        /// <summary>
        /// Creates the XUPDATE sync manager on the first call, using the account values current at
        /// that moment, and reuses it afterwards, so later InitAppService changes do not reach it.
        /// Returns ProcessXUPDATE's result, or EventQueueErrorType.Error as an int when anything
        /// throws.
        /// </summary>
        private int ProcessXUPDATEHelper()
        {
            var result = 0;
            try
            {
                if (_syncXUpdateSyncMgr == null)
                {
                    // Handlers are attached only here, and the manager is never recreated, so they
                    // are never attached twice.
                    _syncXUpdateSyncMgr = new WELNEFENSyncManagerImpl(SERVER_URL, SERVER_PORT, MDN, LOGIN_TOKEN);
                    _syncXUpdateSyncMgr.MessageFetchEvent += SyncMgr_MessageFetchEvent;
                    _syncXUpdateSyncMgr.ConversationFetchEvent += SyncMgr_ConversationFetchEvent;
                    _syncXUpdateSyncMgr.AttachmentFetchEvent += SyncMgr_AttachmentFetchEvent;
                    _syncXUpdateSyncMgr.AutoReplyChangedEvent += SyncMgr_AutoReplyChangedEvent;
                    _syncXUpdateSyncMgr.OnXUpdateEvent += SyncXUpdateSyncMgr_OnXUpdateEvent;

                    // The persistent session starts here only on creation; later restarts come
                    // from ClientActivated.
                    _syncXUpdateSyncMgr.StartPersistXUpdateSession();
                }
                result = _syncXUpdateSyncMgr.ProcessXUPDATE();

            }
            catch (Exception ex)
            {
                result = (int)EventQueueErrorType.Error;
                AppServiceLogger.Log.LogMessage(ex);
            }

            return result;
        }

        /// <summary>
        /// Builds a fresh EventManager for each call instead of using the shared _EventManager. It
        /// starts queue processing without awaiting it, so result stays 0 unless store setup or
        /// construction throws. A response is sent only when args is not null, and the
        /// ProcessEvents case in the dispatcher passes null.
        /// </summary>
        private async void ProcessEvents(AppServiceRequestReceivedEventArgs args)
        {
            int result = 0;
            try
            {
                await InitializeMessageStore();
                new EventManager(this, SERVER_URL, SERVER_PORT, MDN, LOGIN_TOKEN, MessageStoreObj, WELNEFENStoreObj).ProcessEventQueueAsync();
            }
            catch (Exception ex)
            {
                result = (int)EventQueueErrorType.Error;
                AppServiceLogger.Log.LogMessage(ex);
            }
            finally
            {
                if (args != null)
                {
                    var valueSet = new ValueSet();
                    valueSet.Add("Result", result);
                    var resp = await args.Request.SendResponseAsync(valueSet);
                }
            }
        }
        
        /// <summary>
        /// Processes one queued send event named by EventId and always answers with Result in
        /// finally. Result is 0 when the id is not positive or the message is null, the
        /// EventManager result when processing completes, or the Error value when anything throws.
        /// If the event record was found, the client also gets a MessageActionCallBack of type Sent
        /// with that record's MessageId.
        /// </summary>
        private async Task SendMessage(AppServiceRequestReceivedEventArgs args)
        {
            var valueSet = new ValueSet();
            int result = 0;
            try
            {
                var message = args.Request.Message;
                if (message != null)
                {
                    // A null value converts to 0 and takes the invalid-id branch; a non-numeric
                    // string throws and is reported as Error.
                    int eventId = Convert.ToInt32(message["EventId"]);
                    if (eventId > 0)
                    {
                        await InitializeMessageStore();
                        if (_EventManager == null)
                        {
                            // The shared manager and its persistent send session are created once;
                            // ClientDeActivated and ClientActivated can stop and restart that
                            // session afterwards.
                            _EventManager = new EventManager(this, SERVER_URL, SERVER_PORT, MDN, LOGIN_TOKEN, MessageStoreObj, WELNEFENStoreObj);
                            _EventManager.StartPersistSendSession();
                        }
                        // The record is looked up before sending, so its MessageId is available
                        // for the callback below.
                        var eventQueueItem = EventQueueQuery.GetEventById(eventId);
                        result = await _EventManager.ProcessSendMessage(eventQueueItem);
                        if (eventQueueItem != null)
                        {
                            ValueSet Msgvalues = new Windows.Foundation.Collections.ValueSet();
                            Msgvalues.Add("Command", "MessageActionCallBack");
                            Msgvalues.Add("MessageActionType", MessageActionType.Sent.ToString());
                            Msgvalues.Add("MessageId", eventQueueItem.MessageId);

                            await WELNEFENAppServiceConnection.SendMessageAsync(Msgvalues);
                            eventQueueItem = null;
                        }
                    }
                    else
                    {
                        AppServiceLogger.Log.LogMessage("Could not Process SendMessage - Invalid EventID", LoggerType.ERROR);
                    }
                }

            }
            catch (Exception ex)
            {
                result = (int)EventQueueErrorType.Error;
                AppServiceLogger.Log.LogMessage(ex);
            }
            finally
            {
                valueSet.Add("Result", result);
                var resp = await args.Request.SendResponseAsync(valueSet);
            }
        }

        /// <summary>
        /// Public members of this WinRT component return IAsyncAction, so the Task-based worker is
        /// wrapped with AsAsyncAction.
        /// </summary>
        public IAsyncAction DelegateWELNEFENErrors(IVMAAppServices sender, int welnefenServerResult, WELNEFEN.DB.Manager.Tables.EventQueueRecord eventQueueItem)
        {
            return _DelegateWELNEFENErrors(sender, welnefenServerResult, eventQueueItem).AsAsyncAction();
        }

        /// <summary>
        /// Forwards a server error for one queue item to the client as WELNEFENServerErrorCallBack
        /// with ErrorCode and MessageId. Nothing is sent for NoError, for a null sender, or while
        /// provisioning is required or access is violated. The message goes through the sender's
        /// connection, not this instance's.
        /// </summary>
        private async Task _DelegateWELNEFENErrors(IVMAAppServices sender, int welnefenServerResult, WELNEFEN.DB.Manager.Tables.EventQueueRecord eventQueueItem)
        {
            if (welnefenServerResult != (int)PerformSyncStatusType.NoError)
            {
                if (sender != null)
                {
                    if ((WELNEFEN.DB.Manager.Helper.UserSettingsImpl.IsProvisionRequired) || (WELNEFEN.DB.Manager.Helper.UserSettingsImpl.IsAccessVoilated)) return;

                    var values = new ValueSet();
                    values.Add("Command", "WELNEFENServerErrorCallBack");
                    values.Add("ErrorCode", welnefenServerResult.ToString());

                    // eventQueueItem may be null; MessageId is then stored as null while ErrorCode
                    // is still sent.
                    values.Add("MessageId", eventQueueItem?.MessageId);
                    
                    AppServiceLogger.Log.LogMessage("SyncAppServiceTask=>WELNEFENErrors: ErrorCode = " + welnefenServerResult.ToString() + " for given MessageId - " + eventQueueItem?.MessageId + " ActionType= " + eventQueueItem?.ActionType.ToString(), LoggerType.ERROR);
                    
                    // For these three result codes the callback is held back 5 seconds before
                    // sending; all other error codes are forwarded at once.
                    if ((welnefenServerResult == -2) || (welnefenServerResult == 450) || (welnefenServerResult == 459))
                    {
                        await Task.Delay(5000);
                    }
                    await sender?.WELNEFENAppServiceConnection?.SendMessageAsync(values);
                }
            }
        }

        /// <summary>
        /// Disposes and clears the client connection, then completes the service deferral, which
        /// lets the background task end. If completing the deferral throws, the exception is logged
        /// after the connection has already been released.
        /// </summary>
        private void Quit(AppServiceRequestReceivedEventArgs args)
        {
            try
            {
                if (WELNEFENAppServiceConnection != null)
                {
                    WELNEFENAppServiceConnection.Dispose();
                    WELNEFENAppServiceConnection = null;
                }
                    
                _serviceDeferral.Complete();
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Runs matching for the message Id in the request with a fresh MessageMatching. It answers
        /// Result true only when matching finished without throwing. A missing or empty Id answers
        /// false without touching the stores. The MessageMatchingPerformed handler is attached only
        /// for this run and removed in finally, so the matcher keeps no link back to this service.
        /// </summary>
        private async void PerformMessageMatching(AppServiceRequestReceivedEventArgs args)
        {
            var valueSet = new ValueSet();
            bool isMessageMatchingSuccess = false;
            MessageMatching _messageMatching = null;
            try
            {
                var message = args.Request.Message;
                if (message != null)
                {
                    // A non-string Id gives null and is treated like a missing one.
                    var id = message["Id"] as string;
                    if (!string.IsNullOrEmpty(id))
                    {
                        await InitializeMessageStore();
                        _messageMatching = new MessageMatching(MessageStoreObj);
                        _messageMatching.MessageMatchingPerformed += MessageMatching_MessageMatchingPerformed;
                        await _messageMatching.PerformMatchingFromChatNotificationThread(id);

                        isMessageMatchingSuccess = true;
                    }
                }

            }
            catch (Exception ex)
            {
                isMessageMatchingSuccess = false;
                AppServiceLogger.Log.LogMessage(ex);
            }
            finally
            {
                if (_messageMatching != null)
                    _messageMatching.MessageMatchingPerformed -= MessageMatching_MessageMatchingPerformed;

                valueSet.Add("Result", isMessageMatchingSuccess);
                var resp = await args.Request.SendResponseAsync(valueSet);
            }
        }

        /// <summary>
        /// On cancellation, only the matcher from the last message fetch is disposed, and the
        /// reason is logged. Matchers made by PerformMessageMatching are local and are not reached
        /// here.
        /// </summary>
        private void TaskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            if (messageMatching != null)
            {
                messageMatching.Dispose();
            }
            AppServiceLogger.Log.LogMessage(reason.ToString());

        }

        /// <summary>
        /// Relays a matching result to the client and drops results of type None. MessageId fills
        /// both the UID and MessageId entries.
        /// </summary>
        private async void MessageMatching_MessageMatchingPerformed(MessageMatching sender, MessageMatchingEventArgs e)
        {
            if (e.messageActionType != MessageActionType.None)
            {
                try
                {
                    AppServiceLogger.Log.LogMessage("MessageMatching_MessageMatchingPerformed Event");

                    ValueSet values = new Windows.Foundation.Collections.ValueSet();
                    values.Add("Command", "MessageActionCallBack");
                    values.Add("MessageActionType", e.messageActionType.ToString());
                    values.Add("UID", e.MessageId);
                    values.Add("MessageId", e.MessageId);

                    await WELNEFENAppServiceConnection.SendMessageAsync(values);
                }
                catch (Exception ex)
                {
                    AppServiceLogger.Log.LogMessage(ex);
                }
            }
        }

        /// <summary>
        /// Reports a sync result to the client unless it is PerformSyncInProgress, which is ignored
        /// so only final results go out. On Success a toast is shown only while _IsFullSyncDone is
        /// false. The callback itself is sent for every value other than in-progress.
        /// </summary>
        private async Task SyncCompletedCallback(int result)
        {
            try
            {
                if (result == (int)PerformSyncStatusType.PerformSyncInProgress)
                    return;

                AppServiceLogger.Log.LogMessage("SyncCompletedCallback");

                var valueSet = new ValueSet();
                valueSet.Add("Command", "SyncCompletedCallback");
                valueSet.Add("Result", result);

                //Show_Notification for Sync Completed
                if (result == (int)EventQueueErrorType.Success)
                {
                    if (!_IsFullSyncDone)
                    {
                        Notifications.ShowToast1("Sync Completed !");
                    }
                }
                await WELNEFENAppServiceConnection.SendMessageAsync(valueSet);
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Applies the flags of one fetched message, tells the client, then runs matching. Deleted
        /// wins over seen: with both set, the message is marked deleted, the callback says Deleted,
        /// and matching is skipped. A message with neither flag gets no action callback but still
        /// goes through invite handling and matching.
        /// </summary>
        private async void SyncMgr_MessageFetchEvent(object sender, MessageFetchEventArgs e)
        {
            try
            {
                // Ensures MessageStoreObj exists before a matcher is built from it below.
                await InitializeMessageStore();

                AppServiceLogger.Log.LogMessage("SyncMgr_MessageFetchEvent() Called for UID: " + e.m_uid);

                var type = MessageActionType.None;

                if (e.m_flagDeleted)
                {
                    type = MessageActionType.Deleted;
                    MessageDbOperation.MarkAsDeleteByUID(e.m_uid);

                    //If we fetched deleted message then we can remove the same from events queue too.
                    if (e.m_eventID > 0)
                    {
                        EventQueueOperations.DeleteEventFromEventId(e.m_eventID);
                        AppServiceLogger.Log.LogMessage("Removing Message fetch event from EventQueue. ID=" + e.m_eventID);
                    }
                }
                else if (e.m_flagSeen)
                {
                    type = MessageActionType.Read;
                    MessageDbOperation.MarkAsReadByUID(e.m_uid);
                }


                if (e.m_flagSeen || e.m_flagDeleted)
                {
                    var values = new ValueSet();
                    values.Add("Command", "MessageActionCallBack");
                    values.Add("MessageActionType", type.ToString());
                    values.Add("UID", e.m_uid);
                    await WELNEFENAppServiceConnection.SendMessageAsync(values);
                }


                if (!e.m_flagDeleted)
                {
                    updateGroupMessagingInviteStatus(e);
                    // Fire MessageMatcing Thread
                    messageMatching = new MessageMatching(MessageStoreObj);
                    messageMatching.MessageMatchingPerformed += MessageMatching_MessageMatchingPerformed;
                    // Awaited so the finally below detaches the handler only after matching ends.
                    await messageMatching.PerformMatchingFromWELNEFENThread(e);

                }
                // A notification goes out only for UIDs inside the latest XUPDATE batch range.
                // Example: a batch of 101, 103 and 105 sets the range 101 to 105, so UID 104
                // raises NotificationCallback and UID 99 does not. Before any batch both bounds
                // are 0, so only UID 0 matches. A non-numeric UID throws here and is logged.
                var currentuid = Convert.ToInt32(e.m_uid);
                if (currentuid >= lowestUIDInBatch && currentuid <= highestUIDInBatch)
                    RaiseNotificationCallback(e.m_uid);

            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
            finally
            {
                // Runs even after an exception, so every fetch event is counted.
                _CollectionInterval = _CollectionInterval + 1;
                if (messageMatching != null)
                    messageMatching.MessageMatchingPerformed -= MessageMatching_MessageMatchingPerformed;

                // Clearing here means the event args carry no attachment data once handling ends;
                // the delivery report list is emptied but kept.
                if (e.m_attachments != null)
                {
                    e.m_attachments.Clear();
                    e.m_attachments = null;
                }
                if (e.m_deliveryReport != null)
                {
                    e.m_deliveryReport.Clear();
                }
            }
        }

        /// <summary>
        /// Marks a group messaging invite as REJECTED for the single recipient of a message
        /// containing the fixed invite text. Messages with no text, without that text, or with
        /// other than exactly one recipient are ignored. The recipient is normalised as a US
        /// number. An existing record is updated only if it is not already REJECTED, and if none
        /// exists a new REJECTED record is inserted.
        /// </summary>
        private static void updateGroupMessagingInviteStatus(MessageFetchEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(e.m_messageText))
                {
                    if (e.m_messageText.Contains("Let's switch to Message+. Download: http://download.example/dl"))
                    {
                        if (e.m_toAddrs != null && e.m_toAddrs.Count == 1)
                        {
                            var mdn = e.m_toAddrs[0];
                            List<String> toAddrs = new List<string>();
                            toAddrs.Add(mdn);
                            mdn = ComponentUtility.ParsePhoneNumbers(toAddrs, "US").FirstOrDefault();

                            var grpMsgInvite = GroupMessagingInviteDbQuery.GetGroupMessagingInviteByMDN(mdn).FirstOrDefault();
                            if (grpMsgInvite != null)
                            {
                                if (grpMsgInvite.ActionType != GroupMessagingInviteActionType.REJECTED)
                                {
                                    grpMsgInvite.put_ActionType(GroupMessagingInviteActionType.REJECTED);
                                    GroupMessagingInviteDbOperations.UpdateGroupMessagingInviteByMDN(GroupMessagingInviteActionType.REJECTED, grpMsgInvite.MDN);
                                }
                            }
                            else
                            {
                                grpMsgInvite = new GroupMessagingInviteRecord();
                                grpMsgInvite.put_MDN(mdn);
                                grpMsgInvite.put_ActionType(GroupMessagingInviteActionType.REJECTED);
                                GroupMessagingInviteDbOperations.InsertGroupMessagingInvite(grpMsgInvite);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Forwards a conversation summary to the client as ConversationFetchCallBack; no database
        /// work is done here.
        /// </summary>
        private async void SyncMgr_ConversationFetchEvent(object sender, FetchConversationEventArgs e)
        {
            try
            {
                AppServiceLogger.Log.LogMessage("FetchConversationEvent");
                var values = new ValueSet();
                values.Add("Command", "ConversationFetchCallBack");
                values.Add("ConversationID", e.conversationID);
                values.Add("HighestUID", e.highestUid);
                values.Add("UnreadCount", e.unreadCount);

                await WELNEFENAppServiceConnection.SendMessageAsync(values);
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Stores the files from one attachment fetch against the message's attachment rows and
        /// settles the matching queue event. Fetched attachments are paired with stored rows by
        /// position, so row i is taken to describe fetched attachment i. With no fetched
        /// attachments the event is simply removed. With an empty UID nothing is done apart from
        /// the finally cleanup.
        /// </summary>
        private async void SyncMgr_AttachmentFetchEvent(object sender, AttachmentFetchEventArgs e)
        {
            try
            {
                AppServiceLogger.Log.LogMessage("AttachmentFetchEvent() => Called for UID: " + e.m_uid);

                MessageActionType type = MessageActionType.AttachmentSaved;
                var IsDataSaved = false;
                var IsSaveFailed = false;
                if (e.m_attachments != null && e.m_attachments.Count > 0)
                {
                    if (!String.IsNullOrEmpty(e.m_uid))
                    {
                        // A UID missing from the message table increments the event's retry count
                        // instead of removing the event, and no callback is sent.
                        var message = MessageQuery.GetMessageByUID(Convert.ToInt32(e.m_uid));
                        if (message != null)
                        {
                            var attachments = AttachmentQuery.GetAttachmentByMessageId(message.Id);
                            if (attachments != null)
                            {
                                for (int i = 0; i < e.m_attachments.Count; i++)
                                {
                                    if (e.m_attachments != null)
                                    {
                                        try
                                        {
                                            var attachment = new AttachmentRecord();
                                            attachment.put_Id(attachments[i].Id);
                                            attachment.put_FileName(e.m_attachments[i].m_fileName);
                                            attachment.put_FilePath(e.m_attachments[i].m_fileFullyQualifiedPath);
                                            attachment.put_MIMEHeader(e.m_attachments[i].m_mimeType);
                                            attachment.put_AttachmentType(MIMEAssistant.GetMessageAttachmentType(e.m_attachments[i].m_mimeType));
                                            // Contact attachments are checked in the VCard folder
                                            // to decide whether they carry a location, and the
                                            // type becomes Location or VCard accordingly.
                                            if (attachment.AttachmentType == AttachmentType.Contact)
                                            {
                                                StorageFolder folder = await WELNEFEN.Global.Utility.GlobalConstants.WELNEFENRootFolder.CreateFolderAsync("VCard", CreationCollisionOption.OpenIfExists);
                                                attachment.put_IsLocation(await VCardUtility.IsDalradexeLocationVCard(e.m_attachments[i].m_fileName, folder));

                                                if (attachment.IsLocation) { attachment.put_AttachmentType(AttachmentType.Location); }
                                                else { attachment.put_AttachmentType(AttachmentType.VCard); }
                                            }
                                            attachment.put_ServerAttachmentId(e.m_attachments[i].m_attachmentID);
                                            attachment.put_Size(e.m_attachments[i].m_size);
                                            attachment.put_GroupId(e.m_attachments[i].m_attachmentID);


                                            // Chooses how to store each file. An unsaved stored
                                            // row whose GroupId equals the fetched id is updated.
                                            // An unsaved row with a different non-null GroupId
                                            // gets a new row inserted. A null GroupId updates the
                                            // row but keeps its stored file name and path. Any
                                            // other case, such as an already saved row, counts as
                                            // saved without writing.
                                            if ((e.m_attachments[i] != null) && (attachments[i].IsSaved == false) && (attachments[i].GroupId == e.m_attachments[i].m_attachmentID))
                                            {
                                                attachment.put_IsSaved(true);
                                                IsDataSaved = AttachmentOperations.UpdateAttachmentByAttachmentId(attachment);
                                            }
                                            else if ((e.m_attachments[i] != null) && (attachments[i].IsSaved == false) && (attachments[i].GroupId != null))
                                            {
                                                attachment.put_IsSaved(true);
                                                IsDataSaved = AttachmentOperations.InsertAttachment(attachment);
                                            }
                                            else if((e.m_attachments[i] != null) && (attachments[i].GroupId == null))
                                            {
                                                attachment.put_IsSaved(true);
                                                attachment.put_FileName(attachments[i].FileName);
                                                attachment.put_FilePath(attachments[i].FilePath);
                                                IsDataSaved = AttachmentOperations.UpdateAttachmentByAttachmentId(attachment);
                                            }
                                            else
                                            {
                                                IsDataSaved = true;
                                            }
                                            // One failed write anywhere marks the whole fetch
                                            // failed, even though IsDataSaved only holds the last
                                            // attachment's result.
                                            IsSaveFailed |= !IsDataSaved;
                                        }
                                        catch (Exception ex)
                                        {
                                            // An exception for one attachment marks the fetch
                                            // failed, and the loop moves on to the next
                                            // attachment.
                                            IsSaveFailed = true;
                                            AppServiceLogger.Log.LogMessage(ex);
                                        }
                                    }
                                }
                            }
                            else
                                AppServiceLogger.Log.LogMessage("SyncMgr_AttachmentFetchEvent() => Error While fetching attachment in AppService.", LoggerType.ERROR);

                            // The event is removed only when it has a positive id and every write
                            // succeeded; otherwise its retry count goes up.
                            if ((e.m_eventID > 0) & (IsDataSaved == true) & !IsSaveFailed)
                            {
                                EventQueueOperations.DeleteEventFromEventId(e.m_eventID);
                                AppServiceLogger.Log.LogMessage("SyncMgr_AttachmentFetchEvent() => Remove from EventQueue after fetching message in AppService for UID: " + e.m_uid, LoggerType.ERROR);
                            }
                            else
                            {
                                EventQueueOperations.IncrementRetryCount(e.m_eventID);
                                AppServiceLogger.Log.LogMessage("SyncMgr_AttachmentFetchEvent() => Not able to Remove from EventQueue after fetching message in AppService for UID: " + e.m_uid + " due to DB or Operation error. So incrementign retry count.", LoggerType.ERROR);
                            }

                            // The client is told AttachmentSaved whether or not the writes
                            // succeeded.
                            var values = new ValueSet();
                            values.Add("Command", "MessageActionCallBack");
                            values.Add("UID", e.m_uid);
                            values.Add("MessageId", message.Id);
                            values.Add("MessageActionType", type.ToString());
                            await WELNEFENAppServiceConnection.SendMessageAsync(values);
                        }
                        else
                        {
                            EventQueueOperations.IncrementRetryCount(e.m_eventID);
                            AppServiceLogger.Log.LogMessage("SyncMgr_AttachmentFetchEvent() => Not able to Remove from EventQueue after fetching message in AppService for UID: " + e.m_uid + " due to UID not found in Message Table. So incrementign retry count.", LoggerType.ERROR);
                        }
                    }
                }
                else
                {
                    // A fetch with no attachments has nothing to store, so its queue event is
                    // removed.
                    if(e.m_eventID > 0)
                    {
                        EventQueueOperations.DeleteEventFromEventId(e.m_eventID);
                        AppServiceLogger.Log.LogMessage("Removing attachment fetch event from EventQueue. ID=" + e.m_eventID);
                    }
                }
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
            finally
            {
                // Counted in finally, so failed fetches count too.
                _CollectionInterval = _CollectionInterval + 1;
                if (e.m_attachments != null)
                {
                    e.m_attachments.Clear();
                    e.m_attachments = null;
                }
            }


        }

        /// <summary>
        /// Forwards the auto-reply change time to the client as AutoReplyChangedCallBack.
        /// </summary>
        private async void SyncMgr_AutoReplyChangedEvent(object sender, AutoReplyChangedEventArgs e)
        {
            try
            {
                AppServiceLogger.Log.LogMessage("AutoReplyChangedCallBack");
                var values = new ValueSet();
                values.Add("Command", "AutoReplyChangedCallBack");
                values.Add("AutoReplyChangedTime", e.autoReplyChangedTime);

                await WELNEFENAppServiceConnection.SendMessageAsync(values);
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Moves batch handling onto a task, so the thread raising the event is not held by the
        /// wait of up to 30 seconds in HandleOnXUpdate.
        /// </summary>
        private void SyncXUpdateSyncMgr_OnXUpdateEvent(object sender, XUpdateEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                HandleOnXUpdate(e);
            });
        }

        /// <summary>
        /// Bounds of the most recent XUPDATE batch. HandleOnXUpdate sets them, and
        /// SyncMgr_MessageFetchEvent reads them to decide which fetched UIDs raise a notification.
        /// </summary>
        int lowestUIDInBatch;
        int highestUIDInBatch;
        /// <summary>
        /// Waits, one batch at a time under _uidListLock, until the first few UIDs of an XUPDATE
        /// batch appear in the message table, then sends one NotificationCallback with an empty
        /// uid. A null or empty list skips the wait but still sends the callback, and the bounds
        /// keep their previous values.
        /// </summary>
        private void HandleOnXUpdate(XUpdateEventArgs e)
        {
            List<int> m_UIDs = new List<int>(); ;
            List<int> m_UNFetched_UIDs = new List<int>(); ;
            var count = 0;

            try
            {

                _uidListLock.Wait();

                m_UNFetched_UIDs.Clear();

                if ((e != null) && (e.uidList != null) && (e.uidList.Count() > 0))
                {
                    // Each UID string is converted to int. A non-numeric entry throws and is
                    // logged, and the lock is still released in finally.
                    m_UIDs = e.uidList.Select(x => Convert.ToInt32(x)).ToList();

                    if (m_UIDs.Count > 0)
                    {
                        highestUIDInBatch = m_UIDs.Max();
                        lowestUIDInBatch = m_UIDs.Min();
                    }

                    AppServiceLogger.Log.LogMessage("No of messages in the notification=" + m_UIDs.Count().ToString());
                    // Only the first five UIDs in list order are checked. Example: a batch of 8
                    // checks the entries at positions 0 to 4, and a batch of 3 checks all three.
                    int constUIDCheckCount = (m_UIDs.Count > 5) ? 5 : m_UIDs.Count;

                    DateTime dtStart = DateTime.Now;//optional set a timer after which exit this loop
                    // Polls every 2 seconds until all checked UIDs exist. Example: with 3 of 5
                    // found, it waits 2 seconds and checks again. The 30-second limit is tested at
                    // the top of each pass, so the last pass can run a little past it.
                    while (true)
                    {
                        if (DateTime.Now.Subtract(dtStart).TotalSeconds > 30) break;//if some issue, wait at max for 30 secs

                        count = 0;
                        for (int i = 0; i < constUIDCheckCount; i++)
                        {
                            var entry = MessageQuery.GetMessageByUID(m_UIDs[i]);
                            if (entry != null)
                                count++;
                        }

                        if (count >= constUIDCheckCount) break;
                        // A blocking wait, since this method is synchronous; it runs on the task
                        // started by SyncXUpdateSyncMgr_OnXUpdateEvent.
                        Task.Delay(2000).Wait();
                    }

                }

            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);

            }
            finally
            {
                // Released before the callback, so the next batch can start while the client is
                // notified.
                _uidListLock.Release();
                RaiseNotificationCallback("");
            }
        }

        /// <summary>
        /// Sends NotificationCallback with the given uid: a single fetched UID from the message
        /// fetch handler, or an empty string after a whole XUPDATE batch.
        /// </summary>
        private async void RaiseNotificationCallback(string uid)
        {
            try
            {
                AppServiceLogger.Log.LogMessage("NotificationCallback");
                var values = new ValueSet();
                values.Add("Command", "NotificationCallback");
                values.Add("uid", uid);

                await WELNEFENAppServiceConnection.SendMessageAsync(values);
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Builds a SyncManager from the current account values. It returns null when the
        /// constructor throws, so callers must check for null.
        /// </summary>
        private SyncManager GetSyncManager()
        {
            SyncManager syncMgr = null;

            try
            {
                syncMgr = new SyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT, true, false);
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }

            return syncMgr;
        }

        /// <summary>
        /// Copies MDN, LOGIN_TOKEN, SERVER_URL and SERVER_PORT from the init request. The MDN is
        /// trimmed to a US number-only form, and a null SERVER_PORT falls back to 993. An exception
        /// part way through is logged, leaving fields already read with their new values and the
        /// rest unchanged.
        /// </summary>
        private void InitServerConfiguration(AppServiceRequestReceivedEventArgs args)
        {
            try
            {
                var message = args.Request.Message;
                MDN = message["MDN"] as string;
                MDN = GlobalHelper.TrimPhoneNumbers(new List<string> { MDN }, TrimMDNType.NumberOnlyUS).FirstOrDefault();
                LOGIN_TOKEN = message["LOGIN_TOKEN"] as string;
                SERVER_URL = message["SERVER_URL"] as string;
                SERVER_PORT = message["SERVER_PORT"] == null ? 993 : Convert.ToInt32(message["SERVER_PORT"]);

            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Creates both stores through MessageStoreFactory on the first successful call and does
        /// nothing afterwards. A null result or an exception is logged and leaves both stores null,
        /// so the next call tries again. Callers continue either way and may get null stores.
        /// </summary>
        private async Task InitializeMessageStore()
        {
            try
            {
                if (MessageStoreObj == null)
                {
                    AppServiceLogger.Log.LogMessage("Trying to initialize MessageStore inside AppService.", LoggerType.INFO);
                    var storeObjs = await MessageStoreFactory.Init();
                    if(storeObjs != null)
                    {
                        this.MessageStoreObj = storeObjs.MessageStoreInstance;
                        this.WELNEFENStoreObj = storeObjs.WELNEFENStoreInstance;
                        AppServiceLogger.Log.LogMessage("Initialized MessageStore inside AppService sucessfully.", LoggerType.INFO);
                    }
                    else
                    {
                        AppServiceLogger.Log.LogMessage("Initializing MessageStore inside AppService Failed.", LoggerType.INFO);
                    }
                }
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
                AppServiceLogger.Log.LogMessage("Initializing MessageStore inside AppService Failed.", LoggerType.INFO);
            }
        }
    }
}
