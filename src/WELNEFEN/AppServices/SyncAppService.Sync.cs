using System;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Sync.Manager;

namespace WELNEFEN.AppServices
{
    public sealed partial class SyncAppService
    {
        private void PerformSyncHelper()
        {
            // The result is dropped here; callers learn it through SyncCompletedCallback.
            PerformSyncBlocking();
        }

        /// <summary>
        /// Runs a full sync and reports its result through SyncCompletedCallback
        /// </summary>
        private int PerformSyncBlocking()
        {
            int result = (int)PerformSyncStatusType.UnknownError;
            try
            {
                // The manager is built on the first sync and reused after that. Handlers are
                // attached only here, so repeated syncs don't subscribe twice.
                if (_syncMgr == null)
                {
                    _syncMgr = new WELNEFENSyncManagerImpl(SERVER_URL, SERVER_PORT, MDN, LOGIN_TOKEN);
                    SubscribeToFetchEvents(_syncMgr);
                    _syncMgr.ConversationFetchEvent += SyncMgr_ConversationFetchEvent;
                    _syncMgr.AutoReplyChangedEvent += SyncMgr_AutoReplyChangedEvent;
                }
                result = _syncMgr.PerformSync();
                // Blocks until the callback has gone out, so a blocking request answers only after
                // the client was told.
                SyncCompletedCallback(result).Wait();
                // Once a sync succeeds this stays true. It is set after the callback, so the toast
                // there shows only for the first successful sync.
                _IsFullSyncDone = _IsFullSyncDone || result == (int)EventQueueErrorType.Success;
            }
            catch (Exception ex)
            {
                AppServiceLogger.Log.LogMessage(ex);
            }
            return result;
        }

        /// <summary>
        /// The fetched messages and attachments of the manager reach this service's handlers (the full sync's and the event queue's)
        /// </summary>
        public void SubscribeToFetchEvents(WELNEFENSyncManagerImpl syncManager)
        {
            syncManager.MessageFetchEvent += SyncMgr_MessageFetchEvent;
            syncManager.AttachmentFetchEvent += SyncMgr_AttachmentFetchEvent;
        }
    }
}
