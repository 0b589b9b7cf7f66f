using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using Windows.Devices.Geolocation;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Location row tied to its message through MessageId or NotificationId. Latitude and Longitude
    /// default to 0, so an unset row cannot be told apart from a real position at 0,0 by value
    /// alone.
    /// </summary>
    [Table("Address")]
    public sealed class Address
    {
        /// <summary>
        /// WELNEFENMessage
        /// Property references WELNEFENMessage.Id
        /// </summary>
        public int MessageId { get; set; } = 0;
        /// <summary>
        /// WELNEFENMessage
        /// Property references WELNEFENMessage.Id
        /// </summary>
        public string NotificationId { get; set; } = null;
        /// <summary>
        /// Address Book
        /// </summary>
        public string Location { get; set; } = null;
        /// <summary>
        /// Address Street
        /// </summary>
        public string Street { get; set; } = null;
        /// <summary>
        /// Address City
        /// </summary>
        public string City { get; set; } = null;
        /// <summary>
        /// Address State
        /// </summary>
        public string State { get; set; } = null;
        /// <summary>
        /// Address Zip code
        /// </summary>
        public string Zip { get; set; } = null;
        /// <summary>
        /// Address Country
        /// </summary>
        public string Country { get; set; } = null;
        /// <summary>
        /// Address Latitude (Latitude coordinate in decimal degrees)
        /// </summary>
        public double Latitude { get; set; } = 0;
        /// <summary>
        /// Address Longitude (Longitude coordinate in decimal degrees)
        /// </summary>
        public double Longitude { get; set; } = 0;
        /// <summary>
        /// Altitude starts null, so readers must handle a row with no altitude.
        /// </summary>
        public AltitudeInformation Altitude { get; set; } = null;
        public GeolocationAccessStatus Status { get; set; } = GeolocationAccessStatus.Unspecified;

        public uint AccessDenied { get; set; } = 0;
    }
    /// <summary>
    /// Members follow the same order as ContentType, so both map Home=0, Work=1, Other=2, Mobile=3;
    /// reordering either one changes its stored values.
    /// </summary>
    internal enum ContactLabel
    {
        Home,
        Work,
        Other,
        Mobile
    }
    /// <summary>
    /// Keep this order in step with ContactLabel so the underlying values still line up.
    /// </summary>
    public enum ContentType
    {
        Home,
        Work,
        Other,
        Mobile
    }
}
