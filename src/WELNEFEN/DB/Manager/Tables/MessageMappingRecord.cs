/*
 * Holds one row of the MessageMapping table. It joins a MessageId, LocalMessageId and UID to
 * WELNEFENMessageId, two dump keys and a Hash, together with a matched flag and an int dump type.
 * All fields are plain storage with no validation or notification.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("MessageMapping")]
    public sealed partial class MessageMappingRecord : INotifyPropertyChanged, IMessageMappingClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MessageId { get; set; }
        public string LocalMessageId { get; set; }
        public int UID { get; set; }
        public string WELNEFENMessageId { get; set; }
        public string WELNEFENMessageDumpKey { get; set; }
        public string WifiStoreDumpKey { get; set; }
        public string Hash { get; set; }
        /// <summary>
        /// False until set; the class itself never derives it from Hash or the ids.
        /// </summary>
        public bool IsMatched { get; set; }
        public int MessageDumpedType { get; set; }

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
