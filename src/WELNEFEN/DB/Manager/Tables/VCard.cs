using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: VCard
    /// </summary>
    [Table("VCard")]
    public sealed partial class VCard : INotifyPropertyChanged
    {
        public VCard() 
        {

        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int AttachmentId { get; set; }
        public string ContactName { get; set; }
        public int VCardType { get; set; }
        public string Encoding { get; set; }
        public string Kind { get; set; }
        public string Note { get; set; }
        public string PhotoMedia { get; set; }
        public string TimeStampMedia { get; set; }
        public string RevisionDate { get; set; }
        public string GeneratorName { get; set; }
        public string ProductID { get; set; }
        public bool Preferred { get; set; }
        public int ContactType { get; set; }

        /// <summary>
        /// [Ignore]d, so the property list exists only in memory. VCardProperty rows carry their
        /// own VCardId column.
        /// </summary>
        [Ignore]
        public IList<VCardProperty> IgnoreProp_VcardProperties { get; set; }
        /// <summary>
        /// ID and RowID alias Id. Setting either one sets the primary key.
        /// </summary>
        [Ignore]
        public int ID { get => Id; set => Id = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Leaves out AttachmentId, ContactName, VCardType and the property list.
        /// </summary>
        public override string ToString()
        {
            return $"VCard{{ RowID='{RowID}', ID='{ID}', Encoding='{Encoding}', Kind='{Kind}', Note='{Note}', PhotoMedia='{PhotoMedia}', TimeStampMedia='{TimeStampMedia}', RevisionDate='{RevisionDate}', GeneratorName='{GeneratorName}', ProductID='{ProductID}', Preferred='{Preferred}', ContactType='{ContactType}'}}";
        }
    }
}
