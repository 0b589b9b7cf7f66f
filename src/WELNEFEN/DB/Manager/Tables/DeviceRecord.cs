/*
 * Holds one row of the Device table describing a device registration. It stores ids, name, type,
 * model, login token, push URL, OS version, app name, a prefix and a failed-attempt counter.
 * Unlike most tables here, no property carries a key attribute. Properties are plain storage
 * without notification.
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
    [Table("Device")]
    public sealed class DeviceRecord : INotifyPropertyChanged, IPayload, IDeviceClass
    {
        public string DeviceId { get; set; }
        public string OTTProfileId { get; set; }
        public string DeviceName { get; set; }
        public DeviceType DeviceType { get; set; }
        public string DeviceModel { get; set; }
        public string LoginToken { get; set; }
        public string PushNotificationURL { get; set; }
        public string OSVersion { get; set; }
        /// <summary>
        /// A plain int with no bounds or increment logic in this class; any counting happens in
        /// callers.
        /// </summary>
        public int FailedAttempts { get; set; }
        public string AppName { get; set; }
        public int DevicePrefix { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Throws when the lambda's body isn't a member access.
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
