using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;
namespace WELNEFEN.DB.Manager.Tables
{
    [Table("MessageMapping")]
    public sealed partial class MessageMapping : INotifyPropertyChanged, IPayload
    {

        /// <summary>
        /// WELNEFENMessage
        /// Property references WELNEFENMessage.Id
        /// </summary>
        public int MessageId { get; set; } = 0;
        /// <summary>
        /// Conversation
        /// Property references Conversation.Id
        /// </summary>
        public int ConversationId { get; set; } = 0;
        /// <summary>
        /// MessageBox
        /// Property references MessageBox.Id
        /// </summary>
        public int MessageBoxId { get; set; } = 0;
        /// <summary>
        /// Message Sequence Id
        /// </summary>
        public int SeqID { get; set; } = 0;
        /// <summary>
        /// Notification Id
        /// Server generate value
        /// </summary>
        public string NotificationId { get; set; } = null;
        /// <summary>
        /// Symbol letters in key[]
        /// U-UnRead, R-Read, D-Deleted
        /// </summary>
        public string Status { get; set; } = null;
        /// <summary>
        /// DeliveryInfo1
        /// </summary>
        public string DeliveryInfo1 { get; set; } = null;
        /// <summary>
        /// DeliveryInfo2
        /// </summary>
        public string DeliveryInfo2 { get; set; } = null;
        /// <summary>
        /// Time of Day Index
        /// 0-Morning, 1-Afternoon, 2-Evening, 3-Night, 4-All Day
        /// </summary>
        public int TimeOfDay { get; set; } = 0;
        /// <summary>
        /// Attributes
        /// if Delete All, Card returned will be coded now as 'AttributesDelAll'
        /// if Delete This, Card returned will be coded now as 'AttributesDelOne'
        /// </summary>
        public string Attributes { get; set; } = null;
        /// <summary>
        /// Read Status
        /// Starts as 0 when message has not been centered. Set to 1 when card is centered.
        /// This flag exists as a convenience for the client
        /// </summary>
        public int Read { get; set; } = 0;
        /// <summary>
        /// Company name
        /// </summary>
        public string Name { get; set; } = null;
        /// <summary>
        /// IconLink for Group or Conversation.
        /// </summary>
        public string Iconlink { get; set; } = null;
        /// <summary>
        /// Payment status -only in Order Model
        /// </summary>
        public int PaymentStatus { get; set; } = 0;

        /// <summary>
        /// This class and MessageMappingRecord both carry [Table("MessageMapping")], but their
        /// property sets differ: MessageId is the only name both declare. A property renamed or
        /// added here changes nothing in the other class. None of the auto-properties raise this
        /// event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers, the null-conditional call does nothing. propertyName is passed on
        /// unchecked, so a misspelt name still raises an event that matches no property.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
