/*
 * Holds one row of the Address table: a street address with latitude and longitude. It carries
 * MessageId and NotificationId references as plain get/set properties, with no checks on any
 * value.
 */
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Address")]
    public sealed class AddressRecord : IAddressClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MessageId { get; set; }
        public string NotificationId { get; set; }
        public string Location { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Latitude and Longitude are doubles with no range checks, so an unset coordinate reads as
        /// 0.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

}
