using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Notifications;
using WELNEFEN.Global.Common.RTComponent;
using WELNEFEN.Global.Log;
using WELNEFEN.Library.Store.Factory;
using WELNEFEN.Library.StoreInterface;
using WELNEFEN.Ott.Client;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using Windows.Foundation.Collections;
using Windows.Networking.PushNotifications;
using Windows.System.Threading;
using Windows.UI.Core;

namespace App.SyncBackgroundTask2
{
    /// <summary>
    /// Push-triggered task. When it owns the named mutex it holds a deferral while the work runs on
    /// the thread pool. CompleteDeferralAndCleanup ends it and can be reached from the 300 s timer,
    /// cancellation, an empty "uid" callback or the end of the OTT path.
    /// </summary>
    public sealed class SyncBackgroundWorker : IBackgroundTask
    {

        private static Logger Log = new Logger(LoggerSessionType.SYNCBACKGROUND);
        BackgroundTaskDeferral _deferral;
        /// <summary>
        /// Static, so all instances in this process share it. Only one OTT partial sync runs at a
        /// time.
        /// </summary>
        private static SemaphoreSlim _syncLock = new SemaphoreSlim(initialCount: 1);

        AppServiceConnection connection = null;


        IMessageStore MessageStoreObj;
        IVMAStore WELNEFENStoreObj;

        /// <summary>
        /// Seconds for the periodic timer below.
        /// </summary>
        const int const_maxBackgroundTaskExecutiontime = 300;

        /// <summary>
        /// A named mutex, shared with every holder of the same name.
        /// </summary>
        MutexHelper welnefenMutex = new MutexHelper("WELNEFEN_MESSAGEPLUS_MUTEX");
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            // A trigger that is not a RawNotification throws on the cast. Like any failure in Run,
            // it goes through the same cleanup as an OS cancellation.
            try
            {
                //The Content of the Push Notification
                RawNotification rawNotification = (RawNotification)taskInstance.TriggerDetails;
                Log.LogMessage("SyncBackgroundTask => Push notification content =" + rawNotification.Content, LoggerType.TRACE);

                bool welnefenVMutexexists = false;
                // Wait(0) does not block. True means the mutex was taken here, and an abandoned
                // mutex counts as taken.
                try
                {
                    welnefenMutex.CreateMutex();
                    welnefenVMutexexists = welnefenMutex.Wait(0);
                }
                catch (AbandonedMutexException e) { welnefenVMutexexists = true; }

                // The work starts only when the mutex was free. It is released straight away, so
                // the background work does not hold it.
                if (welnefenVMutexexists == true)
                {
                    // We don't want to use Message+ Mutex in background agent
                    welnefenMutex.ReleaseMutex();

                    Log.LogMessage("SyncBackgroundTask => Message+ is in background. Get deferral", LoggerType.TRACE);
                    // The deferral keeps the task alive after Run returns, because the work
                    // continues on the thread-pool tasks started below.
                    _deferral = taskInstance.GetDeferral();
                    taskInstance.Canceled += this.taskInstance_Canceled;

                    //Setup ThreadPoolTimer to monitor if backgroundtask is about to timeout

                    // Period time set to lesser than cancel time set in the OS. This is be done to ensure that cancelation
                    // is not initiated from the OS, in turn allowing us clean our resources. The same action will be done in Cancelation Async event.

                    ThreadPoolTimer PeriodicTimer = ThreadPoolTimer.CreatePeriodicTimer((t) =>
                    {
                        // t.Cancel stops later periods, so the timer cleans up at most once, 300 s
                        // after start.
                        Log.LogMessage("SyncBackgroundTask - Ending the Background task as 300 secs timer has expired", LoggerType.TRACE);
                        t.Cancel();
                        CompleteDeferralAndCleanup();
                    }, TimeSpan.FromSeconds(const_maxBackgroundTaskExecutiontime));

                    // Check the push notification content
                    if (rawNotification.Content.Contains("<data.uid>Unknown for ott</data.uid>"))
                    {
                        // The match is the exact, case-sensitive substring "<data.uid>Unknown for
                        // ott</data.uid>".
                        Log.LogMessage("SyncBackgroundTask task - Call ProcessOTTNotification", LoggerType.TRACE);
                        // Not awaited: Run returns at once. The called methods catch and log their
                        // own exceptions.
                        Task t = Task.Factory.StartNew(async () => await ProcessOTTNotification());
                    }
                    else
                    {
                        Log.LogMessage("SyncBackgroundTask task - Call ProcessXUpdate", LoggerType.TRACE);
                        // XUpdate is part of the push notification
                        Task t = Task.Factory.StartNew(async () => await ProcessXUpdate());
                    }
                }
                else if (_deferral != null)
                {
                    // _deferral is set only by the branch above on this same instance. A fresh
                    // instance skips this branch.
                    Log.LogMessage("Message+ is in foreground. Call deferral complete", LoggerType.TRACE);
                    //If Background task is still working, complete the deferral
                    CompleteDeferralAndCleanup();
                }
            }
            catch (Exception ex)
            {
                #region Exception catching
                Log.LogMessage(ex);
                taskInstance_Canceled(taskInstance, BackgroundTaskCancellationReason.Abort);
                #endregion
            }
            Log.LogMessage("SyncBackgroundTask ended", LoggerType.TRACE);
        }


