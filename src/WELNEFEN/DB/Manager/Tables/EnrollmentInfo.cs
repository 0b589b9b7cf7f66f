/*
 * Maps an enrollment row. The table key is the auto-incremented Id, but equality and hashing use
 * only the pair LocalId and AlertId.
 */
using System;
using System.Collections.Generic;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("EnrollmentInfo")]
	public sealed class EnrollmentInfo : INotifyPropertyChanged, IPayload
	{
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is EnrollmentInfo))
				return false;

			var val = obj as EnrollmentInfo;
			// Id is left out, so rows with different primary keys but the same pair compare equal;
			// for example (LocalId 3, AlertId 7) equals any other (3, 7).
			return val.LocalId == LocalId && val.AlertId == AlertId;
		}

		public override int GetHashCode()
		{
			// Summing the two hashes keeps equal pairs hashing alike, though swapped pairs such as
			// (3, 7) and (7, 3) also share a hash.
			return (LocalId).GetHashCode() + (AlertId).GetHashCode();
		}
		public int LocalId { get; set; } = 0;
        public int AlertId { get; set; } = 0;
        public string ScreenName { get; set; } = null;
        public string ScreenIconLink { get; set; } = null;
        public string ButtonLabel { get; set; } = null;
        public string ButtonIconLink { get; set; } = null;
        public string LangCode { get; set; } = null;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string OTTProfileId { get; set; }
        public int SubscriberStatusType { get; set; }
        public DateTimeOffset Birthday { get; set; }
        public string SupportedFeatures { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset UpdatedOn { get; set; }

        /// <summary>
        /// Marked Ignore so the device list is not mapped to a column; it exists only on the
        /// in-memory object.
        /// </summary>
        [Ignore]
        internal IList<DeviceRecord> IgnoreProp_Devices { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
