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
    public sealed partial class MessageMapping : INotifyPropertyChanged
    {
        public MessageMapping() 
        {

        }

        public int RowID { get; set; }
        public string Type { get; set; }
        public string URI { get; set; }

        /// <summary>
        /// Reads and writes MessageId, so both names always hold the same value. It carries
        /// [Ignore], unlike RowID, Type and URI.
        /// </summary>
        [Ignore]
        public int MessageID { get => MessageId; set => MessageId = value; }

        public override string ToString()
        {
            // RowID, Type and URI are declared only in this part of the class.
            return $"MessageMapping{{ RowID='{RowID}', MessageID='{MessageID}', Type='{Type}', URI='{URI}'}}";
        }
    }
}
