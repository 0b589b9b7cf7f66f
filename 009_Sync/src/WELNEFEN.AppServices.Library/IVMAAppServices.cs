using Windows.Foundation;
using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.AppServices.Library
{
    /// <summary>
    /// The app service as the sync components call back into it (SyncAppService implements it).
    /// </summary>
    public interface IVMAAppServices
    {
        IAsyncAction DelegateWELNEFENErrors(IVMAAppServices sender, int welnefenServerResult, EventQueueRecord eventQueueItem = null);
    }
}
