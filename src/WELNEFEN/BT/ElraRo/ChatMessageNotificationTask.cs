/*
 * Handles a chat message notification in the background. Run takes a deferral, passes the
 * triggering ChatMessage to the message store's ProcessMessageCreatedEvent, logs the bodies of
 * incoming messages, and completes the deferral in its finally block. The message store factory is
 * kept in a static field, so InitializeMessageStore builds it once per process and later runs
 * reuse it. A cancellation and the end of Run each complete the deferral and then null the field,
 * so whichever comes first releases it.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Chat;
using WELNEFEN.Global.Log;
using WELNEFEN.Library.Store.Factory;

namespace WELNEFEN.BT.ElraRo
{
    internal sealed class ChatMessageNotificationTask : IBackgroundTask
    {
        private static Logger Log = new Logger(LoggerSessionType.Chat);
        private BackgroundTaskDeferral _deferral = null;
        /// <summary>
        /// A factory that one run creates stays in this field for later runs in the same process.
        /// </summary>
        private static MessageStoreFactory _MessageStoreFactorInstance = null;

        //background task entry point
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            try
            {
                // Get a deferral so that the service app doesn't
                // shut down while processing the background task.
                Log.LogMessage("ChatMessageNotification => is triggered. Get deferral");
                _deferral = taskInstance.GetDeferral();
                taskInstance.Canceled += TaskInstance_Canceled;
                // The cast gives null for any other kind of trigger, so nothing is processed and
                // only the deferral is completed.
                ChatMessageNotificationTriggerDetails _details = taskInstance.TriggerDetails as ChatMessageNotificationTriggerDetails;
                if (_details != null)
                {
                    ChatMessage _message = _details?.ChatMessage;
                    await InitializeMessageStore();
                    if (_MessageStoreFactorInstance?.MessageStoreInstance != null)
                    {
                        bool? IsMessageProcessSuccessful = await _MessageStoreFactorInstance?.MessageStoreInstance?.ProcessMessageCreatedEvent(_message);

                        if (_message != null)
                        {
                            if (_message.IsIncoming == true)
                            {
                                Log.LogMessage("Message Recevied through Notification: " + _details.ChatMessage.Body);
                            }
                        }
                    }
                    _message = null;
                }
                _details = null;

            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                _deferral?.Complete();
                _deferral = null;
            }
        }

        private async Task InitializeMessageStore()
        {
            // Counts failed attempts; Init is tried at counts 0 through 3, so there are at most
            // four attempts with a one-second delay after each failure.
            int WaitTimeInSeconds = 0;
            if (_MessageStoreFactorInstance == null)
            {
                do
                {
                    _MessageStoreFactorInstance = await MessageStoreFactory.Init();
                    // Success needs both the factory and its WELNEFENStoreInstance; a factory
                    // without the store is retried.
                    if (_MessageStoreFactorInstance != null && _MessageStoreFactorInstance.WELNEFENStoreInstance != null)
                    {
                        break;
                    }
                    await Task.Delay(1000);
                    WaitTimeInSeconds++;
                }
                while ((WaitTimeInSeconds <= 3) && (
                    _MessageStoreFactorInstance == null || _MessageStoreFactorInstance.WELNEFENStoreInstance == null));
            }
        }

        /// <summary>
        /// Completes the deferral when the system cancels the task; nulling the field makes the
        /// null check in Run's finally skip a second Complete.
        /// </summary>
        private void TaskInstance_Canceled(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason)
        {
            try
            {
                Log.LogMessage("ChatMessageNotification task instance cancelled. Reason:" + reason.ToString());

                if (_deferral != null)
                {
                    _deferral.Complete();
                    _deferral = null;

                }

            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }
    }
}
