using Windows.Foundation;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Sync.Manager;

namespace WELNEFEN.AppServices.Library
{
    /// <summary>
    /// The app service as the sync components call back into it (SyncAppService implements it).
    /// </summary>
    public interface IVMAAppServices
    {
        Windows.ApplicationModel.AppService.AppServiceConnection WELNEFENAppServiceConnection { get; }

        /// <summary>
        /// The error callback goes over the sender's connection. With no event, the MessageId in
        /// the callback is null.
        /// </summary>
        IAsyncAction DelegateWELNEFENErrors(IVMAAppServices sender, int welnefenServerResult, EventQueueRecord eventQueueItem = null);

        /// <summary>
        /// Attaches the message and attachment fetch handlers to the given manager.
        /// </summary>
        void SubscribeToFetchEvents(WELNEFENSyncManagerImpl syncManager);
    }
}
