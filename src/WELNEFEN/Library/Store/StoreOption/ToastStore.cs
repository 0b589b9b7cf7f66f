using WELNEFEN.DB.Manager.Helper;

namespace WELNEFEN.Library.Store.StoreOption
{
    public interface IStoreOption
    {
        void UpdateData();
    }

    /// <summary>
    /// The toast option of the store, taken from the settings
    /// </summary>
    public sealed class ToastStore : IStoreOption
    {
        public static bool IsToastEnabled { get; private set; }

        /// <summary>
        /// Copies the setting into the static flag; readers see the old value until UpdateData runs
        /// again.
        /// </summary>
        public void UpdateData()
        {
            IsToastEnabled = UserSettingsImpl.IsToastNotificationOn;
        }
    }
}
