using Windows.Foundation;
using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods for OTT sync snapshot table C operation 
    * @details This class contains methods for OTT sync snapshot table C operation 
    */
    [Guid(4086992415u, 12999, 20665, 74, 141, 119, 209, 81, 57, 214, 36)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(OTTSyncSnapshotDBQuery))]
    internal interface IOTTSyncSnapshotDBQueryStatic
    {
        /**
        * @fn GetOTTSyncSnapshot
        * 
        * @brief
        * Get OTT sync snapshot 
        * 
        * @param[out]
        * maxTime, minTime
        * 
        * @return
        * bool
        *
        */
        bool GetOTTSyncSnapshot(string OTTGroupId, out DateTime maxTime, out DateTime minTime);
        
        /**
        * @fn IsOTTSyncSnapshotExistsByOTTGroupId
        * 
        * @brief
        * Check if the OTT sync snapshot is there in db for the given OTT groupId
        * 
        * @return
        * bool
        *
        */
        bool IsOTTSyncSnapshotExistsByOTTGroupId(string OTTGroupId);
    }
}
