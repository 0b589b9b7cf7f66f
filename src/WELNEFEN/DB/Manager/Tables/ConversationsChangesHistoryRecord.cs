/*
 * Holds one row of the ConversationsChangesHistory table, pairing its own Id with a
 * ConversationId. Nothing else is stored, and no setter raises PropertyChanged.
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
    [Table("ConversationsChangesHistory")]
    public sealed partial class ConversationsChangesHistoryRecord : INotifyPropertyChanged, IPayload, IConversationsChangesHistoryClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ConversationId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// The hash follows Id once it is nonzero and is the object hash before that. A record
        /// added to a HashSet while its Id is 0 therefore hashes differently after Id is set.
        /// </summary>
        public override int GetHashCode() => Id != 0 ? Id : base.GetHashCode();

        /// <summary>
        /// Equality remains by reference, independent of Id.
        /// </summary>
        public override bool Equals(object obj) => base.Equals(obj);
    }

}
