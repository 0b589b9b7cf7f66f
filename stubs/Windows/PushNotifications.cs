// Stand-in for the Windows Runtime (the UWP host): Windows.Networking.PushNotifications. The start
// hands a RawNotification to the push-notification task as its TriggerDetails.
namespace Windows.Networking.PushNotifications
{
    public sealed class RawNotification
    {
        /// <summary>The host's part: a raw push notification as it arrived (Windows creates them).</summary>
        public RawNotification(string content) { Content = content; }

        public string Content { get; }
    }
}
