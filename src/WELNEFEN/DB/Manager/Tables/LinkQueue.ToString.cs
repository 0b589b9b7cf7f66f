using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: LinkQueue
    /// </summary>
    public sealed partial class LinkQueue : INotifyPropertyChanged
    {

        public LinkQueue() 
        {

        }

        /// <summary>
        /// RowID and ID both print Id, so the same number appears twice. Link, LocalId and the
        /// fetch flags are not printed.
        /// </summary>
        public override string ToString()
        {
            return $"LinkQueue{{ RowID='{RowID}', ID='{ID}', Url='{Url}', Contact='{Contact}', ContactType='{ContactType}', Message='{Message}', MessageType='{MessageType}', Date='{Date}'}}";
        }
    }
}
