using System;
using WELNEFEN.Global.Log;

namespace WELNEFEN.Sync.Manager
{
    internal sealed partial class XIdleClient
    {
        /// <summary>
        /// Unhooks the typing handler before stopping, so a closing session cannot raise XTypeEvent
        /// into this client. StopSync errors are only logged.
        /// </summary>
        private void ReleasXIDLESyncManager()
        {
            try
            {
                if (_syncManagerXIDLE != null)
                {
                    _syncManagerXIDLE.XTypeEvent -= syncManager_XTypeEvent;
                    _syncManagerXIDLE.StopSync(false);
                    _syncManagerXIDLE = null;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }
    }
}
