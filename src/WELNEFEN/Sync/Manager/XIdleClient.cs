/*
 * Runs a background IMAP idle loop on a SyncManager and turns its results into two events:
 * XUpdateEvent when a wait ends with an update, and XTypeEvent, with a cleaned participant list,
 * when the manager raises its own XTypeEvent. StartIDLE starts StartXIDLE on a task and starts an
 * 80-second periodic timer that calls AbortXIdle. StopIDLE cancels the token, calls
 * ReleasXIDLESyncManager and stops the timer. The named mutex _abortXIdleLock is shared by the
 * loop, the timer callback and StopIDLE around _isInXIdleLoop and _syncManagerXIDLE, while the
 * semaphore keeps StartIDLE and StopIDLE from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.System;
using Windows.System.Threading;
using System.Threading.Tasks;
using System.Linq;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Common.RTComponent;
using WELNEFEN.Global.Log;
using WELNEFEN.Sync.Manager;
using System.Runtime.InteropServices;
using WELNEFEN.AppServices.Library;

namespace WELNEFEN.Sync.Manager
{
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(0x01000000u)]
    [Activatable(typeof(IIMAPIdleFactory), 0x01000000u)]
    internal sealed partial class XIdleClient : IIMAPIdleClass
    {
        /// <summary>
        /// Raised with an empty string after WaitForIdleNotification returns 1.
        /// </summary>
        public event EventHandler<String> XUpdateEvent;
        /// <summary>
        /// Re-raised from the manager's XTypeEvent after syncManager_XTypeEvent rewrites
        /// conversationID.
        /// </summary>
        public event EventHandler<XTypeEventArgs> XTypeEvent;
        private static Logger Log = new Logger(LoggerSessionType.Sync);

        /// <summary>
        /// Replaced whenever BeginXIdle returns -1, and rebuilt by StartXIDLE on its next pass when
        /// found null.
        /// </summary>
        private SyncManager _syncManagerXIDLE;
        private ThreadPoolTimer _AbortIdleTimer;
        /// <summary>
        /// Set under _isIdleRunningLock so that a second StartIDLE before StopIDLE starts no second
        /// loop.
        /// </summary>
        private bool _isIDLERunning;
        /// <summary>
        /// True only while a wait on the manager is in progress; AbortXIdle reads it to decide
        /// whether to call AbortIdle.
        /// </summary>
        private bool _isInXIdleLoop;
        private CancellationTokenSource cTokenSource;
        private CancellationToken cToken;
        private WELNEFEN.AppServices.Library.IVMAAppServices AppServices;
        /// <summary>
        /// Held around every read or change of _isInXIdleLoop and _syncManagerXIDLE by the loop,
        /// the abort timer and StopIDLE.
        /// </summary>
        private MutexHelper _abortXIdleLock = new MutexHelper("WELNEFEN_XIDLE_LOCK");
        /// <summary>
        /// Initial count 1, so StartIDLE and StopIDLE run one at a time.
        /// </summary>
        private SemaphoreSlim _isIdleRunningLock = new SemaphoreSlim(1);
        private string MDN = string.Empty;
        private string LOGIN_TOKEN = string.Empty;
        private string SERVER_URL = string.Empty;
        /// <summary>
        /// Only a default; the constructor always overwrites it with the given port.
        /// </summary>
        private int SERVER_PORT = 993;

        public XIdleClient([In] WELNEFEN.AppServices.Library.IVMAAppServices appServices, [In] String mdn, [In] String loginToken,
            [In] String serverURL, [In] int port)
        {
            List<String> mdnVector = new List<String>();
            mdnVector.Add(mdn);
            // The number is wrapped in a one-item list to go through TrimPhoneNumbers with
            // CountryCode trimming, and the first result is kept; syncManager_XTypeEvent compares
            // participant numbers with this trimmed form.
            MDN = GlobalHelper.TrimPhoneNumbers(mdnVector, TrimMDNType.CountryCode).FirstOrDefault();
            LOGIN_TOKEN = loginToken;
            SERVER_URL = serverURL;
            SERVER_PORT = port;

            AppServices = appServices;
            // Replaced on each StartIDLE, so this first source matters only if StopIDLE runs
            // before any start.
            cTokenSource = new CancellationTokenSource();
            cToken = cTokenSource.Token;

            // Must run before the mutex is waited on by the loop, the timer or StopIDLE.
            _abortXIdleLock.CreateMutex();
        }

        public void StartIDLE()
        {
            try
            {
                _isIdleRunningLock.Wait();
                //make sure stop IDLE is called and the imap has finished disconnecting
                if (!_isIDLERunning)
                {
                    // Set before the task starts, so a StartIDLE racing in behind this one sees
                    // the loop as running.
                    _isIDLERunning = true;
                    // A fresh source per start, since StopIDLE leaves the previous one cancelled
                    // and StartXIDLE copies the token once at entry.
                    cTokenSource = new CancellationTokenSource();
                    cToken = cTokenSource.Token;

                    Task xidleTask = Task.Factory.StartNew(() => { StartXIDLE(); }, cToken);
                    // Each successful start adds a new periodic timer, which StopIDLE later
                    // cancels.
                    StartXIDLEAbortTimer();
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                _isIdleRunningLock.Release();
            }
        }

        public void StopIDLE()
        {
            try
            {
                _isIdleRunningLock.Wait();

                _isIDLERunning = false;
                // Cancellation is checked only at the end of a loop pass in StartXIDLE, so the
                // loop stops after its current wait returns.
                cTokenSource.Cancel();
                // Taking the mutex here makes the release wait until BeginXIdle or an abort
                // attempt in progress has let the mutex go.
                _abortXIdleLock.Wait();
                ReleasXIDLESyncManager();
                _abortXIdleLock.ReleaseMutex();

                if (_AbortIdleTimer != null)
                {
                    _AbortIdleTimer.Cancel();
                    _AbortIdleTimer = null;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                _isIdleRunningLock.Release();
            }
        }

        private async void syncManager_XTypeEvent(object sender, XTypeEventArgs e)
        {
            try
            {
                String conversationID;

                // Sender and conversation list are joined, split on ';', de-duplicated, sorted and
                // rejoined without this client's own number; e.g. sender 555, conversation
                // "111;222;555", own MDN 111 gives "222;555".
                String MDNs = e.senderMdn + ";" + e.conversationID;
                String[] MDNClear = MDNs.Split(';');
                MDNClear = MDNClear.Distinct().OrderBy(x => x).ToArray();
                MDNs = "";
                for (int i = 0; i < MDNClear.Length; i++)
                {
                    if(MDNClear[i] != this.MDN)
                        MDNs += (MDNs != "" ? ";" : "") + MDNClear[i];
                }

                conversationID = MDNs;

                e.conversationID = conversationID;

                RaiseXTypeEvent(e);
                Log.LogMessage("XTypeEvent");
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }

        private void RaiseXUpdateEvent()
        {
            if (XUpdateEvent != null)
                XUpdateEvent(this, "");
        }

        // Raises the XTypeEvent event
        private void RaiseXTypeEvent(XTypeEventArgs e)
        {
            if (XTypeEvent != null)
                XTypeEvent(this, e);
        }

        private async void StartXIDLE()
        {
            Log.LogMessage("XIDLE started");

            // Copied once, so a later StartIDLE that swaps cTokenSource cannot stop this loop.
            CancellationToken token = cToken;
            // Holds the last WaitForIdleNotification result; before any wait it stays -1, which is
            // what a first failed start logs.
            int idleStatus = -1;
            while (true)
            {
                try
                {
                    if (_syncManagerXIDLE == null)
                    {
                        _syncManagerXIDLE = GetSyncManager();
                        _syncManagerXIDLE.XTypeEvent += syncManager_XTypeEvent;
                    }

                    try
                    {
                        _abortXIdleLock.Wait();
                        int biRet = 0;
                        // The pre-decrement gives at most two tries (bi = 2, then 1); -1 replaces
                        // the manager and retries, -2 reports the error and ends the loop, any
                        // other value stops retrying.
                        for (int bi = 3; --bi > 0;)
                        {
                            biRet = _syncManagerXIDLE.BeginXIdle();
                            if (biRet == -1)
                            {
                                ReleasXIDLESyncManager();
                                _syncManagerXIDLE = GetSyncManager();
                                _syncManagerXIDLE.XTypeEvent += syncManager_XTypeEvent;
                            }
                            else if (biRet == -2)
                            {
                                Log.LogMessage("Login Failed: -2", LoggerType.Warning);
                                AppServices?.DelegateWELNEFENErrors(AppServices, biRet);
                                // Returning leaves the loop for good, whatever the token; the
                                // finally below still releases the mutex.
                                return;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Only 0 counts as a started idle; after two -1 results the loop waits 20
                        // seconds while still holding the mutex.
                        _isInXIdleLoop = (biRet == 0);
                        if (biRet == -1)
                            Task.Delay(20 * 1000).Wait();
                    }
                    finally
                    {
                        if (_isInXIdleLoop)
                        {
                            Log.LogMessage("XIDLE started");
                        }
                        else
                        {
                            Log.LogMessage("Start XIdle failed " + idleStatus, LoggerType.Error);
                            ReleasXIDLESyncManager();
                        }

                        Log.LogMessage("Waiting for notifications on XIdle");

                        if (_abortXIdleLock != null)
                            _abortXIdleLock.ReleaseMutex();
                    }

                    if (_isInXIdleLoop)
                    {
                        // Called outside the mutex so that AbortXIdle can take the mutex and
                        // interrupt this wait.
                        idleStatus = _syncManagerXIDLE.WaitForIdleNotification();

                        try
                        {
                            _abortXIdleLock.Wait();

                            _isInXIdleLoop = false;
                        }
                        finally
                        {
                            if (_abortXIdleLock != null)
                                _abortXIdleLock.ReleaseMutex();
                        }

                        switch (idleStatus)
                        {
                            case 1:
                                SetXInIDLE(false);
                                Log.LogMessage("IDLENotification = XUpdate");
                                RaiseXUpdateEvent();
                                break;
                            // A timeout marks the client as still idling; the next pass calls
                            // BeginXIdle again on the same manager.
                            case 5: // Timeout
                                SetXInIDLE(true);
                                break;
                            case 0: //Unknown Error
                                SetXInIDLE(false);
                                ReleasXIDLESyncManager();
                                Log.LogMessage("XIdle Status - Unknown error", LoggerType.Error);
                                break;
                            case 2: //Exception
                                SetXInIDLE(false);
                                ReleasXIDLESyncManager();
                                Log.LogMessage("XIdle Status Exception", LoggerType.Error);
                                break;
                            case 3: //login_error
                                SetXInIDLE(false);
                                ReleasXIDLESyncManager();
                                Log.LogMessage("IDLE: Login failed", LoggerType.Error);
                                break;
                            case 4: //stoped
                                SetXInIDLE(false);
                                break;
                            default:
                                SetXInIDLE(false);
                                ReleasXIDLESyncManager();
                                break;
                        }
                    }

                    // Exceptions skip this check, so the catch blocks below log and retry the
                    // loop.
                    if (token.IsCancellationRequested)
                    {
                        Log.LogMessage("Stopping XIDLE");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    ReleasXIDLESyncManager();
                    Log.LogMessage(ex);
                }
                catch
                {
                    ReleasXIDLESyncManager();
                    Log.LogMessage("XIDLE => Unmanaged exception", LoggerType.Error);
                }
            }
        }

        private void SetXInIDLE(bool val)
        {
            try
            {
                _abortXIdleLock.Wait();
                _isInXIdleLoop = val;
            }
            finally
            {
                if (_abortXIdleLock != null)
                    _abortXIdleLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Fires every 80 seconds; each tick runs AbortXIdle on a separate task so a long mutex
        /// wait does not block the timer thread.
        /// </summary>
        public void StartXIDLEAbortTimer()
        {
            try
            {
                this._AbortIdleTimer = ThreadPoolTimer.CreatePeriodicTimer((t) =>
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            AbortXIdle();
                        }
                        catch (Exception ex)
                        {
                            Log.LogMessage(ex);
                        }
                    });

                }, TimeSpan.FromSeconds(80));
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }

        private void AbortXIdle()
        {
            // Tracks ownership so the finally releases the mutex only if this call still holds it.
            bool isHoldingMutex = false;
            try
            {
                // At most two passes, 3 seconds apart; a pass that finds no wait in progress
                // releases the mutex before the delay.
                for (int i = 3; --i > 0;)
                {
                    // Gives up after 90 seconds without the mutex, ending the attempt with nothing
                    // to release.
                    isHoldingMutex = _abortXIdleLock.Wait(90000);
                    if (!isHoldingMutex)
                        break;

                    if (_isInXIdleLoop && _syncManagerXIDLE != null)
                    {
                        // Both outcomes break while still holding the mutex, leaving its release
                        // to the finally.
                        if (_syncManagerXIDLE.AbortIdle() == 0)
                        {
                            Log.LogMessage("Abort XIdle Succeeded");
                            break;
                        }
                        else
                        {
                            Log.LogMessage("Abort XIdle failed", LoggerType.Error);
                            break;
                        }
                    }

                    if (_abortXIdleLock != null && isHoldingMutex)
                    {
                        _abortXIdleLock.ReleaseMutex();
                        isHoldingMutex = false;
                    }

                    Task.Delay(3000).Wait();
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            catch
            {
                Log.LogMessage("AbortXIdle => Unmanaged exception", LoggerType.Error);
            }
            finally
            {
                if (_abortXIdleLock != null && isHoldingMutex)
                    _abortXIdleLock.ReleaseMutex();
            }
        }

        private SyncManager GetSyncManager()
        {
            SyncManager syncManager = null;
            try
            {
                // A failed construction is logged and null is returned, so callers go on with a
                // null manager.
                syncManager = new SyncManager(SERVER_URL, MDN, LOGIN_TOKEN, SERVER_PORT, true, false);
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            return syncManager;
        }
    }
}
