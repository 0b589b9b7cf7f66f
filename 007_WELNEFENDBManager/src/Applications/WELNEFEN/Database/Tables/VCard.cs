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

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"VCard{{ RowID='{RowID}', ID='{ID}', Encoding='{Encoding}', Kind='{Kind}', Note='{Note}', PhotoMedia='{PhotoMedia}', TimeStampMedia='{TimeStampMedia}', RevisionDate='{RevisionDate}', GeneratorName='{GeneratorName}', ProductID='{ProductID}', Preferred='{Preferred}', ContactType='{ContactType}'}}";
        }
    }
}
