/*
 * Maps a Message row with the same columns as MessageMapping except MessageId, but without
 * IPayload or doc comments. The auto-properties raise no events, so RaisePropertyChanged must be
 * called after a change for bound views to refresh.
 */
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;
using WELNEFEN.Global.Common.Enums;
using System.Linq.Expressions;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Message")]
    public sealed partial class Message : INotifyPropertyChanged
    {

        /// <summary>
        /// No column in this class carries a PrimaryKey attribute, and every int starts at 0 and
        /// every string at null.
        /// </summary>
        public int ConversationId { get; set; } = 0;
        public int MessageBoxId { get; set; } = 0;
        public int SeqID { get; set; } = 0;

        public string NotificationId { get; set; } = null;

        public string Status { get; set; } = null;

        public string DeliveryInfo1 { get; set; } = null;

        public string DeliveryInfo2 { get; set; } = null;

        public int TimeOfDay { get; set; } = 0;

        public string Attributes { get; set; } = null;

        public int Read { get; set; } = 0;

        public string Name { get; set; } = null;

        public string Iconlink { get; set; } = null;

        public int PaymentStatus { get; set; } = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
