/*
 * A queue row that holds two notification ids, a timestamp and the SendData text. Unlike most
 * sibling tables, it does not implement IPayload.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("EventQueue")]
    public sealed class EventQueue : INotifyPropertyChanged
    {
        public string NotificationId { get; set; }

        public string OTTBacoverNotificationId { get; set; }

        /// <summary>
        /// Set from the local clock when the object is constructed.
        /// </summary>
        public DateTime NotificationTimeStamp { get; set; } = DateTime.Now;

        public string SendData { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
