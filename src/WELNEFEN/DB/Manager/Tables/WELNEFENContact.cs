using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: WELNEFENContact
    /// </summary>
    [Table("WELNEFENContact")]
    public sealed partial class WELNEFENContact : INotifyPropertyChanged, IPayload
    {
        public WELNEFENContact() 
        {

        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ContentType { get; set; }
        public int KindType { get; set; }
        public string RingToneToken { get; set; }
        public string MDN { get; set; }
        public string AggregateId { get; set; }
        public string RemoteId { get; set; }
        public string ContactListId { get; set; }
        /// <summary>
        /// This is the column that WELNEFENContactData selects.
        /// </summary>
        public string ContactStoreId { get; set; }
        public bool IsMe { get; set; }
        public DateTimeOffset LastUpdateOn { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string Name { get; set; }
        public string Nickname { get; set; }
        public string DisplayName { get; set; }
        public string DisplayNameOverride { get; set; }
        public string AvatarLargeFilePath { get; set; }
        public string AvatarDisplayPictureFilePath { get; set; }
        public string AvatarSmallFilePath { get; set; }
        public string AvatarThumbnaileFilePath { get; set; }
        public int ContactType { get; set; }
        public bool IsBlocked { get; set; }
        public string PhotoMedia { get; set; }
        public string DefaultVCard { get; set; }

        /// <summary>
        /// ID and RowID are [Ignore]d aliases of the auto-increment Id. Setting either one sets the
        /// key.
        /// </summary>
        [Ignore]
        public int ID { get => Id; set => Id = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }
        /// <summary>
        /// Alias of MDN. Column names the mirrored column and [Ignore] prevents a second one, so
        /// both names always hold the same number.
        /// </summary>
        [Ignore, Column("MDN")]
        public string MSISDN { get => MDN; set => MDN = value; }
        /// <summary>
        /// Alias of LastUpdateOn. Writing Timestamp updates the stored column.
        /// </summary>
        [Ignore, Column("LastUpdateOn")]
        public DateTimeOffset Timestamp { get => LastUpdateOn; set => LastUpdateOn = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Prints the id, type, block flag, photo and default vCard only. Names and MDN are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return $"WELNEFENContact{{ RowID='{RowID}', ContactType='{ContactType}', IsBlocked={IsBlocked}, PhotoMedia='{PhotoMedia}', DefaultVCard='{DefaultVCard}'}}";
        }
    }
}
