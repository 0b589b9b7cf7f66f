using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("OTTEventsHistory")]
    internal sealed class OttEventsHistoryRecord : IOTTEventsHistoryClass
    {
    }

}
