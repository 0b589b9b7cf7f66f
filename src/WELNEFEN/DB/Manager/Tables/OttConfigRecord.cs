/*
 * Holds one configuration entry of the OTTConfig table, keyed by the string Key, with a Value, an
 * OverWrite flag and an in-memory list of values. Its setters raise no PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("OTTConfig")]
    public sealed class OttConfigRecord : INotifyPropertyChanged, IOTTConfigClass
    {
        /// <summary>
        /// Key is the primary key without auto-increment, so the caller supplies it and no two
        /// entries can share one.
        /// </summary>
        [PrimaryKey]
        public string Key { get; set; }
        public string Value { get; set; }
        public bool OverWrite { get; set; }
        /// <summary>
        /// Not stored in the table; it is null until assigned and is not derived from Value in this
        /// class.
        /// </summary>
        [Ignore]
        public IList<string> IgnoreProp_ListOfValues { get; set; }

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
