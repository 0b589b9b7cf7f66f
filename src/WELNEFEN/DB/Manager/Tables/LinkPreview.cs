using System.ComponentModel;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("LinkPreview")]
    public sealed partial class LinkPreview : INotifyPropertyChanged
    {
        /// <summary>
        /// Equality uses only Url and Title. Two previews with a different Id or MessageId but the
        /// same Url and Title compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is LinkPreview))
                return false;

            var val = obj as LinkPreview;
            return val.Url == Url && val.Title == Title;
        }

        public override int GetHashCode()
        {
            // A null Url or Title contributes 0, so a preview with both null hashes to 0. The hash
            // reads the same two fields as Equals, so equal previews hash alike.
            return (Url?.GetHashCode() ?? 0) + (Title?.GetHashCode() ?? 0);
        }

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
        /// Url link
        /// </summary>
        public string Url { get; set; } = null;
        /// <summary>
        /// MetadataType
        /// </summary>
        public string Type { get; set; } = null;
        /// <summary>
        /// Metadata title
        /// </summary>
        public string Title { get; set; } = null;
        /// <summary>
        /// Metadata description
        /// </summary>
        public string Description { get; set; } = null;
        /// <summary>
        /// Metadata lablel
        /// </summary>
        public string Label { get; set; } = null;
        /// <summary>
        /// Metadata siteName
        /// </summary>
        public string SiteName { get; set; } = null;
        /// <summary>
        /// image(optional)
        /// Property references WELNEFENMedia.Id
        /// </summary>
        public int MediaId { get; set; } = 0;

        /// <summary>
        /// LinkUrl - added for join query with welnefenMedia table.
        /// </summary>
        public string LinkUrl { get; set; }

        /// <summary>
        /// Row id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string LinkText { get; set; }
        public string FavouriteIconPath { get; set; }
        public string Logo { get; set; }
        public string Thumbnail { get; set; }
        public bool IsDetailsOnly { get; set; }
        public string Contact { get; set; }
        public int ContactType { get; set; }
        public string Message { get; set; }
        public int MessageType { get; set; }

        /// <summary>
        /// Alias for Id: reading or writing RowID reads or writes Id.
        /// </summary>
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
