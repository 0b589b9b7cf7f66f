/*
 * Each DeliveryStatus row pairs a string value with its own DateTime for the acknowledge,
 * transmitted, delivered and viewed stages of one notification, plus a size and an int sent flag.
 */
using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("DeliveryStatus")]
    public sealed class DeliveryStatus : INotifyPropertyChanged, IPayload
    {
        public string NotificationId { get; set; }

        public string OTTBacoverNotificationId { get; set; }

        /// <summary>
        /// Taken from the local clock when the object is constructed; the other DateTime fields
        /// have no initializer and stay DateTime.MinValue until assigned.
        /// </summary>
        public DateTime NotificationTimeStamp { get; set; } = DateTime.Now;

        public string Acknowledge { get; set; }

        public DateTime AcknowledgeDateTime { get; set; }

        public string Transmitted { get; set; }

        public DateTime TransmittedDateTime { get; set; }

        public string Delivered { get; set; }

        public DateTime DeliverDateTime { get; set; }

        public string Viewed { get; set; }

        public DateTime ViewedDateTime { get; set; }

        public int MessageSize { get; set; } = 0;

        public int IsSent { get; set; } = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters do not call this, so a caller must raise the event after changing a field.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
