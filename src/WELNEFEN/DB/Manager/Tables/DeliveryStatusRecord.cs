/*
 * Holds one row of the DeliveryStatus table: for one MessageId and Recipient, a status, delivery
 * and read times, and a read flag. All are auto-properties without notification. The class keeps
 * no link between IsRead and ReadDateTime, so callers must keep the two consistent.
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
    [Table("DeliveryStatus")]
    public sealed class DeliveryStatusRecord : INotifyPropertyChanged, IPayload, IDeliveryStatusClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MessageId { get; set; }
        public string Recipient { get; set; }
        public MessageStatusType Status { get; set; }
        /// <summary>
        /// Unset times hold DateTimeOffset's default, MinValue, not null.
        /// </summary>
        public DateTimeOffset DeliveryDateTime { get; set; }
        public DateTimeOffset ReadDateTime { get; set; }
        public bool IsRead { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        /// <summary>
        /// Fires only for names passed in; no setter in this class calls it.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
