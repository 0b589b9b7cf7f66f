using System;

namespace WELNEFEN.Sync.Manager
{
    public sealed partial class WELNEFENSyncManagerImpl
    {
        /// <summary>
        /// Detaches the five handlers that SubscribeToSyncEvents attaches, then stops the manager.
        /// The reference is left set, so callers null it themselves. Errors are logged and
        /// swallowed, which lets this run from finally blocks.
        /// </summary>
        private void UnSubscribeFromSyncEvents(ref SyncManager syncManager)
        {
            try
            {
                if (syncManager != null)
                {
                    Log.LogMessage("UnSubscribing SyncEvents in WELNEFENSyncManager...", WELNEFEN.Global.Log.LoggerType.Debug);
                    syncManager.FetchConversationEvent -= syc_FetchConversationEvent;
                    syncManager.FetchMessageEvent -= syc_FetchMessageEvent;
                    syncManager.FetchAttachmentEvent -= synMana_AttachmentFetchEvent;
                    syncManager.AutoReplyChangedEvent -= synMana_AutoReplyChangedEvent;
                    syncManager.XUpdateEvent -= SyncManager_XUpdateEvent;
                    syncManager.StopSync(false);
                }
            }
            catch (Exception exc)
            {
                Log.LogMessage(exc);
            }
        }
    }
}
