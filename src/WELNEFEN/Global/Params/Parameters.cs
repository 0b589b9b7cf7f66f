using WELNEFEN.DB.Manager.Helper;

namespace WELNEFEN.Global.Params
{
    /// <summary>
    /// The app's run parameters, kept in the settings
    /// </summary>
    public sealed class Parameters
    {
        public bool IsOffline
        {
            get { return UserSettings2.BrowseOffline == true.ToString(); }
            set { UserSettings2.BrowseOffline = value.ToString(); }
        }
    }
}
