/*
 * Holds one row of the AttachmentTemp table. Its columns match AttachmentRecord's from Id through
 * RemoteId, but it has no duration, media URL, size-in-pixels, upload or download fields and no
 * change notification.
 */
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("AttachmentTemp")]
    public sealed class AttachmentTempRecord : IAttachmentTempClass
    {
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
            get => fileName;
            set => fileName = value;
        }
        public string FilePath { get; set; }
        public string ThumbnailPath { get; set; }
        public string ThumbnailFileName { get; set; }
        public long Size { get; set; }
        public string ServerAttachmentId { get; set; }
        public string RemoteId { get; set; }

        /// <summary>
        /// The only put_ setter in this class; it writes FileName through the property, whose
        /// backing field adds no logic.
        /// </summary>
        public void put_FileName(string value) => FileName = value;
    }

}
