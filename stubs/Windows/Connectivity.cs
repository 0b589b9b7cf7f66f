// Stand-in for the Windows Runtime (the UWP host): Windows.Networking.Connectivity. The machine is
// connected (a wired profile with internet access) unless WINDOWS_CONNECTIVITY (read at each call)
// names another NetworkConnectivityLevel; "None" means no internet profile at all.
using System;

namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel { None = 0, LocalAccess = 1, ConstrainedInternetAccess = 2, InternetAccess = 3 }

    public sealed class ConnectionProfile
    {
        private readonly NetworkConnectivityLevel _level;

        internal ConnectionProfile(NetworkConnectivityLevel level) { _level = level; }

        public string ProfileName { get { return "Ethernet"; } }

        public bool IsWlanConnectionProfile { get { return false; } }

        public NetworkConnectivityLevel GetNetworkConnectivityLevel() { return _level; }
    }

    public static class NetworkInformation
    {
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            NetworkConnectivityLevel level;
            if (!Enum.TryParse(Environment.GetEnvironmentVariable("WINDOWS_CONNECTIVITY"), true, out level))
            {
                level = NetworkConnectivityLevel.InternetAccess;
            }
            return level == NetworkConnectivityLevel.None ? null : new ConnectionProfile(level);
        }
    }
}
