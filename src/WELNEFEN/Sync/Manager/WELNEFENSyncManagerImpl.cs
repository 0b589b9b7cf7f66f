/*
 * Wraps the lower-level SyncManager behind IVMASyncManager and adds locking, retries, connectivity
 * checks and event forwarding. A full sync runs under a static named mutex and tries up to three
 * times, 30 s apart, with a fresh manager each time. XUPDATE processing runs under a second mutex
 * and drops its manager when done. Sends and typing notifications are each serialized by a static
 * semaphore and reuse a cached manager. Mark and delete calls build a throwaway manager per call.
 * Events from the inner managers are re-raised to this class's subscribers, and an auto-reply
 * change starts a background reconciliation of muted conversations with the server's list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELNEFEN.Global.Log;
using WELNEFEN.Sync;
using WELNEFEN.Sync.Library;
using System.Linq;
using System.Diagnostics;
using Windows.ApplicationModel;
using global::Windows.System.Threading;
using System.Threading;
using WELNEFEN.Global.Common.RTComponent;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Service.Data;
using WELNEFEN.DB.Manager.Helper;
using static global::WELNEFEN.Global.Utility.CommonUtility;
using WELNEFEN.Global.Common;
using global::WELNEFEN.Global.Utility;
using WELNEFEN.DB.Manager.Query;

namespace WELNEFEN.Sync.Manager
{
    public sealed partial class WELNEFENSyncManagerImpl : IVMASyncManager
    {
        /// <summary>
        /// Shared by FetchAttachments and FetchMessage. It is created and subscribed on the first
        /// call to either one, then reused for the life of this instance; nothing here resets it.
        /// </summary>
        private SyncManager _syncFetch;
        /// <summary>
        /// Connection parameters fixed by the constructor and passed to every SyncManager this
        /// class creates. MDN holds the number as normalized by TrimPhoneNumbers, not the raw
        /// argument.
        /// </summary>
        private string MDN = String.Empty;
        private string LOGIN_TOKEN = String.Empty;
        private string SERVER_URL = String.Empty;
        /// <summary>
        /// Stays -1 only until the constructor runs.
        /// </summary>
        private int SERVER_PORT = -1;

        /// <summary>
        /// Set on each PerformSync attempt and cleared in that method's finally, so it is non-null
        /// only while the full-sync mutex is held.
        /// </summary>
        private SyncManager _syncManager;
        /// <summary>
        /// Built inside ProcessXUPDATE, rebuilt on each retried failure, and unsubscribed and
        /// nulled in its finally, so no XUPDATE manager survives between calls.
        /// </summary>
        private SyncManager _syncXUpdateMgr = null;
        /// <summary>
        /// Built with its final constructor flag true, unlike GetSyncManager, and never subscribed
        /// to events. It is reused across sends, replaced on retryable failures, and touched by
        /// RenewSendSession.
        /// </summary>
        private SyncManager _sendSyncMgr = null;
        /// <summary>
        /// Cached typing-notification manager, created on the first XType call. Only the auto-reply
        /// event is hooked on it.
        /// </summary>
        private SyncManager _xTypeSyncMgr = null;
        /// mutex names need to be distinct
        private static WELNEFEN.Global.Common.RTComponent.MutexHelper _performSyncLock = new WELNEFEN.Global.Common.RTComponent.MutexHelper("WELNEFEN_SYNCMGR_FULL_SYNC_MUTEX");

        /// <summary>
        /// Kept separate from the full-sync mutex, so a full sync and XUPDATE processing do not
        /// wait on each other. Both helpers are static and so are shared by every instance.
        /// </summary>
        private static WELNEFEN.Global.Common.RTComponent.MutexHelper _xUpdateLock = new WELNEFEN.Global.Common.RTComponent.MutexHelper("WELNEFEN_SYNCMGR_XUPDATE_MUTEX");

        /// <summary>
        /// Count of 1 gives mutual exclusion between SendMessage and RenewSendSession across all
        /// instances in the process, because the field is static.
        /// </summary>
        private static SemaphoreSlim _sendLock = new SemaphoreSlim(1);

        /// <summary>
        /// Serializes XType calls and guards the lazy creation of _xTypeSyncMgr.
        /// </summary>
        private static SemaphoreSlim _xTypeLock = new SemaphoreSlim(1);

        /// <summary>
        /// Raised when the message is fetched.
        /// </summary>
        public event EventHandler<MessageFetchEventArgs> MessageFetchEvent;
        /// <summary>
        /// Raised when the conversation is fetched.
        /// </summary>
        public event EventHandler<FetchConversationEventArgs> ConversationFetchEvent;

        /// <summary>
        /// Raised when the autoReplyChangeTime is received.
        /// </summary>
        public event EventHandler<AutoReplyChangedEventArgs> AutoReplyChangedEvent;

         /// <summary>
         /// Re-raised from the inner managers' FetchAttachmentEvent with a null sender.
         /// </summary>
         public event EventHandler<AttachmentFetchEventArgs> AttachmentFetchEvent;

         /// <summary>
         /// Unlike the other forwarded events, this one passes the inner SyncManager through as
         /// sender.
         /// </summary>
         public event EventHandler<XUpdateEventArgs> OnXUpdateEvent;

         /// <summary>
         /// Static because HandleWELNEFENMuteUnMute runs without an instance; raised with
         /// typeof(WELNEFENSyncManagerImpl) as sender.
         /// </summary>
         public static event EventHandler<UserSettingsEventArgsImpl> WELNEFENUserSettingsUpdatedEvent;

        /// <summary>
        /// One logger in the Sync session is shared by instance and static members alike.
        /// </summary>
        static WELNEFEN.Global.Log.Logger Log = new WELNEFEN.Global.Log.Logger(LoggerSessionType.Sync);


        /// <summary>
        /// Stores the connection parameters. If TrimPhoneNumbers returns an empty sequence,
        /// FirstOrDefault leaves MDN null.
        /// </summary>
        public WELNEFENSyncManagerImpl(string serverURL, int serverPort, string mdn, string loginToken)
        {
            SERVER_URL = serverURL;
            SERVER_PORT = serverPort;
            this.MDN = GlobalHelper.TrimPhoneNumbers(new List<string> { mdn }, TrimMDNType.UnFormattedPhoneNumber).FirstOrDefault(); ;
            this.LOGIN_TOKEN = loginToken;
            /// init other::
            _performSyncLock.CreateMutex();
            // CreateMutex is called on both static helpers every time an instance is constructed,
            // so the locks are prepared before any method below waits on them.
            _xUpdateLock.CreateMutex();
        }

        /// <summary>
        /// Returns PerformSyncInProgress at once if another caller holds the full-sync mutex.
        /// Otherwise it makes up to three attempts, each with a new subscribed SyncManager, and
        /// stops early on NoError or LoginFailed. It returns the last status. Example: three
        /// ConnectFailed results give attempts at about 0 s, 30 s and 60 s, then ConnectFailed is
        /// returned.
        /// </summary>
        public int PerformSync()
        {
            int status = 0;
            int RetryCount = 0;
            bool bHoldingMutex = false;
           
            try
            {
                // A timeout of 0 tries the mutex without blocking, so a concurrent call returns
                // instead of queuing behind a sync that can last minutes.
                bHoldingMutex = _performSyncLock.Wait(0);
                if (!bHoldingMutex)
                {
                    Log.LogMessage("PerformSync() => Mutex is already acquired by another thread, PerformSync is already in progress.", LoggerType.Debug);
                    return (int)PerformSyncStatusType.PerformSyncInProgress;
                }
                Log.LogMessage(DateTime.Now.ToString() + ": Starting PerformSync....", WELNEFEN.Global.Log.LoggerType.Info);
                while (true)
                {
                    try
                    {
                        if (IsConnectedToInternet())
                        {
                            // Every attempt gets a new manager. It is stored in the field so the
                            // finally block can unsubscribe it.
                            _syncManager = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT);
                            SubscribeToSyncEvents(ref _syncManager);
                            status = _syncManager.PerformSync();
                        }
                        else status = (int)PerformSyncStatusType.ConnectFailed;

                        if (status == (int)PerformSyncStatusType.NoError)
                        {
                            Log.LogMessage("PerformSync completed - Success !", WELNEFEN.Global.Log.LoggerType.Info);
                            break; //Success
                        }

                        else if (status == (int)PerformSyncStatusType.ConnectFailed)
                        {
                            Log.LogMessage("PerformSync connection failure", WELNEFEN.Global.Log.LoggerType.Error);
                        }
                        else if (status == (int)PerformSyncStatusType.DBFailed)
                        {
                            Log.LogMessage("PerformSync DB failure", WELNEFEN.Global.Log.LoggerType.Error);
                        }
                        else if (status == (int)PerformSyncStatusType.UnknownError)
                        {
                            Log.LogMessage("PerformSync UNKNOWN failure", WELNEFEN.Global.Log.LoggerType.Error);
                        }
                        else if (status == (int)PerformSyncStatusType.LoginFailed)
                        {
                            // The inner sync is stopped with bUIInitiated true, and the loop exits
                            // without using the remaining attempts.
                            _syncManager.StopSync(bUIInitiated: true);
                            Log.LogMessage("Perform Sync LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                            break; //Login Failure. Just stop where we are
                        }
                        else if (status >= 201 && status <= 460)
                        {
                            // Statuses from 201 to 460 are logged as server error codes and then
                            // retried like any other failure.
                            Log.LogMessage("Perform Sync WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                        }
                        else
                        {
                            Log.LogMessage("Sync Error Code=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                        }
                    }
                    catch (Exception exc)
                    {
                        // A thrown exception becomes UnknownError and still falls through to the
                        // retry counter, so it uses up one of the three attempts.
                        status = (int)PerformSyncStatusType.UnknownError;
                        Log.LogMessage(exc);
                    }
                    catch
                    {
                        status = (int)PerformSyncStatusType.UnknownError;
                        Log.LogMessage("Error while Performing Sync => Unmanaged exception", WELNEFEN.Global.Log.LoggerType.Fatal);
                    }
                    // Pre-increment counts finished attempts: 1 and 2 continue, 3 breaks. That
                    // allows at most three attempts and two waits.
                    if (++RetryCount >= 3)
                        break;
                    Log.LogMessage("Retrying PerformSync....Retrycount = " + RetryCount, WELNEFEN.Global.Log.LoggerType.Info);
                    // Blocks the calling thread for 30 s while still holding the mutex, so other
                    // PerformSync calls keep getting PerformSyncInProgress during the wait.
                    Task.Delay(30000).Wait();
                   
                }
                Log.LogMessage(DateTime.Now.ToString() + ": End PerformSync....", WELNEFEN.Global.Log.LoggerType.Info);
            }
            catch (Exception exc)
            {
                // Reached only by failures outside the retry loop, because exceptions inside it
                // are caught per attempt.
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage("PerformSync failed with SERVER ERROR: " + status, WELNEFEN.Global.Log.LoggerType.Error);
                Log.LogMessage(exc);
            }
            catch
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage("PerformSync => Unmanaged exception", WELNEFEN.Global.Log.LoggerType.Fatal);
            }
            finally
            {
                // Only a call that actually acquired the mutex releases it and tears down
                // _syncManager; a rejected call must not release a mutex owned by the running
                // sync.
                if (bHoldingMutex)
                {
                    Log.LogMessage("PerformSync() => Finally{} called. Releasing Mutex and UnSubscribeFromSyncEvents()", WELNEFEN.Global.Log.LoggerType.Debug);
                    _performSyncLock?.ReleaseMutex();
                    // Handlers are detached before the reference is dropped, so the inner manager
                    // no longer calls back into this instance.
                    UnSubscribeFromSyncEvents(ref _syncManager);
                    _syncManager = null;
                }
                else
                    Log.LogMessage("PerformSync() => Finally{} called. Mutex was not acquired, So, we are NOT Releasing Mutex.", WELNEFEN.Global.Log.LoggerType.Debug);

            }
            return status;
        }

        /// <summary>
        /// No connectivity check, lock or retry. The bool comes straight from the shared _syncFetch
        /// manager.
        /// </summary>
        public bool FetchAttachments(int eventID, int uid)
        {
            // Only the first call to either fetch method creates and subscribes the manager; later
            // calls reuse it with the same handlers.
            if (_syncFetch == null)
            {
                _syncFetch = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT);
                SubscribeToSyncEvents(ref _syncFetch);
            }
            return this._syncFetch.FetchAttachments(eventID, uid);

        }

        /// <summary>
        /// Uses the same _syncFetch instance as FetchAttachments, under the same lazy-creation
        /// rule.
        /// </summary>
        public bool FetchMessage(int eventID, int uid)
        {
            if (_syncFetch == null)
            {
                _syncFetch = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT);
                SubscribeToSyncEvents(ref _syncFetch);
            }
            return this._syncFetch.FetchMessage(eventID, uid);
        }

        /// <summary>
        /// Waits up to 120 s for the XUPDATE mutex and returns PerformSyncInProgress on timeout. It
        /// then tries up to three times, stopping on NoError or a 201–460 code. Any other status,
        /// including LoginFailed, gets a freshly built and subscribed manager before the next try.
        /// The finally block always discards the manager.
        /// </summary>
        public int ProcessXUPDATE()
        {
            int status = 0;
            bool bHoldingMutex = false;
            try
            {
                // 120*1000 ms is a two-minute wait, unlike PerformSync's non-blocking attempt, so
                // a second XUPDATE request queues rather than being dropped at once.
                bHoldingMutex = _xUpdateLock.Wait(120*1000);
                if (!bHoldingMutex)
                {
                    Log.LogMessage("ProcessXUPDATE=>Failed to acquire lock. Timed out", WELNEFEN.Global.Log.LoggerType.Info);
                    return (int)PerformSyncStatusType.PerformSyncInProgress;
                }

                // This return comes after the mutex is taken; bHoldingMutex is already true, so
                // the finally block still releases it.
                if (!IsConnectedToInternet())
                    return (int)PerformSyncStatusType.ConnectFailed;
                Log.LogMessage("Starting Process XUPDATE...", WELNEFEN.Global.Log.LoggerType.Info);
                //create a persistant sync manager instance
                if (_syncXUpdateMgr == null)
                {
                    _syncXUpdateMgr = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT);
                    SubscribeToSyncEvents(ref _syncXUpdateMgr);
                }
                int RetryCount = 3;
                // RetryCount-- > 0 tests 3, 2 and 1, giving exactly three ProcessXUPDATE calls.
                // After a third retryable failure, one more manager is built and subscribed but is
                // only torn down by the finally block.
                while (RetryCount-- > 0)
                {
                    status = _syncXUpdateMgr.ProcessXUPDATE();
                    // NoError and server codes 201–460 end the loop; a new manager is not tried
                    // for them.
                    if (status == (int)PerformSyncStatusType.NoError || (status >= 201 && status <= 460)) break;
                    // The failed manager is unsubscribed before replacement so its events no
                    // longer reach this instance.
                    UnSubscribeFromSyncEvents(ref _syncXUpdateMgr);
                    _syncXUpdateMgr = null;
                    _syncXUpdateMgr = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT);
                    SubscribeToSyncEvents(ref _syncXUpdateMgr);
                }
                if (status == (int)PerformSyncStatusType.NoError)
                {
                    Log.LogMessage("Process XUPDATE completed", WELNEFEN.Global.Log.LoggerType.Info);
                }
                else
                {
                    Log.LogMessage("Process XUPDATE failed", WELNEFEN.Global.Log.LoggerType.Error);
                    if (status >= 201 && status <= 460)
                        Log.LogMessage("Process XUPDATE WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                    else if (status == (int)PerformSyncStatusType.LoginFailed)
                        Log.LogMessage("Process XUPDATE LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                }
            }
            catch (Exception exc)
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage("Process XUPDATE failed with SERVER ERROR: " + status, WELNEFEN.Global.Log.LoggerType.Error);
                Log.LogMessage(exc);
            }
            finally
            {
                // Runs on every exit path, including the timeout and offline returns, so
                // _syncXUpdateMgr is always null after this method returns.
                UnSubscribeFromSyncEvents(ref _syncXUpdateMgr);
                _syncXUpdateMgr = null;
                if (bHoldingMutex && _xUpdateLock != null)
                {
                    _xUpdateLock.ReleaseMutex();
                    Log.LogMessage("ProcessXUPDATE => Finally{} called. Releasing Mutex", WELNEFEN.Global.Log.LoggerType.Debug);
                }
            }
            return status;
        }

        /// <summary>
        /// The connectivity check comes before the semaphore, so an offline call returns
        /// ConnectFailed without waiting. The lock is then awaited with no timeout. Up to three
        /// attempts use the cached send manager, stopping on DBFailed, NoError or 201–460. Any
        /// other status, such as ConnectFailed, UnknownError or LoginFailed, replaces the manager
        /// and retries.
        /// </summary>
        public int SendMessage(int eventId)
        {
            int status = 0;
            bool bHoldingLock = false;
            try
            {
                if (!IsConnectedToInternet())
                    return (int)PerformSyncStatusType.ConnectFailed;

                _sendLock.Wait();
                bHoldingLock = true;

                if (_sendSyncMgr == null)
                    _sendSyncMgr = new SyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT, true, true);

                int RetryCount = 3;
                while (RetryCount-- > 0)
                {
                    status = _sendSyncMgr.SendMessage(eventId);
                    // DBFailed also stops retries here, unlike in ProcessXUPDATE.
                    if (status == (int)PerformSyncStatusType.DBFailed || status == (int)PerformSyncStatusType.NoError || (status >= 201 && status <= 460)) break;
                    // The replaced manager was never subscribed, so no handlers need detaching
                    // before it is dropped.
                    _sendSyncMgr = null;
                    _sendSyncMgr = new SyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT, true, true);
                }
                // Reports the status of the last attempt. A LoginFailed here has already been
                // retried three times.
                if (status == (int)PerformSyncStatusType.NoError)
                {
                    Log.LogMessage("SendMessage success !", WELNEFEN.Global.Log.LoggerType.Info);
                }
                else if (status == (int)PerformSyncStatusType.ConnectFailed)
                {
                    Log.LogMessage("SendMessage connection failure", WELNEFEN.Global.Log.LoggerType.Error);
                }
                else if (status == (int)PerformSyncStatusType.DBFailed)
                {
                    Log.LogMessage("SendMessage DB Error", WELNEFEN.Global.Log.LoggerType.Error);
                }
                else if (status == (int)PerformSyncStatusType.UnknownError)
                {
                    Log.LogMessage("SendMessage Unknown Error", WELNEFEN.Global.Log.LoggerType.Error);
                }
                else if (status >= 201 && status <= 460)
                {
                    Log.LogMessage("SendMessage WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                }
                else if (status == (int)PerformSyncStatusType.LoginFailed)
                {
                    Log.LogMessage("SendMessage LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                }
               
            }
            catch (Exception exc)
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage(exc);
            }
            catch
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage("SendMessage => Unmanaged exception", WELNEFEN.Global.Log.LoggerType.Fatal);
            }
            finally
            {
                // The flag is set only after Wait returns, so the early ConnectFailed return skips
                // Release and the count cannot rise above 1.
                if (bHoldingLock)
                    _sendLock.Release();
            }
            return status;
        }

        /// <summary>
        /// A single attempt on a throwaway, unsubscribed manager, with no lock or retry. NoError
        /// and the failure codes are only logged; the status is returned unchanged.
        /// </summary>
        public int DeleteMessage(int messageUID)
        {
            int status = 0;
            try
            {
                if (!IsConnectedToInternet())
                    return (int)PerformSyncStatusType.ConnectFailed;

                // The manager is created per call and not kept, so no later call can reuse its
                // session.
                status = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT).MarkMessageDeleted(messageUID);
                if (status == (int)PerformSyncStatusType.NoError)
                {
                    Log.LogMessage("DeleteMessage Completed for " + messageUID, WELNEFEN.Global.Log.LoggerType.Info);
                }
                else
                {
                    Log.LogMessage("DeleteMessage failed for " + messageUID, WELNEFEN.Global.Log.LoggerType.Error);
                    if (status >= 201 && status <= 460)
                        Log.LogMessage("DeleteMessage WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                    else if (status == (int)PerformSyncStatusType.LoginFailed)
                        Log.LogMessage("DeleteMessage LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                }
            }
            catch (Exception exc)
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage(exc);
            }
            finally
            {

            }
            return status;
        }

        /// <summary>
        /// Same single-attempt pattern as DeleteMessage. HighestMessageId is passed through to the
        /// inner call alongside the conversation id.
        /// </summary>
        public int DeleteConversation(string conversationID, int HighestMessageId)
        {
            int status = 0;
            try
            {
                if (!IsConnectedToInternet())
                    return (int)PerformSyncStatusType.ConnectFailed;

                status = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT).MarkConversationDeleted(conversationID, HighestMessageId);
                if (status == (int)PerformSyncStatusType.NoError)
                {
                    Log.LogMessage("DeleteConversation Completed for " + conversationID.ToString(), WELNEFEN.Global.Log.LoggerType.Info);
                }
                else
                {
                    Log.LogMessage("DeleteConversation failed for " + conversationID.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                    if (status >= 201 && status <= 460)
                        Log.LogMessage("DeleteConversation WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                    else if (status == (int)PerformSyncStatusType.LoginFailed)
                        Log.LogMessage("DeleteConversation LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                }
            }
            catch (Exception exc)
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage(exc);
            }
            finally
            {

            }
            return status;
        }

        /// <summary>
        /// Same single-attempt pattern. The server is given only the highest message id, which the
        /// log labels as a UID.
        /// </summary>
        public int MarkMessageRead(int HighestMessageId)
        {
            int status = 0;
            try
            {
                if (!IsConnectedToInternet())
                    return (int)PerformSyncStatusType.ConnectFailed;

                status = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT).MarkMessageRead(HighestMessageId);
                if (status == (int)PerformSyncStatusType.NoError)
                {
                    Log.LogMessage("MarkMessageRead Completed for UID: " + HighestMessageId, WELNEFEN.Global.Log.LoggerType.Info);
                }
                else
                {
                    Log.LogMessage("MarkMessageRead failed for UID: " + HighestMessageId, WELNEFEN.Global.Log.LoggerType.Error);
                    if (status >= 201 && status <= 460)
                        Log.LogMessage("MarkMessageRead WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                    else if (status == (int)PerformSyncStatusType.LoginFailed)
                        Log.LogMessage("MarkMessageRead LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                }
            }
            catch (Exception exc)
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage(exc);
            }
            finally
            {

            }
            return status;
        }

        /// <summary>
        /// Same single-attempt pattern as the other mark and delete calls, scoped to one
        /// conversation up to HighestMessageId.
        /// </summary>
        public int MarkConversationRead(string conversationID, int HighestMessageId)
        {
            int status = 0;
            try
            {
                if (!IsConnectedToInternet())
                    return (int)PerformSyncStatusType.ConnectFailed;

                status = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT).MarkConversationRead(conversationID, HighestMessageId);
                if (status == (int)PerformSyncStatusType.NoError)
                {
                    Log.LogMessage("MarkConversationRead Completed for " + conversationID.ToString(), WELNEFEN.Global.Log.LoggerType.Info);
                }
                else
                {
                    Log.LogMessage("MarkConversationRead failed for " + conversationID.ToString(), WELNEFEN.Global.Log.LoggerType.Error);
                    if (status >= 201 && status <= 460)
                        Log.LogMessage("MarkConversationRead WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                    else if (status == (int)PerformSyncStatusType.LoginFailed)
                        Log.LogMessage("MarkConversationRead LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                }
            }
            catch (Exception exc)
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage(exc);
            }
            finally
            {

            }
            return status;
        }

        /// <summary>
        /// Sends one typing-state update through the cached _xTypeSyncMgr, with no retry. A failed
        /// status is logged, and the manager is kept for the next call.
        /// </summary>
        public int XType(string senderMDN, string conversationID, bool bTyping)
        {
            int status = 0;
            bool bHoldingLock = false;
            try
            {
                if (!IsConnectedToInternet())
                    return (int)PerformSyncStatusType.ConnectFailed;

                _xTypeLock.Wait();
                bHoldingLock = true;

                // A conversation id of ";" is replaced by the sender's number. Example: sender
                // "A", conversation ";", typing on gives "A|A|TYPING=ON".
                if (conversationID == ";") conversationID = senderMDN;
                string XTypeParameter = senderMDN + "|" + conversationID + "|" + (bTyping ? "TYPING=ON" : "TYPING=OFF");

                if (_xTypeSyncMgr == null)
                {
                    _xTypeSyncMgr = GetSyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT);
                    // Only the auto-reply handler is attached, so fetch and XUpdate events from
                    // this manager are not forwarded.
                    _xTypeSyncMgr.AutoReplyChangedEvent += synMana_AutoReplyChangedEvent;
                }
                status = _xTypeSyncMgr.XType(XTypeParameter);
                if (status != (int)PerformSyncStatusType.NoError)
                {
                    Log.LogMessage("XType failed !", WELNEFEN.Global.Log.LoggerType.Error);
                    if (status >= 201 && status <= 460)
                        Log.LogMessage("XType WELNEFEN ERROR CODE=" + status, WELNEFEN.Global.Log.LoggerType.Error);
                    else if (status == (int)PerformSyncStatusType.LoginFailed)
                        Log.LogMessage("XType LOGIN FAILED", WELNEFEN.Global.Log.LoggerType.Error);
                }

            }
            catch (Exception exc)
            {
                status = (int)PerformSyncStatusType.UnknownError;
                Log.LogMessage(exc);
            }
            finally
            {
                if (bHoldingLock)
                    _xTypeLock.Release();
            }
            return status;
        }

        /// <summary>
        /// Empty; calling it has no effect.
        /// </summary>
        public void MemoryLog()
        {

        }

        /// <summary>
        /// Re-raises with a null sender. Subscriber exceptions are logged here and do not reach the
        /// inner SyncManager that raised the event.
        /// </summary>
        private void syc_FetchMessageEvent(object sender, MessageFetchEventArgs e)
        {
            try
            {
                if (MessageFetchEvent != null)
                    this.MessageFetchEvent(null, e);
            }
            catch (Exception exc)
            {
                Log.LogMessage(exc);
            }
        }

        /// <summary>
        /// Same forwarding pattern as syc_FetchMessageEvent, for conversation fetches.
        /// </summary>
        private void syc_FetchConversationEvent(object sender, FetchConversationEventArgs e)
        {
            try
            {
                if (ConversationFetchEvent != null)
                    this.ConversationFetchEvent(null, e);
            }
            catch (Exception exc)
            {
                Log.LogMessage(exc);
            }
        }

        /// <summary>
        /// Same forwarding pattern, for attachment fetches.
        /// </summary>
        private void synMana_AttachmentFetchEvent(object sender, AttachmentFetchEventArgs e)
        {
            try
            {
                if (AttachmentFetchEvent != null)
                    this.AttachmentFetchEvent(null, e);
            }
            catch (Exception exc)
            {
                Log.LogMessage(exc);
            }
        }

        /// <summary>
        /// Acts only when this class's AutoReplyChangedEvent has subscribers. The change time is
        /// compared as a string with UserSettingsImpl.AutoreplyLastModifiedTime; empty, "0" and
        /// repeated values are ignored. Example: stored "100" and incoming 100 are ignored, while
        /// incoming 150 stores "150", raises the event and starts the mute reconciliation.
        /// </summary>
        private void synMana_AutoReplyChangedEvent(object sender, AutoReplyChangedEventArgs e)
        {
            try
            {
                if (AutoReplyChangedEvent != null)
                {
                    string lastModifiedTime = Convert.ToString(e.autoReplyChangedTime);
                    if (!string.IsNullOrEmpty(lastModifiedTime) && lastModifiedTime != UserSettingsImpl.AutoreplyLastModifiedTime && lastModifiedTime != "0")
                    {
                        // The new time is stored before the event is raised, so a duplicate
                        // arriving while subscribers run is filtered by the check above.
                        UserSettingsImpl.AutoreplyLastModifiedTime = lastModifiedTime;
                        this.AutoReplyChangedEvent(null, e);
                        // Because this call sits inside the subscriber check, mute reconciliation
                        // is not triggered when nobody listens to AutoReplyChangedEvent.
                        WELNEFENSyncManagerImpl.HandleWELNEFENMuteUnMute();
                        
                    }

                }
            }
            catch (Exception exc)
            {
                Log.LogMessage(exc);
            }
        }

        //Checking if any welnefen mute/unmute by other users on network
        public static void HandleWELNEFENMuteUnMute()
        {
            // StartNew with an async lambda queues the work and returns without waiting, so the
            // caller never sees its outcome. Any exception inside is logged by message only.
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    // A null result from the settings service is treated as no muted
                    // conversations.
                    List<string> listMutedconversationIds = await WELNEFENDataServiceProvider.SettingsServiceInstance.GetMutedConversations();
                    List<int> listWELNEFENDisplayMutedMutedConversationIds = new List<int> ();
                    if (listMutedconversationIds == null)
                        listMutedconversationIds = new List<string>();
                    foreach (var item in listMutedconversationIds)
                    {
                        // Maps each muted display id to a local conversation id; ids that do not
                        // map to a value above 0 are skipped.
                        int welnefenConversationId = ConversationDBQuery.GetConversationIdByDisplayConversationId(item);
                        if (welnefenConversationId > 0)
                            listWELNEFENDisplayMutedMutedConversationIds.Add(welnefenConversationId);
                    }
                    // Passing true asks for the locally muted conversation ids, which are compared
                    // with the server's list below.
                    IList<int> listWELNEFENMuteConversationIds = ConversationDBQuery.GetListOfMuteOrUnMuteWELNEFENConversationIds(true);
                    IList<int> muteList = null,unMuteList = null;
                    // Example: locally muted {1,2} and server-muted {2,3} give common {2},
                    // muteList {3} and unMuteList {1}. With nothing muted locally, every
                    // server-muted id is muted and nothing is unmuted.
                    if (listWELNEFENMuteConversationIds !=null && listWELNEFENMuteConversationIds.Count > 0)
                    {
                        IList<int> listCommonConversationIds = listWELNEFENMuteConversationIds.Intersect(listWELNEFENDisplayMutedMutedConversationIds).ToList();
                        if (listCommonConversationIds != null && listCommonConversationIds.Count > 0)
                        {
                            //Get Mute list
                            muteList = listWELNEFENDisplayMutedMutedConversationIds.Except(listCommonConversationIds).ToList();
                        }
                        else
                        {
                            // With no overlap, Except would return the whole server list anyway,
                            // so the list is reused as it stands.
                            muteList = listWELNEFENDisplayMutedMutedConversationIds;
                        }
                        unMuteList = listWELNEFENMuteConversationIds.Except(listWELNEFENDisplayMutedMutedConversationIds).ToList();
                    }
                    else {
                        muteList = listWELNEFENDisplayMutedMutedConversationIds;
                    }

                    if (muteList != null && muteList.Count > 0)
                    {
                        // The static settings event is raised only when the batch update returns
                        // true.
                        if (ConversationOperations.TransUpdateMuteOrUnMuteByConversationIds(muteList, true))
                            WELNEFENUserSettingsUpdatedEvent?.Invoke(typeof(WELNEFENSyncManagerImpl), new UserSettingsEventArgsImpl(muteList, WELNEFENUserSettingsType.Mute));
                    }
                    if (unMuteList != null && unMuteList.Count > 0)
                    {
                        if (ConversationOperations.TransUpdateMuteOrUnMuteByConversationIds(unMuteList, false))
                            WELNEFENUserSettingsUpdatedEvent?.Invoke(typeof(WELNEFENSyncManagerImpl), new UserSettingsEventArgsImpl(unMuteList, WELNEFENUserSettingsType.UnMute));
                    }
                }
                catch (Exception ex)
                {
                    Log.LogMessage(ex.Message, WELNEFEN.Global.Log.LoggerType.Error);
                }
            });
        }

        /// <summary>
        /// Forwards with the original sender and no try/catch, so an exception in a subscriber
        /// propagates back into the raising SyncManager.
        /// </summary>
        private void SyncManager_XUpdateEvent(object sender, XUpdateEventArgs e)
        {
            if (OnXUpdateEvent != null)
                this.OnXUpdateEvent(sender, e);
        }

        /// <summary>
        /// Empty; calling it has no effect.
        /// </summary>
        public void StartPersistXUpdateSession()
        {
        }

        /// <summary>
        /// Empty; calling it has no effect.
        /// </summary>
        public void EndPersistXUpdateSession()
        {
        }

        /// <summary>
        /// Does nothing if the timer already exists. Otherwise, every 90 s it queues
        /// RenewSendSession on the thread pool and logs any exception it throws.
        /// </summary>
        public void StartPersistSendSession()
        {
            try
            {
                if (_persistSendSessionTimer != null) return;
                Log.LogMessage("Starting Persisted Send Session in WELNEFENSyncManager...", WELNEFEN.Global.Log.LoggerType.Debug);
                _persistSendSessionTimer = ThreadPoolTimer.CreatePeriodicTimer((t) =>
                {
                    // Task.Run lets the timer callback return at once, even though
                    // RenewSendSession can block for up to 90 s on the send lock.
                    Task.Run(() =>
                    {
                        try
                        {
                            RenewSendSession();
                            Log.LogMessage("Renewed Persisted Send Session in WELNEFENSyncManager...",
                                WELNEFEN.Global.Log.LoggerType.Debug);
                        }
                        catch (Exception exc)
                        {
                            Log.LogMessage(exc);
                        }

                        return;
                    });
                }, TimeSpan.FromSeconds(90));
            }
            catch (Exception exc) { Log.LogMessage(exc); }
        }

        /// <summary>
        /// Cancels and clears the timer so a later StartPersistSendSession can create a new one.
        /// With no timer running, it only logs.
        /// </summary>
        public void EndPersistSendSession()
        {
            try
            {
                if(_persistSendSessionTimer != null)
                {
                    _persistSendSessionTimer.Cancel();
                    _persistSendSessionTimer = null;
                }
                Log.LogMessage("Persisted Send Session was stopped in WELNEFENSyncManager...", WELNEFEN.Global.Log.LoggerType.Debug);
            }
            catch (Exception exc) { Log.LogMessage(exc); }
        }

        ThreadPoolTimer _persistXUpdateSessionTimer;

        /// <summary>
        /// Waits up to 90 s for the XUPDATE mutex and, if it is held and a manager exists, calls
        /// GetCapabilities on it. The non-short-circuit &amp; evaluates both operands, but the call
        /// still needs both to be true.
        /// </summary>
        private void RenewXUpdateSession()
        {
            bool bHoldingMutex = false;
            try
            {
                bHoldingMutex = _xUpdateLock.Wait(90000);
                if (_syncXUpdateMgr != null & bHoldingMutex)
                    _syncXUpdateMgr.GetCapabilities();
            }
            catch (Exception exc) { Log.LogMessage(exc); }
            catch { }
            finally
            {
                if (bHoldingMutex && _xUpdateLock != null)
                {
                    _xUpdateLock.ReleaseMutex();
                    Log.LogMessage("RenewXUpdateSession() => Finally{} called. Releasing Mutex", WELNEFEN.Global.Log.LoggerType.Debug);
                }
            }
        }

        /// <summary>
        /// Non-null only between StartPersistSendSession and EndPersistSendSession.
        /// </summary>
        ThreadPoolTimer _persistSendSessionTimer;
        /// <summary>
        /// Takes the send semaphore for up to 90 s, the same as the timer period, and calls
        /// GetCapabilities on the cached send manager if one exists. If a send holds the lock
        /// longer, this round skips the call.
        /// </summary>
        private void RenewSendSession()
        {
            bool bHoldingMutex = false;
            try
            {
                bHoldingMutex = _sendLock.Wait(90000);
                if (_sendSyncMgr != null & bHoldingMutex)
                    _sendSyncMgr.GetCapabilities();
            }
            catch (Exception exc) { Log.LogMessage(exc); }
            catch { }
            finally
            {

                if (_sendLock != null && bHoldingMutex)
                    _sendLock.Release();

            }
        }

        /// <summary>
        /// Returns a new instance on every call with final flag false; only the send path uses
        /// true.
        /// </summary>
        private static SyncManager GetSyncManager(string serverURL, string mdn, string loginToken, int ServerPort)
        {
            return new SyncManager(serverURL, mdn, loginToken, ServerPort, true, false); ;
        }

        /// <summary>
        /// Attaches the five forwarding handlers and ignores a null manager. Each call adds another
        /// subscription, so subscribing the same instance twice would deliver each event twice.
        /// </summary>
        private void SubscribeToSyncEvents(ref SyncManager syncManager)
        {
            if (syncManager != null)
            {
                Log.LogMessage("Subscribing SyncEvents in WELNEFENSyncManager...", WELNEFEN.Global.Log.LoggerType.Debug);
                syncManager.FetchConversationEvent += syc_FetchConversationEvent;
                syncManager.FetchMessageEvent += syc_FetchMessageEvent;
                syncManager.FetchAttachmentEvent += synMana_AttachmentFetchEvent;
                syncManager.AutoReplyChangedEvent += synMana_AutoReplyChangedEvent;
                syncManager.XUpdateEvent += SyncManager_XUpdateEvent;
            }
        }

        /// <summary>
        /// Static, so it can run before any instance exists. It reads both mod sequences from a new
        /// manager into UserSettingsImpl and marks a full sync as started. It returns false only if
        /// an exception is thrown.
        /// </summary>
        public static bool SaveModSequences(string serverURL, string mdn, string loginToken, int ServerPort)
        {
            bool bStatus = false;

            try
            {
                SyncManager syncMgr = GetSyncManager(serverURL, mdn, loginToken, ServerPort);
                if (syncMgr != null)
                {
                    int modSequence = 0, secondaryModSequence = 0; // always 0 for new logins
                    syncMgr.GetModSequence(out modSequence, out secondaryModSequence);
                    UserSettingsImpl.ModeSequence = modSequence;
                    UserSettingsImpl.SecondaryModeSequence = secondaryModSequence;
                    // Set only after both sequences are stored; an exception from GetModSequence
                    // leaves the flag and sequences untouched.
                    UserSettingsImpl.IsFullSyncStarted = true;
                    syncMgr = null;
                    bStatus = true;
                }
            }
            catch (Exception exc)
            {
                bStatus = false;
                Log.LogMessage(exc);

            }

            return bStatus;
        }

        /// <summary>
        /// Check the network status. Special tunes for euc
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectedToInternet()
        {
            try
            {
                // ConstrainedInternetConnected and NotConnected count as offline;
                // InternetConnected, WifiConnected and Unknown count as online.
                switch (WELNEFEN.Global.Utility.CommonUtility.GetConnectivityProfile())
                {
                    case CommonUtility.ConnectionProfileType.NotConnected:
                        return false;
                    case CommonUtility.ConnectionProfileType.ConstrainedInternetConnected:
                        return false;
                    case CommonUtility.ConnectionProfileType.InternetConnected:
                    case CommonUtility.ConnectionProfileType.WifiConnected:
                        return true;
                    // An unclassified profile is treated as connected, so operations are still
                    // attempted.
                    case CommonUtility.ConnectionProfileType.Unknown:
                        return true;
                    default:
                        return false;
                }

            }
            catch (Exception exc)
            {
                // Any failure while reading the connectivity profile is reported as offline.
                return false;
            }
        }

    }
}
