/*
 * Holds one row of the UserComment table: comment text and an emoticon from an OTT profile on a
 * message, with the creation time. The message is referenced both by the local MessageId and by
 * OTTMessageId. All are auto-properties, so nothing raises PropertyChanged unless
 * RaisePropertyChanged is called by name.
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
    [Table("UserComment")]
    public sealed class UserCommentRecord : INotifyPropertyChanged, IPayload, IUserCommentClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MessageId { get; set; }
        public string OTTMessageId { get; set; }
        public string OTTProfileId { get; set; }
        public string Comment { get; set; }
        public string Emoticon { get; set; }
        /// <summary>
        /// Holds DateTimeOffset.MinValue until assigned.
        /// </summary>
        public DateTimeOffset CreatedDateTime { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        /// <summary>
        /// With no subscribers, nothing is called.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
