/*
 * Holds one row of the WELNEFENMedia table, describing a media item for a message. It stores the
 * MIME header, type, size, dimensions, upload and download flags and URLs, a notification id, full
 * file and thumbnail paths, and an error code. Properties are plain storage with no notification.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("WELNEFENMedia")]
    public sealed class WelnefenMediaRecord : INotifyPropertyChanged, IPayload, IVMAMediaClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// An int here, while AttachmentRecord.GroupId is a string, so moving values between the
        /// two needs a conversion.
        /// </summary>
        public int GroupId { get; set; }
        public int MessageId { get; set; }
        public string MIMEHeader { get; set; }
        public AttachmentType AttachmentType { get; set; }
        public bool IsSaved { get; set; }
        public long Size { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool IsUploaded { get; set; }
        public bool IsDownloaded { get; set; }
        public string UploadedMediaUrl { get; set; }
        public string DownloadMediaUrl { get; set; }
        public string NotificationId { get; set; }
        public string FullyQualifiedFilePath { get; set; }
        public string FullyQualifiedThumbnailPath { get; set; }
        /// <summary>
        /// An int that defaults to 0; this class defines no values for it.
        /// </summary>
        public int ErrorCode { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
