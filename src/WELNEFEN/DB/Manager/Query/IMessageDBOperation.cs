using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods to perform some operation in Message DBService
    * @details This class contains methods to perform some operation in Message DBService
    */
    [Guid(1949436882u, 5625, 22505, 69, 228, 144, 92, 128, 249, 224, 197)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(MessageDbOperation))]
    internal interface IMessageDBOperationStatic
    {
        /**
        * @fn TryInsertConversation
        * 
        * @brief
        * By giving conversation object, this method will try to insert the conversation object in Conversation table
        * 
        * @param[in]
        * conversation - Conversation table object
        * 
        * @return
        * Returns -1 if fails else int conversationID
        *
        */
        int TryInsertConversation(Conversation conversation);

        /**
        * @fn UpdateStatusType
        * 
        * @brief
        * This method updates the status type of a message
        * 
        * @param[in]
        * 
        * int messageID -> message ID of the message which status should to be updated
        * MessageStatusType statusType -> status type to be updated
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        bool UpdateStatusType(int messageID, MessageStatusType statusType);
        
        /**
        * @fn UpdateMessageSourceType
        * 
        * @brief
        * This method updates the source type of a message
        * 
        * @param[in]
        * 
        * int messageId -> message ID of the message which source should to be updated
        * MessageSourceType messageSourceType -> source of the message -> OTT/WELNEFEN
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        bool UpdateMessageSourceType(int messageId, MessageSourceType messageSourceType);
        
        /**
        * @fn UpdateErrorCode
        * 
        * @brief
        * This method will update the error code of any sent message
        * 
        * @param[in]
        * int messageID - Message ID which needs to be updated
        * int errorCode - Error code
        * string errorMessage - Error Message if any
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        bool UpdateErrorCode(int messageID, int errorCode, string errorMessage);

        /**
        * @fn UpdateOTTMessageIdByClientMessageId
        * 
        * @brief
        * Update ott message id by client message id
        * 
        * @param[in]
        * 
        * clientMessageId
        * ottMessageId
        * createdOn
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        bool UpdateOTTMessageIdByClientMessageId(string clientMessageId, string ottMessageId, DateTime createdOn);
        
        /**
        * @fn UpdateClientMessageIdByMessageId
        * 
        * @brief
        * Update client message id by message id
        * 
        * @param[in]
        * int messageId , string clientMessageId
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        bool UpdateClientMessageIdByMessageId(int messageId, string clientMessageId);

        /**
        * @fn UpdateWELNEFENMessageId
        * 
        * @brief
        * Update welnefen message id by message id
        * 
        * @param[in]
        * messageID
        * WELNEFENMessageId
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        bool UpdateWELNEFENMessageId(int messageID, string WELNEFENMessageId);

        /**
        * @fn MarkAsDeleteByMessageId
        * 
        * @brief
        * Method to delete all message by message Id
        * 
        * @param[in]
        * int messageId
        * 
        * @return
        * true  - if delete operation is successfull
        * false - if delete operation is failed
        *
        */
        bool MarkAsDeleteByMessageId(int messageId);
        
        /**
        * @fn MarkAsDeleteByUID
        * 
        * @brief
        * Method to delete all message by UID
        * 
        * @param[in]
        * string m_uid
        * 
        * @return
        * true  - if delete operation is successfull
        * false - if delete operation is failed
        *
        */
        bool MarkAsDeleteByUID(string m_uid);
        
        /**
        * @fn MarkAsReadByMessageId
        * 
        * @brief
        * Mark as read message by message id
        * 
        * @param[in]
        * int messageId
        * 
        * @return
        * true  - if read operation is successfull
        * false - if read operation is failed
        *
        */
        bool MarkAsReadByMessageId(int messageId);

        /**
        * @fn MarkAsReadByUID
        * 
        * @brief
        * Mark as read message by UID
        * 
        * @param[in]
        * string m_uid -> UID needs to be marked as read
        * 
        * @return
        * true  - if mark as read operation is successfull
        * false - if mark as read operation is failed
        *
        */
        bool MarkAsReadByUID(string m_uid);

        /**
        * @fn MarkAsReadByConversationId
        * 
        * @brief
        * Mark all messages of a conversation as read
        * 
        * @param[in]
        * int conversationId -> Mark all messages as read for this conversation
        * 
        * @return
        * true  - if mark as read operation is successfull
        * false - if mark as read operation is failed
        *
        */
        bool MarkAsReadByConversationId(int conversationId);

        /**
        * @fn MarkAsDeleteByConversationId
        * 
        * @brief
        * Algorithm for delete all message from conversations
        * 1. Mark all message as delete
        * 2. Delete messages matchings
        * 3. Delete Messages
        * 4. Call for maintenance function
        * 
        * @param[in]
        * int conversationId -> Conversation for which messages should be deleted
        * 
        * @return
        * true  - if operation is sucessful
        * false - if operation got failed
        *
        */
        bool MarkAsDeleteByConversationId(int conversationId);

        /**
        * @fn TransDeleteMessageByMessageId
        * 
        * @brief
        * Method to delete all message table (hard delete) by message Id
        * Trans operation is used to delete attachment, delivery status and message
        * 
        * @param[in]
        * int messageId
        * 
        * @return
        * true - if delete operation is successfull
        * false - if delete operation is failed
        *
        */
        bool TransDeleteMessageByMessageId(int messageId);
        
        /**
        * @fn TransInsertMessage
        * 
        * @brief
        * This method inserts the incoming / outgoing message to DB
        * 
        * @param[in]
        * 
        * message -> Message table parameter object
        * messageMapping -> messageMapping table parameter object -> this needs to be populated & made due to normalization
        * deliveryStatusList -> Vector list of delivery status table object
        * attachmentList -> For MMS Attachments list
        * group -> Group table parameter object
        * 
        * @return
        * int -> Returns the message ID if successful
        *
        */
        int TransInsertMessage(Message message, MessageMapping messageMapping, IVector<DeliveryStatus> deliveryStatusList, IVector<Attachment> attachmentList, Group group);

        /**
        * @fn TransUpdateLocalMessageId
        * 
        * @brief
        * Method to update local message id by message id.
        * Trans to update both local message and LocalMessageId in MessageMapping table
        * 
        * @param[in]
        * string localMessageId
        * int messageId
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        [Overload("TransUpdateLocalMessageId1")]
        bool TransUpdateLocalMessageId(string localMessageId, int messageId);

 /**
        * @fn TransUpdateLocalMessageId
        * 
        * @brief
        * This method update localMessageID in DB
        * 
        * @param[in]
        * string localMsgId
        * string hash
        * bool isMatchedUsingHash
        * 
        * @return
        * true - if update operation is successfull
        * false - if update operation is failed
        *
        */
        [Overload("TransUpdateLocalMessageId2")]
        bool TransUpdateLocalMessageId(string localMsgId, string hash, bool isMatchedUsingHash);

        /**
        * @fn TransUpdateUIdMappingByLocalMessageId
        * 
        * @brief
        * Update UID
        * 
        * @param[in]
        * uid,welnefenMessageId, hash, isMatched,serverTime, messageSize, isIncoming, localMessageId
        * 
        */
       bool TransUpdateUIdMappingByLocalMessageId(int uid, string welnefenMessageId, string hash, bool isMatched, DateTime serverDateTimeOffset, float messageSize, bool isIncoming, string localMessageId);

       /**
        * @fn TransUpdateUId
        * 
        * @brief
        * Update UID
        * 
        */
       bool TransUpdateUId(int uid, string welnefenMessageId, string hash, bool isMatchedUsingHash, IVector<DeliveryStatus> listDeliveryStatus, DateTime serverDateTimeOffset, float messageSize, bool isIncoming);

       /**
        * @fn TransUpdateByOTTMessageId
        * 
        * @brief
        * This method update message, messsagemapping, OTTMessageId ,WelnefenMessageId, delivery status for an incoming OTT message
        * 
        * @param[in]
        * oTTMessageId, listDeliveryStatus
        * 
        * @return
        * Mesasge object, if exception occurs return null 
        *
        */
       Message TransUpdateByOTTMessageId(string oTTMessageId, IVector<DeliveryStatus> listDeliveryStatus);

        /**
        * @fn TransOTTMessageReadDeliveryStatusUpdate
        * 
        * @brief
        * Get delivery status
        * 
        */
       IVector<int> TransOTTMessageReadDeliveryStatusUpdate(string oTTGroupId, DateTime lastSeenDateTime, DeliveryStatus updatedDeliveryStatus);

        /**
        * @fn TransInsertLinks
        * 
        * @brief
        * Update link table and get insert links in LinkQueue
        * 
        */
       bool TransInsertLinks(IVector<string> webLinks, int messageId);

        /**
        * @fn TransInsertUpdateOTTGroupIdById
        * 
        * @brief
        * Transaction method to update the group/conversation Information for Outgoing Requests
        * 
        * @param[in]
        * int messageId - Message Identifier
        * int conversationId - Conversation Identifier
        * string OTTGroupId - Group ID of the Conversation
        * group - Group instance with all the information about the Conversation
        * 
        * @return
        * Boolean - Status of the event
        *
        */
        bool TransInsertUpdateOTTGroupIdById(int messageId, int conversationId, string OTTGroupId, Group group);

        /**
        * @fn OTTMessageUnReadUpdate
        * 
        * @brief
        * Update unread count for the conversation
        * 
        * @param[in]
        * oTTGroupId
        * lastSeenDateTime
        * 
        * @return
        * Updated conversation
        *
        */
        Conversation OTTMessageUnReadUpdate(string oTTGroupId, DateTime lastSeenDateTime);
    }
}
