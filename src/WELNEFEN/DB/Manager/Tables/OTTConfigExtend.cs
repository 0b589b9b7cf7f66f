/*
 * Maps a row of fifteen int status flags, all starting at 1. They form three groups of five,
 * brand, consumer and group model, and each group covers center, read, hide, delete and click. The
 * brand and consumer names follow the pattern BrandNotificationHold…Status and
 * ConsumerNotificationHold…Status. In the group-model set only the center flag keeps the Hold word
 * (GroupModelHoldCenterStatus); the others are GroupModelReadStatus, GroupModelHideStatus,
 * GroupModelDeleteStatus and GroupModelClickStatus. A new object therefore has every flag at 1
 * until a caller or the mapper assigns another value.
 */
using System.ComponentModel;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.Global.Common.Data;
namespace WELNEFEN.DB.Manager.Tables
{
    [Table("OTTConfigExtend")]
    public sealed partial class OTTConfigExtend : INotifyPropertyChanged, IPayload
    {
        /// <summary>
        /// isBrandNotificationHoldCenter
        /// </summary>
        public int BrandNotificationHoldCenterStatus { get; set; } = 1;
        /// <summary>
        /// isBrandNotificationHoldRead
        /// </summary>
        public int BrandNotificationHoldReadStatus { get; set; } = 1;
        /// <summary>
        /// isBrandNotificationHoldHide
        /// </summary>
        public int BrandNotificationHoldHideStatus { get; set; } = 1;
        /// <summary>
        /// isBrandNotificationHoldDelete
        /// </summary>
        public int BrandNotificationHoldDeleteStatus { get; set; } = 1;
        /// <summary>
        /// isBrandNotificationHoldClick
        /// </summary>
        public int BrandNotificationHoldClickStatus { get; set; } = 1;
        /// <summary>
        /// isConsumerNotificationHoldCenter
        /// </summary>
        public int ConsumerNotificationHoldCenterStatus { get; set; } = 1;
        /// <summary>
        /// isConsumerNotificationHoldRead
        /// </summary>
        public int ConsumerNotificationHoldReadStatus { get; set; } = 1;
        /// <summary>
        /// isConsumerNotificationHoldHide
        /// </summary>
        public int ConsumerNotificationHoldHideStatus { get; set; } = 1;
        /// <summary>
        /// isConsumerNotificationHoldDelete
        /// </summary>
        public int ConsumerNotificationHoldDeleteStatus { get; set; } = 1;
        /// <summary>
        /// isConsumerNotificationHoldClick
        /// </summary>
        public int ConsumerNotificationHoldClickStatus { get; set; } = 1;
        /// <summary>
        /// isGroupModelNotificationHoldCenter
        /// </summary>
        public int GroupModelHoldCenterStatus { get; set; } = 1;
        /// <summary>
        /// isGroupModelModelNotificationHoldRead
        /// </summary>
        public int GroupModelReadStatus { get; set; } = 1;
        /// <summary>
        /// isGroupModelModelNotificationHoldHide
        /// </summary>
        public int GroupModelHideStatus { get; set; } = 1;
        /// <summary>
        /// isGroupModelModelNotificationHoldDelete
        /// </summary>
        public int GroupModelDeleteStatus { get; set; } = 1;
        /// <summary>
        /// isGroupModelModelNotificationHoldClick
        /// </summary>
        public int GroupModelClickStatus { get; set; } = 1;
        /// <summary>
        /// No setter raises this event, because every flag is a plain auto-property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// After changing one or more flags, a caller must call this with each property name so
        /// that bound views see the new value; otherwise they keep showing the old one.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