        /// <summary>
        /// Disposes the mutex first. The finally completes the deferral even if Dispose throws, and
        /// ?. covers runs that took no deferral.
        /// </summary>
        private void CompleteDeferralAndCleanup()
        {
            try
            {
                // make sure you release the welnefenMutex
                welnefenMutex.Dispose();
            }
            finally
            {
                _deferral?.Complete();
            }
        }

        /// <summary>
        ///  This task will perform the XUpdate and send the NotifyNewMessage 
        ///  to the foreground task
        /// </summary>
        /// <returns></returns>
        private async Task ProcessXUpdate()
        {
            try
            {
                // Connection failures are logged here, not thrown.
                await ConnectToService();

                // Send the background app the InitializeAppService command

                var message = new ValueSet();
                // InitAppService goes first with the MDN, the login token and a fixed server
                // messages.example on port 993 (an int). ProcessXUpdate is sent only when the
                // service accepted it.
                message.Add("Command", "InitAppService");
                string mdn = UserSettingsImpl.MDN;
                string lToken = UserSettingsImpl.LoginToken;
                message.Add("MDN", mdn);
                message.Add("LOGIN_TOKEN", lToken);
                message.Add("SERVER_URL", "messages.example");
                message.Add("SERVER_PORT", 993);

                AppServiceResponse resp = await connection.SendMessageAsync(message);

                if (resp.Status != AppServiceResponseStatus.Success)
                {
                    Log.LogMessage("Failed to send InitAppService message to AppService", LoggerType.ERROR);
                    return;
                }

                message = new ValueSet();
                message.Add("Command", "ProcessXUpdate");

                resp = await connection.SendMessageAsync(message);
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }

        /// <summary>
        ///  This task will connect to appservice provider full-trust process
        /// </summary>
        /// <returns></returns>
        private async Task ConnectToService()
        {
            try
            {
                //If connection not initialized
                if (connection == null)
                {
                    // The app service name must match the registered
                    // "Dalradex-MessagePlus-SyncAppService". PackageFamilyName picks the package
                    // that hosts it.
                    connection = new AppServiceConnection
                    {
                        AppServiceName = "Dalradex-MessagePlus-SyncAppService",
                        PackageFamilyName = "DalradexWireless.DalradexMessages_40sg4y5zd4vfj"
                    };
                    var status = await connection.OpenAsync();
                    // The handlers are attached only on success.
                    if (status == AppServiceConnectionStatus.Success)
                    {
                        // App Service connection is successful.
                        // Subscribe for the Service Closed event in the event the other end closes
                        connection.ServiceClosed += OnServiceClosed;

                        // Subsribe for RequestReceived
                        connection.RequestReceived += Connection_CallbackHandler;
                    }
                    else
                        Log.LogMessage("Failed to connect to the App Service", LoggerType.ERROR);
                }
            }
            catch (Exception e)
            {
                Log.LogMessage(e);
            }
        }

        /// <summary>
        /// Handles notification events from foreground task
        /// If message contains the UID, then call displaynotification app service method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void Connection_CallbackHandler(AppServiceConnection sender, AppServiceRequestReceivedEventArgs args)
        {
            try
            {
                ValueSet message = args.Request.Message;
                if (message == null)
                    return;

                // A message without a "Command" key throws on the indexer and is logged by the
                // catch.
                if (message["Command"] as string == "NotificationCallback")
                {
                    DisplayNotifications(message);
                }
            }
            catch (Exception e)
            {
                Log.LogMessage(e);
            }
        }

        /// <summary>
        ///  This task will display toast notification on BackGroundTask.
        /// </summary>
        /// <returns></returns>
        void DisplayNotifications(ValueSet appServiceMessage)
        {
            // "uid" == "" is the end signal from the service. A non-numeric uid throws
            // FormatException in Convert.ToInt32 and is logged by the caller.
            var uid = appServiceMessage["uid"] as string;

            //If the uid is blank, xupdate and display notifications is done. Deferral complete can be called.
            if (uid == "")
            {
                Log.LogMessage("SyncBackgroundTask - Xupdate and DisplayNotifications complete. Calling Deferral complete", LoggerType.TRACE);
                CompleteDeferralAndCleanup();
                return;
            }

            List<MessageRecord> messages = new List<MessageRecord>();
            MessageRecord message = MessageQuery.GetMessageByUID(Convert.ToInt32(uid));
            // ignore the uid if it is not valid
            if (message != null && message.Id > 0 && !message.IsDeleted && message.Sender != UserSettingsImpl.MDN)
            {
                messages.Add(message);
            }

            Log.LogMessage("SyncBackgroundTask - Display Notifications", LoggerType.TRACE);

            // At most one message per callback reaches DisplayNotification.
            if (messages.Count > 0)
            {
                // Launches the notification in Action Center when the message is tapped.
                // hard coded taskWasKilled = true as the Application is in suspended state in background and there is chanse that it can be killed.
                Notifications.DisplayNotification(messages, true);
            }
        }

        /// <summary>
        /// Service connection closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private async void OnServiceClosed(AppServiceConnection sender, AppServiceClosedEventArgs args)
        {
            Log.LogMessage("AppService Closed", LoggerType.TRACE);
        }

        /// <summary>
        /// Clean up the code in background task if the task was requested to be cancelled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="reason"></param>
        private void taskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            Log.LogMessage("SyncBackground task instance cancelled. Reason:" + reason.ToString(), LoggerType.TRACE);
            CompleteDeferralAndCleanup();
        }

