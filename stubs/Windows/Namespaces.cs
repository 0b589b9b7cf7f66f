// Stand-in for the Windows Runtime (the UWP host): namespaces the product's files import,
// each with the one type of it that belongs to this stand-in.
using System;

namespace Windows.UI.Xaml.Data
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BindableAttribute : Attribute
    {
    }
}

namespace Windows.Storage.Search
{
    public enum CommonFileQuery { DefaultQuery = 0 }
}

namespace Windows.Devices.Geolocation
{
    public enum GeolocationAccessStatus { Unspecified = 0, Allowed = 1, Denied = 2 }

    public sealed class AltitudeInformation
    {
    }
}

namespace Windows.ApplicationModel.ExtendedExecution
{
    public enum ExtendedExecutionReason { Unspecified = 0, LocationTracking = 1, SavingData = 2 }
}

namespace Windows.Globalization
{
    public static class ApplicationLanguages
    {
        public static string PrimaryLanguageOverride { get; set; } = "";
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }
}

namespace Windows.ApplicationModel.Core
{
    public enum AppRestartFailureReason { RestartPending = 0, NotInForeground = 1, InvalidUser = 2, Other = 3 }
}
