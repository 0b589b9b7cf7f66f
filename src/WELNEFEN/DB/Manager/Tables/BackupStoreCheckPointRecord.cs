/*
 * Holds one row of the BackupStoreCheckPoint table: a store conversation id, the last recorded
 * message id and three completion flags. Every property is an auto-property, so changing one
 * raises no PropertyChanged; a listener hears only explicit RaisePropertyChanged calls.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("BackupStoreCheckPoint")]
    public sealed class BackupStoreCheckPointRecord : INotifyPropertyChanged, IBackupStoreCheckPointClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string StoreConversationId { get; set; }
        /// <summary>
        /// Zero until assigned, as an int default; the class does not compare it against any
        /// message.
        /// </summary>
        public int LastRecordedMessageId { get; set; }
        public bool IsInitialBackupDone { get; set; }
        public bool IsBackupDone { get; set; }
        public bool IsUIDMappingDone { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Requires the lambda body to be a member access; anything else fails the cast.
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
