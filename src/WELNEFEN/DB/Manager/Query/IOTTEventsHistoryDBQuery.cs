using WELNEFEN.DB.Manager.Tables;
using System;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods for OTTEventsHistoryDBQuery table C operation
    * @details This class contains methods for OTTEventsHistoryDBQuery table C operation
    */
    [Guid(1109895457u, 21917, 22999, 96, 238, 77, 191, 156, 98, 176, 84)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(OTTEventsHistoryDBQuery))]
    internal interface IOTTEventsHistoryDBQueryStatic
    {
        /**
        * @fn GetAllOTTEventHistory
        * 
        * @brief
        * Get all OTT Events
        * 
        * @return
        * OTTEventsHistory list
        *
        */
        IVector<OTTEventsHistory> GetAllOTTEventHistory();
    }
}
