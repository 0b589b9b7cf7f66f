/*
 * Holds one Key/Value string pair of the OTTConfigExtend table. It mirrors OttConfigRecord's Key
 * and Value but marks no primary key and has no OverWrite flag or value list. Its setters raise no
 * notification.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("OTTConfigExtend")]
    public sealed class OttConfigExtendRecord : INotifyPropertyChanged, IOTTConfigExtendClass
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Throws if the lambda body isn't a member access.
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
