using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
         * @brief This class provides query methods on SyncSnapshot Table
         * @details This class provides query methods on SyncSnapshot Table
         */
    [Guid(4205017327u, 53774, 24330, 107, 37, 6, 115, 144, 119, 150, 228)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(SyncSnapshotDBQuery))]
    internal interface ISyncSnapshotDBQueryStatic
    {
        /**
         * @fn GetSyncSnapshot
         *
         * @brief
         * On passing the ConversationId, the sync details associated with it can be
         * retrieved.
         *
         * @param[in]
         * string conversationID
         *
         * @param[out]
         * int maxUID, int minUID
         *
         * @return
         *  to indicate the status of the extraction
         *
         */
        bool GetSyncSnapshot(string conversationID, out int maxUID, out int minUID);

        /**
        * @fn IsSyncSnapshotExists
        * 
        * @brief
        * This method checks whether a sync snapshot exists for the conversation
        * 
        * @param[in]
        * string ConversationID
        * 
        * @return 
        * bool - to show if any sync snapshot exists
        * 
        */ 
        bool IsSyncSnapshotExists(string ConversationID);
        }
}
