using WELNEFEN.Global.Common.Notifications;
using WELNEFEN.Library.Store.StoreOption;

namespace WELNEFEN.Global.BT.Common
{
    /// <summary>
    /// Marks the running process as the background service of the app
    /// </summary>
    public sealed class BackgroundServiceRuntimeAccessor
    {
        /// <summary>
        /// This is process-wide: Set on any instance turns it on, and nothing resets it to false.
        /// </summary>
        public static bool IsBackgroundService { get; private set; }

        public void Set()
        {
            IsBackgroundService = true;
        }
    }

    /// <summary>
    /// The background task's own jobs
    /// </summary>
    public static class Task
    {
        /// <summary>
        /// Tells the user that the app works in the background, when toasts are on
        /// </summary>
        public static void StartAppNotifyToast()
        {
            // When toasts are off, nothing is shown and nothing is kept for later.
            if (ToastStore.IsToastEnabled)
            {
                Notifications.ShowToast1("Message+ is updating your messages");
            }
        }
    }
}
