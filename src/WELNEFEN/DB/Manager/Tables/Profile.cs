using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Profile")]
    public sealed partial class Profile : INotifyPropertyChanged, IPayload
    {
        /// <summary>
        /// Two profiles are equal when their SendingNumber matches, whatever their Id or other
        /// fields. Two profiles with a null SendingNumber also compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Null, and any object that is not a Profile, is never equal.
            if (obj == null || !(obj is Profile))
                return false;

            var val = obj as Profile;
            // String == compares by ordinal value, so a difference in case makes two numbers
            // unequal.
            return val.SendingNumber == SendingNumber;
        }

        /// <summary>
        /// Hashes the same single field Equals compares, so equal profiles land in the same bucket.
        /// A null SendingNumber hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            // Changing SendingNumber while the profile sits in a hash set or dictionary leaves it
            // under its old hash.
            return (SendingNumber?.GetHashCode() ?? 0);
        }

        /// <summary>
        /// These initializers apply only to newly built instances. ModifiedDate is stamped with
        /// local DateTime.Now at construction, while BrandOptOutDate and LastContactDate start at
        /// DateTime.MinValue.
        /// </summary>
        public string BrandName { get; set; } = null;
        public string BrandKeyWord { get; set; } = null;
        public string BrandProgram { get; set; } = null;
        public string BrandSender { get; set; } = null;
        public string BrandIconLink { get; set; } = null;
        public int BrandId { get; set; } = 0;
        public string PinReference { get; set; } = null;
        public string PinCode { get; set; } = null;
        /// <summary>
        /// Starts null. It is the only field Equals and GetHashCode use.
        /// </summary>
        public string SendingNumber { get; set; }
        /// <summary>
        /// Subscriber Account Level
        /// </summary>
        public string SAL { get; set; } = null;
        /// <summary>
        /// Mobile Station Type
        /// </summary>
        public string MSType { get; set; } = null;
        /// <summary>
        /// Device Owner Number for OTT Core
        /// </summary>
        public string DO { get; set; } = null;
        /// <summary>
        /// Mac address for OTT Core
        /// </summary>
        public string MAC { get; set; } = null;
        /// <summary>
        /// IMEI for OTT Core
        /// </summary>
        public string IMEI { get; set; } = null;
        /// <summary>
        /// Communication for OTT Core
        /// </summary>
        public string Comm { get; set; } = null;
        /// <summary>
        /// OTT Core Versions including OS Version
        /// </summary>
        public string Vers { get; set; } = null;
        /// <summary>
        /// Class ID for OTT Core
        /// </summary>
        public string ClassID { get; set; } = null;
        /// <summary>
        /// Request Data for OTT Core
        /// </summary>
        public string urD { get; set; } = null;
        /// <summary>
        /// Inbox URL for OTT Core
        /// </summary>
        public string Inbox { get; set; } = null;
        /// <summary>
        /// Doc URL for OTT Core
        /// </summary>
        public string Doc { get; set; } = null;
        /// <summary>
        /// Cards URL for OTT Core
        /// </summary>
        public string Cards { get; set; } = null;
        /// <summary>
        /// Place of Interests(poi) for OTT Core
        /// </summary>
        public string pointOfInterest { get; set; } = null;
        /// <summary>
        /// Expiry Date for OTT Core
        /// </summary>
        public string ExpiryDate { get; set; } = null;
        /// <summary>
        /// Modified Date for OTT Core
        /// </summary>
        public DateTime ModifiedDate { get; set; } = DateTime.Now;
        /// <summary>
        /// Request Type for OTT Core
        /// </summary>
        public string RequestType { get; set; } = null;
        /// <summary>
        /// Brand Opt-out date for OTT Core
        /// </summary>
        public DateTime BrandOptOutDate { get; set; }
        /// <summary>
        /// BrandOptInStatus for OTT Core
        /// </summary>
        public bool BrandOptInStatus { get; set; } = true;
        /// <summary>
        /// MessagingService for OTT Core
        /// </summary>
        public int MessagingService { get; set; } = 0;

        /// <summary>
        /// MessagingServiceStatus for OTT Core
        /// </summary>
        public int MessagingServiceStatus { get; set; } = 0;
        /// <summary>
        /// MessagingServiceBatchPurchase for OTT Core
        /// </summary>
        public int MessagingServiceBatchPurchase { get; set; } = 0;

        /// <summary>
        /// Brand NumberSourceType Rank1 SendingNumberMask
        /// </summary>
        public long SMask1 { get; set; } = 0;
        /// <summary>
        /// Brand NumberSourceType Rank2 SendingNumberMask
        /// </summary>
        public long SMask2 { get; set; } = 0;
        /// <summary>
        /// Brand NumberSourceType Rank3 SendingNumberMask
        /// </summary>
        public long SMask3 { get; set; } = 0;
        /// <summary>
        /// Brand NumberSourceType Rank4 SendingNumberMask
        /// </summary>
        public long SMask4 { get; set; } = 0;
        /// <summary>
        /// Brand NumberSourceType Rank5 SendingNumberMask
        /// </summary>
        public long SMask5 { get; set; } = 0;
        /// <summary>
        /// Brand NumberSourceType Rank6 SendingNumberMask
        /// </summary>
        public long SMask6 { get; set; } = 0;

        /// <summary>
        /// LastContactDate- new added field 
        /// </summary>
        public DateTime LastContactDate { get; set; }

        /// <summary>
        /// Row id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// The columns from here down have no initializers, so they start at their type defaults:
        /// null, 0, false or the minimum date.
        /// </summary>
        public string OTTProfileId { get; set; }
        public string MDN { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
        public bool IsAvatarAvailable { get; set; }
        public string AvatarURL { get; set; }
        public string AvatarPath { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset UpdatedOn { get; set; }
        public int WELNEFENContactID { get; set; }
        public bool IsActive { get; set; }
        public bool IsProvision { get; set; }
        public string OTTGroupId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Attributes { get; set; }
        public string Encoding { get; set; }
        public string Features { get; set; }
        public string IMSI { get; set; }
        public string Language { get; set; }
        public string Privileges { get; set; }
        public string Signature { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public string DisplayName { get; set; }
        public string FullQualifiedIdentity { get; set; }
        public string AddressURI { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string Transport { get; set; }
        public string TransportType { get; set; }
        public string RegisterProxy { get; set; }
        public string MessagesRestLink { get; set; }
        public string OutboundProxyAddress { get; set; }
        public int OutboundProxyPort { get; set; }
        public bool IsDefault { get; set; }
        public string STUNServerAddress { get; set; }
        public int STUNServerPort { get; set; }
        public string PreferedID { get; set; }

        /// <summary>
        /// [Ignore] keeps this out of the table, so it lives only on the in-memory object.
        /// </summary>
        [Ignore]
        public bool IgnoreProp_IsAdmin { get; set; }
        /// <summary>
        /// Alias of MDN. [Ignore] stops a second column being mapped, and Column names the column
        /// it mirrors. Setting either name changes both.
        /// </summary>
        [Ignore, Column("MDN")]
        public string ProfileMDN { get => MDN; set => MDN = value; }
        /// <summary>
        /// Alias of AvatarPath.
        /// </summary>
        [Ignore, Column("AvatarPath")]
        public string AvatarFilePath { get => AvatarPath; set => AvatarPath = value; }
        /// <summary>
        /// A third name over AvatarPath. AvatarPath, AvatarFilePath and UserAvatarPath all read and
        /// write the same value.
        /// </summary>
        [Ignore]
        public string UserAvatarPath { get => AvatarPath; set => AvatarPath = value; }
        /// <summary>
        /// Alias of the auto-increment Id, so setting RowID changes the primary key.
        /// </summary>
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        /// <summary>
        /// Property setters do not raise this. Listeners hear of a change only through
        /// RaisePropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name is passed explicitly (there is no CallerMemberName here). With no subscribers
        /// nothing is raised.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// This is separate from the string RequestType property above. Its values count from 0 in
    /// declaration order, so reordering them changes every number that refers to them.
    /// </summary>
    public enum RequestType
    {
        Initialize,
        Inbox,
        Document,
        Card,
        Targeted
    }
}
