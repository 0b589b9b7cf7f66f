using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Helper;
using Windows.Storage;

namespace WELNEFEN.Global.Utility
{
    public static class GlobalConstants
    {
        /// <summary>
        /// The app's root folder: the local folder of the app.
        /// </summary>
        public static StorageFolder WELNEFENRootFolder
        {
            get { return ApplicationData.Current.LocalFolder; }
        }

        /// <summary>
        /// The Id of the signed-in user (their profile), found from their MDN as a sender's is.
        /// </summary>
        public static int UserId
        {
            // Queried from the database on every read, so it follows the MDN setting as it
            // changes.
            get { return DatabaseHandler.GetUserIdByMdn(UserSettingsImpl.MDN); }
        }
    }
}
