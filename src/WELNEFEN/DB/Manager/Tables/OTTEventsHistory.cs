using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: OTTEventsHistory
    /// </summary>
    [Table("OTTEventsHistory")]
    public sealed partial class OTTEventsHistory
    {
        public OTTEventsHistory() 
        {

        }

        /// <summary>
        /// Shares [Table("OTTEventsHistory")] with OttEventsHistoryRecord, which names its key Id
        /// rather than ID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Ph { get; set; }
        public string EventID { get; set; }
        public string LastEvent { get; set; }
        public bool Done { get; set; }

        /// <summary>
        /// ID is left out of the text.
        /// </summary>
        public override string ToString()
        {
            return $"OTTSyncSnapshot{{ Ph='{Ph}', EventID='{EventID}', LastEvent='{LastEvent}', Done='{Done}'}}";
        }
    }
}
