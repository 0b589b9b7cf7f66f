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
            // Stored as bool.ToString text ("True"/"False"); any other value reads as false.
            get { return UserSettingsImpl.BrowseOffline == true.ToString(); }
            set { UserSettingsImpl.BrowseOffline = value.ToString(); }
        }
    }
}
