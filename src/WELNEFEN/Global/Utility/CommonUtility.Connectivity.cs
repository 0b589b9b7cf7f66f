using Windows.Networking.Connectivity;

namespace WELNEFEN.Global.Utility
{
    public static partial class CommonUtility
    {
        /// <summary>
        /// GetConnectivityProfile never returns Unknown.
        /// </summary>
        public enum ConnectionProfileType
        {
            Unknown = 0,
            NotConnected,
            ConstrainedInternetConnected,
            InternetConnected,
            WifiConnected
        }

        /// <summary>
        /// The kind of the internet connection profile of the device.
        /// </summary>
        public static ConnectionProfileType GetConnectivityProfile()
        {
            ConnectionProfile profile = NetworkInformation.GetInternetConnectionProfile();
            // With no internet profile the device counts as not connected.
            if (profile == null)
                return ConnectionProfileType.NotConnected;

            switch (profile.GetNetworkConnectivityLevel())
            {
                case NetworkConnectivityLevel.InternetAccess:
                    // Only full internet access tells Wi-Fi apart; constrained Wi-Fi still gives
                    // ConstrainedInternetConnected.
                    return profile.IsWlanConnectionProfile ? ConnectionProfileType.WifiConnected : ConnectionProfileType.InternetConnected;
                case NetworkConnectivityLevel.ConstrainedInternetAccess:
                    return ConnectionProfileType.ConstrainedInternetConnected;
                // Local-only access and no access both map to NotConnected.
                default:
                    return ConnectionProfileType.NotConnected;
            }
        }
    }
}
