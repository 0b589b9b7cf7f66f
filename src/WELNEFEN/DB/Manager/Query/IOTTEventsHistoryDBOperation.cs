using WELNEFEN.DB.Manager.Tables;
using System;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class provides methods involed for C UD operation on OTTEventsHistoryDBOperation table
    * @details This class provides methods involed for C UD operation on OTTEventsHistoryDBOperation table
    */
    [Guid(2579931981u, 40643, 24478, 123, 223, 21, 189, 36, 255, 195, 185)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(OTTEventsHistoryDBOperation))]
    internal interface IOTTEventsHistoryDBOperationStatic
    {
        /**
        * @fn InsertOTTEventsHistory
        * 
        * @brief
        * Insert OTT Events
        * 
        */
        bool InsertOTTEventsHistory(OTTEventsHistory ottEventsHistory);

        /**
        * @fn DeleteOTTEventHistory
        * 
        * @brief
        * Delete OTT Events Archive event for the provided id
        * 
        */
        bool DeleteOTTEventHistory(int Id);
    }
}
