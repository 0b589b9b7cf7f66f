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
    /// Table: UserComment
    /// </summary>
    [Table("UserComment")]
    public sealed partial class UserComment : INotifyPropertyChanged, IPayload
    {
        public UserComment() 
        {

        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MessageId { get; set; }
        public string OTTMessageId { get; set; }
        public string OTTProfileId { get; set; }
        public string Comment { get; set; }
        public string Emoticon { get; set; }
        public DateTimeOffset CreatedDateTime { get; set; }
        public string ProfileName { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// C# forbids a member named like its enclosing type, hence the suffix on this UserComment
        /// column.
        /// </summary>
        public string UserComment1 { get; set; }

        /// <summary>
        /// Differs from OTTProfileId only in the case of one letter. It is an alias, and [Ignore]
        /// keeps the table to one column.
        /// </summary>
        [Ignore]
        public string OTTprofileId { get => OTTProfileId; set => OTTProfileId = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            // Prints only the row id and UserComment1.
            return $"UserComment{{ RowID='{RowID}', UserComment='{UserComment1}'}}";
        }
    }
}
