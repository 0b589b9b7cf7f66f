/*
 * Holds one row of the Attachment table, describing a file attached to a message. It stores the
 * MIME header, type, local file and thumbnail paths, size, server and remote ids, dimensions, and
 * upload and download flags. Properties are plain storage, and setting them raises no
 * PropertyChanged event, so a bound view learns of a change only when RaisePropertyChanged is
 * called by name. The put_ methods forward to the matching setters, so callers can assign through
 * a method instead of a property.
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
    [Table("Attachment")]
    public sealed class AttachmentRecord : INotifyPropertyChanged, IPayload, IAttachmentClass
    {
        /// <summary>
        /// Backing field for FileName; the property adds no logic around it, so it behaves like an
        /// auto-property.
        /// </summary>
        private string fileName;

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MessageId { get; set; }
        public string GroupId { get; set; }
        public string MIMEHeader { get; set; }
        public AttachmentType AttachmentType { get; set; }
        public bool IsLocation { get; set; }
        public bool IsSaved { get; set; }
        public string FileName
        {
            get => this.fileName;
            set => this.fileName = value;
        }
        public string FilePath { get; set; }
        public string ThumbnailPath { get; set; }
        public string ThumbnailFileName { get; set; }
        public long Size { get; set; }
        public string ServerAttachmentId { get; set; }
        public string RemoteId { get; set; }
        public int Duration { get; set; }
        public string MediaUrl { get; set; }
        public bool IsUploaded { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool IsDownloaded { get; set; }

        /// <summary>
        /// Each put_ method below assigns through its property, so the effect is the same as a
        /// direct assignment: a stored value and no event.
        /// </summary>
        public void put_Id(int value) => this.Id = value;
        public void put_FileName(string value) => this.FileName = value;
        public void put_FilePath(string value) => this.FilePath = value;
        public void put_MIMEHeader(string value) => this.MIMEHeader = value;
        public void put_AttachmentType(AttachmentType value) => this.AttachmentType = value;
        public void put_IsLocation(bool value) => this.IsLocation = value;
        public void put_IsSaved(bool value) => this.IsSaved = value;
        public void put_ServerAttachmentId(string value) => this.ServerAttachmentId = value;
        public void put_Size(long value) => this.Size = value;
        public void put_GroupId(string value) => this.GroupId = value;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Turns a lambda such as () =&gt; FileName into the name "FileName" and raises the event
        /// with that name.
        /// </summary>
        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Casts the lambda body to MemberExpression, so a body that is not a plain member access,
        /// like () =&gt; Size + 1, throws InvalidCastException.
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        /// <summary>
        /// Invokes through a null-conditional, so with no subscribers nothing happens; the name is
        /// not checked against real properties.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
