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
        /// The Id of the signed-in user (their profile).
        /// </summary>
        public static int UserId { get; set; }
    }
}
