using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: MessageMapping
    /// </summary>
    [Table("MessageMapping")]
    public sealed partial class MessageMapping : INotifyPropertyChanged
    {
        public MessageMapping() 
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"MessageMapping{{ RowID='{RowID}', MessageID='{MessageID}', Type='{Type}', URI='{URI}'}}";
        }
    }
}
