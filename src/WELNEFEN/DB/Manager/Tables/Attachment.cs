using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// One file attached to a message. It links to the message by MessageId or NotificationId and
    /// to its media by MediaId; 0 and null defaults mean the link is not set.
    /// </summary>
    [Table("Attachment")]
    public sealed class Attachment : INotifyPropertyChanged, IPayload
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
        /// WELNEFENMedia
        /// Property references WELNEFENMedia.Id
        /// </summary>
        public int MediaId { get; set; } = 0;

        /// <summary>
        /// Image Width
        /// </summary>
        public uint ImageWidth { get; set; } = 0;
        /// <summary>
        /// Image Height
        /// </summary>
        public uint ImageHeight { get; set; } = 0;

        /// <summary>
        /// Attachment Name and Uniqlue
        /// </summary>
        public string AttachmentName { get; set; } = null;
        /// <summary>
        /// File Path
        /// </summary>
        public string AttachmentPath { get; set; } = null;

        /// <summary>
        /// File Size
        /// </summary>
        public uint Size { get; set; } = 0;
        /// <summary>
        /// Content Type
        /// </summary>
        public string Type { get; set; } = null;

        /// <summary>
        /// File is downloaded to local directory or not
        /// </summary>
        public bool IsDownloaded { get; set; } = false;

        /// <summary>
        /// File is selected or not
        /// </summary>
        public bool IsSelected { get; set; } = false;

        /// <summary>
        /// Retort Counter
        /// </summary>
        public uint RetortCounter { get; set; } = 0;

        /// <summary>
        /// Cursor Position
        /// </summary>
        public uint CursorPos { get; set; } = 0;

        /// <summary>
        /// Gesture
        /// </summary>
        public bool IsGestureItem { get; set; } = false;

        public bool IsSlideShow { get; set; } = false;

        /// <summary>
        /// The auto-implemented properties never raise this event on their own.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call this after changing a property, or bound UI keeps showing the old value.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
