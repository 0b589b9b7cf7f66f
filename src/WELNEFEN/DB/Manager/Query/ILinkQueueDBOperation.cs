using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods Link queue related operation in DB
    * @details This class contains methods Link queue related operation in DB
    */
    [Guid(2507314754u, 30531, 22259, 75, 246, 174, 136, 48, 214, 27, 40)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(LinkQueueOperation))]
    internal interface ILinkQueueDBOperationStatic
    {

       /**
        * @fn TransDeleteLinkQueueAndUpdateLinkPreview
        * 
        * @brief
        * Trans for delete link queue and update link preview
        * 
        * @param[in]
        * LinkQueue linkQueue
        * LinkPreview linkPreview
        * 
        * @return
        * bool
        *
        */
        bool TransDeleteLinkQueueAndUpdateLinkPreview(LinkQueue linkQueue, LinkPreview linkPreview);
    }
}
