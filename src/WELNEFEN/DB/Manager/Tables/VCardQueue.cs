using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: VCardQueue
    /// </summary>
    [Table("VCardQueue")]
    public sealed partial class VCardQueue : INotifyPropertyChanged
    {
        public VCardQueue() 
        {

        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int AttachmentId { get; set; }
        public string OriginFilePath { get; set; }
        public string TempFilePath { get; set; }
        public string MimeType { get; set; }
        public int MessageType { get; set; }
        public string DestinationAssetID { get; set; }
        public string Filename { get; set; }
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// Alias of OriginFilePath. Column names the column it mirrors, and [Ignore] prevents a
        /// second column.
        /// </summary>
        [Ignore, Column("OriginFilePath")]
        public string FilePath { get => OriginFilePath; set => OriginFilePath = value; }
        [Ignore]
        public int ID { get => Id; set => Id = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"VCardQueue{{ RowID='{RowID}', ID='{ID}', OriginFilePath='{OriginFilePath}', TempFilePath='{TempFilePath}', MimeType='{MimeType}', MessageType='{MessageType}', DestinationAssetID='{DestinationAssetID}', Filename='{Filename}', Date='{Date}'}}";
        }

        /// <summary>
        /// Two queue entries are equal when their OriginFilePath matches, whatever their Id. That
        /// lets the same file count as one entry.
        /// </summary>
        public override bool Equals(object obj)
        {
            VCardQueue item = obj as VCardQueue;
            if (item == null)
            {
                return false;
            }

            // String.Equals is ordinal and case-sensitive. A null OriginFilePath on this instance
            // throws NullReferenceException.
            return this.OriginFilePath.Equals(item.OriginFilePath);
        }

        /// <summary>
        /// Hashes the same field Equals compares. The constant only offsets the value, and a null
        /// OriginFilePath throws here too.
        /// </summary>
        public override int GetHashCode()
        {
            return 1637298220 + OriginFilePath.GetHashCode();
        }
    }
}
