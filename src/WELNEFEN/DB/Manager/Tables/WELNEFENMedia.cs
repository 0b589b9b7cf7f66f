using System;
using System.Linq;
using System.Runtime.Serialization;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;
using WELNEFEN.DB.SQLiteWrapper.Query;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("WELNEFENMedia")]
    public sealed partial class WELNEFENMedia : INotifyPropertyChanged, IPayload
    {
        /// <summary>
        /// Attachment Name
        /// </summary>
        [IgnoreDataMember]
        public String Name { get; set; } = null;
        /// <summary>
        /// Attachment File Path
        /// </summary>
        [IgnoreDataMember]
        public string AttachmentPath { get; set; } = null;
        /// <summary>
        /// Image Src if exits
        /// from OTT core URL
        /// </summary>
        [IgnoreDataMember]
        public string ImageSrc { get; set; } = null;
        /// <summary>
        /// Link(url) If Any
        ///  from OTT core URL
        /// </summary>
        [IgnoreDataMember]
        public string LinkURL { get; set; } = null;
        /// <summary>
        /// AppPath
        /// If message does not have Any Attachment (Image)
        /// Download Store App icon here
        /// Load it from its Path
        /// To avoid 'No Icon - NI' message
        /// </summary>
        [IgnoreDataMember]
        public string AppPath { get; set; } = null;
        /// <summary>
        /// [IgnoreDataMember] keeps these out of data-contract serialization. It is not the
        /// wrapper's [Ignore] used on the other tables.
        /// </summary>
        [IgnoreDataMember]
        public uint ImageWidth { get; set; } = 0;
        [IgnoreDataMember]
        public uint ImageHeight { get; set; } = 0;
        [IgnoreDataMember]
        public uint Size { get; set; } = 0;
        [IgnoreDataMember]
        public string Type { get; set; } = null;
        [IgnoreDataMember]
        public bool IsDownloaded { get; set; } = false;

        [IgnoreDataMember]
        public int MessageId { get; set; } = 0;

        [IgnoreDataMember]
        public string NotificationId { get; set; } = null;


        /// <summary>
        /// Compares Name and IsDownloaded only; RowID is not compared. The same media compares
        /// unequal before and after it is downloaded.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is WELNEFENMedia))
                return false;

            var val = obj as WELNEFENMedia;
            return val.Name == Name && val.IsDownloaded == IsDownloaded;
        }

        public override int GetHashCode()
        {
            // A null Name counts as 0 and a bool hashes to 1 or 0. For example, a null Name with
            // IsDownloaded true gives 0 + 1 = 1.
            return (Name?.GetHashCode() ?? 0) + (IsDownloaded).GetHashCode();
        }

        /// <summary>
        /// Setters do not raise this. Only RaisePropertyChanged does.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