        /// <summary>
        /// This function process OTT push notification
        /// </summary>
        /// <returns></returns>
        private async Task ProcessOTTNotification()
        {
            bool welnefenVMutexexists = false;

            try
            {
                // If we successfully acquire the syncLock then check other conditions
                welnefenVMutexexists = _syncLock.Wait(0);
                if (!welnefenVMutexexists)
                {
                    Log.LogMessage("Background task=> Partial Sync already in process in another thread.", LoggerType.TRACE);
                }
                else
                {
                    await PerformOTTPartialSync();
                }
            }
            finally
            {
                // Releases only a lock taken here. Releasing without owning would free another
                // thread's sync.
                if (welnefenVMutexexists)
                {
                    _syncLock.Release();
                }
                Log.LogMessage("Deferral complete - OTT Partial sync done", LoggerType.TRACE);
                // Cleanup runs 2000 ms later on every path, whether the sync ran, was skipped or
                // threw.
                await Task.Delay(2000);
                CompleteDeferralAndCleanup();
            }
        }

        /// <summary>
        /// This function perform OTT Partial Sync
        /// </summary>
        /// <returns></returns>
        private async Task PerformOTTPartialSync()
        {
            try
            {
                // Nothing is synced before OTT provisioning. The deferral is still completed by
                // the caller.
                if (UserSettingsImpl.IsOTTProvisioned)
                {
                    await InitializeMessageStore();
                    VMAOTTManager vmaottmanager = null;
                    // Up to 5 attempts, each failure followed by 1000 ms, so about 5 s at most
                    // before giving up.
                    for (int i = 0; i < 5; i++)
                    {
                        vmaottmanager = VMAOTTManager.GetInstance(WELNEFENStoreObj);
                        if (vmaottmanager != null)
                            break;

                        await Task.Delay(1000);
                    }

                    if (vmaottmanager == null)
                    {
                        Log.LogMessage("Background task=> Failed to intitialize VMAOTTManager", LoggerType.TRACE);
                        return;
                    }

                    // A zero or unset begin time skips every OTT step below, including token
                    // renewal.
                    if (UserSettingsImpl.OTTFullSyncBeginTime > 0)
                    {
                        try
                        {
                            Log.LogMessage("Background task=> Load OTT Events History", LoggerType.TRACE);
                            // The partial sync needs the loaded history. The event queue below is
                            // processed either way.
                            if (vmaottmanager.LoadOTTEventsHistory())
                            {
                                Log.LogMessage("Background task=> Start OTT Partial sync", LoggerType.TRACE);
                                await vmaottmanager.PerformOTTPartialSync(true);
                                Log.LogMessage("Background task=> End OTT Partial sync", LoggerType.TRACE);
                            }
                            else
                            {
                                Log.LogMessage("Background task=> Partial Sync could not be started, since Load OTT Events History failed", LoggerType.TRACE);
                            }

                            Log.LogMessage("Background task=> ProcessMessagesEventQueue", LoggerType.TRACE);
                            vmaottmanager.ProcessMessagesEventQueue(true, true, welnefenMutex);

                            // Renewal comes last. An exception in an earlier step skips it through
                            // the catch.
                            await RenewOttToken(vmaottmanager);
                        }
                        catch (Exception ex)
                        {
                            Log.LogMessage(ex);
                        }
                    }

                    vmaottmanager = null;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                Log.LogMessage("Background task=> Error while trying to InitializeOTTClient or PerformOTTSync ...", LoggerType.ERROR);
            }
        }

        private async Task RenewOttToken(VMAOTTManager vmaottmanager)
        {
            // Renews only inside [PasswordRenewAfterTime, +35 days). FromUnixTimeMilliseconds has
            // offset zero, so its Ticks compare with UtcNow ticks. With renew-after at day 0, days
            // 0 to 34 renew and day 35 does not. A value of 0 puts the window in 1970, so no
            // renewal.
            if ((DateTime.UtcNow.Ticks >= DateTimeOffset.FromUnixTimeMilliseconds(UserSettingsImpl.PasswordRenewAfterTime).Ticks) &&
                            (DateTime.UtcNow.Ticks < DateTimeOffset.FromUnixTimeMilliseconds(UserSettingsImpl.PasswordRenewAfterTime).AddDays(35).Ticks))
            {
                var isRenewSucess = await vmaottmanager.OTTProvisioningInstance.RenewOTTToken();
                Log.LogMessage("IsRenew OTT Token Successfull - " + isRenewSucess, LoggerType.INFO);
            }
        }

        private async Task InitializeMessageStore()
        {
            try
            {
                // Initialised once per instance and reused on later calls.
                if (MessageStoreObj == null)
                {
                    Log.LogMessage("Trying to initialize MessageStore inside SyncBackground agent.", LoggerType.WARNING);

                    // When Init returns null, both store fields stay null.
                    MessageStoreFactory storeFact = await MessageStoreFactory.Init();
                    if (storeFact != null)
                    {
                        MessageStoreObj = storeFact.MessageStoreInstance;
                        WELNEFENStoreObj = storeFact.WELNEFENStoreInstance;

                        Log.LogMessage("Initialized MessageStore inside SyncBackground agent sucessfully.", LoggerType.WARNING);
                    }
                    else
                    {
                        Log.LogMessage("Initializing MessageStore inside SyncBackground agent Failed.", LoggerType.WARNING);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                Log.LogMessage("Initializing MessageStore inside SyncBackground agent Failed.", LoggerType.WARNING);
            }
        }
    }
}
