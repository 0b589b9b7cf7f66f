/*
 * A plain holder, with no Table attribute, for an int Id and two notification id strings.
 */
namespace WELNEFEN.DB.Manager.Tables
{
    public sealed class MaxNotificationId
    {
        public int Id { get; set; } = 0;
        public string OTTNotificationId { get; set; } = null;
        public string OTTBackNotificationId { get; set; } = null;
    }
}
