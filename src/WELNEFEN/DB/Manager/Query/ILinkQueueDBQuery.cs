using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;
using WELNEFEN.DB.Manager.Tables;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods Link queue related operation in DB
    * @details This class contains methods Link queue related operation in DB
    */ 
    [Guid(95552277u, 42977, 22391, 120, 68, 33, 168, 17, 116, 51, 150)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(LinkQueueQuery))]
    internal interface ILinkQueueDBQueryStatic
    {
        /**
        * @fn GetAllLinkQueue
        * 
        * @brief
        * Get all Link Queue
        * 
        * @return
        * IVector<LinkQueue>
        *
        */
        IVector<LinkQueue> GetAllLinkQueue();
        
        /**
        * @fn IsLinkQueueExist
        * 
        * @brief
        * Check if the link queue exist for given message id and link text
        * 
        * @param[in]
        * int messageId , string linkText
        * 
        * @return
        * bool
        *
        */
        bool IsLinkQueueExist(int messageId, string linkText);
        
        /**
        * @fn GetAllLinkQueueByMessageId
        * 
        * @brief
        * Get all Link Queue for given message
        * 
        * @param[in]
        * int messageId
        * 
        * @return
        * IVector<LinkQueue>
        *
        */
        IVector<LinkQueue> GetAllLinkQueueByMessageId(int messageId);
        
        /**
        * @fn GetLast_N_LinkQueues
        * 
        * @brief
        * Get last N link queues
        * 
        * @param[in]
        * int lastNIndex
        * 
        * @return
        * IVector<LinkQueue>
        *
        */
        IVector<LinkQueue> GetLast_N_LinkQueues(int lastNIndex);
        }
    }
