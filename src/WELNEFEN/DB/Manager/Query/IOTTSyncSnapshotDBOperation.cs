using Windows.Foundation;
using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods for OTT sync snapshot C U operation 
    * @details This class contains methods for OTT sync snapshot C U D operation 
    */
    [Guid(2625348086u, 13237, 24420, 68, 121, 188, 202, 217, 38, 189, 116)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(OTTSyncSnapshotDBOperation))]
    internal interface IOTTSyncSnapshotDBOperationStatic
    {
        /**
        * @fn SaveOTTSyncSnapshot
        * 
        * @brief
        * If OTT sync snap is already there it will update maxTime or minTime based on which one came wider
        * else it will insert new
        * 
        */
        bool SaveOTTSyncSnapshot(string OTTGroupId, DateTime MaxTime, DateTime MinTime);
    }
}
