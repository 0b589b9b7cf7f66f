using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods Link preview related operation in DB
    * @details This class contains methods Link preview related operation in DB
    */ 
    [Guid(537430554u, 37784, 23176, 70, 235, 49, 55, 147, 49, 56, 22)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(LinkPreviewQuery))]
    internal interface ILinkPreviewDBQueryStatic
    {
        /**
        * @fn GetLinkPreviewByConversationId
        * 
        * @brief
        * Get Link preview list for given conversation Id
        * 
        * @param[in]
        * int conversationId
        * 
        * @return
        * IVector<LinkPreview>
        *
        */
        IVector<LinkPreview> GetLinkPreviewByConversationId(int conversationId);
        
        /**
        * @fn GetLinkPreviewByMessageIdAndLinkText
        * 
        * @brief
        * Get link preview for given message id and link text
        * 
        * @param[in]
        * int messageId, string linkText
        * 
        * @return
        * LinkPreview
        *
        */
        LinkPreview GetLinkPreviewByMessageIdAndLinkText(int messageId, string linkText);
        
        /**
        * @fn IsLinkPreviewExist
        * 
        * @brief
        * Check if link preview exist for given message id and link text
        * 
        * @param[in]
        * int messageId, string linkText
        * 
        * @return
        * bool
        *
        */
        bool IsLinkPreviewExist(int messageId, string linkText);
        
        /**
        * @fn GetLinkPreviewByMessageId
        * 
        * @brief
        * Get Link preview list for given message id
        * 
        * @param[in]
        * int messageId
        * 
        * @return
        * IVector<LinkPreview>
        *
        */
        IVector<LinkPreview> GetLinkPreviewByMessageId(int messageId);
        
        /**
        * @fn GetAllLinkPreview
        * 
        * @brief
        * Get all link preview
        * 
        * @return
        * IVector<LinkPreview>
        *
        */
        IVector<LinkPreview> GetAllLinkPreview();
    }
}
