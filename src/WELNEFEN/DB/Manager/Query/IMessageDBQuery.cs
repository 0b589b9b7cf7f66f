using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods to retrive about Message data from DataBase
    * @details This class contains methods to retrive about Message data from DataBase
    */
    [Guid(2023482055u, 5497, 20569, 93, 231, 218, 10, 75, 191, 148, 181)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(MessageQuery))]
    internal interface IMessageDBQueryStatic
    {
        /**
        * @fn GetFirstUnreadMessageId
        *
        * @brief
        * Get the message Id of the firt unread message
        *
        * @param[in]
        * int conversationId
        *
        * @return
        * int messageId
        *
        */
        int GetFirstUnreadMessageId(int conversationId);

        /**
        * @fn GetAllMessagesMarkedAsDeletedByConversationId
        *
        * @brief
        * Get all messages for a particular conversation marked as delete
        *
        * @param[in]
        * int conversationId
        *
        * @return
        * Vector of message
        *
        */
        IVector<Message> GetAllMessagesMarkedAsDeletedByConversationId(int conversationId);

        /**
        * @fn GetMessageIdByCreatedOn
        *
        * @brief
        * This function gets MessageId by CreatedOn
        *
        * @param[in]
        * CreatedOn
        *
        * @return
        * MessageId of the Message created on passed in CreatedOn
        *
        */
        int GetMessageIdByCreatedOn(DateTime createOn);
        
        /**
        * @fn GetMessageIdByOTTMessageId
        *
        * @brief
        * This function gets Message by OTTMessageId
        *
        * @param[in]
        * OTTMessageId
        *
        * @return
        * message object
        *
        */
        Message GetMessageIdByOTTMessageId(string oTTMessageId);

        /**
        * @fn CheckMessageExistByLocalMessageId
        * 
        * @brief
        * This method will check whether any message with a perticular
        * Local Message Id exist or not
        * Incase if Message is not sent, it will be stored with Local 
        * Message Id and will be populated with Message Id on response
        * from server. This will be used to check whether we already stored it
        * in DB or not
        * 
        * @param[in]
        * string localMessageId -> Local Message Id of the new message
        * 
        * @return
        * true  - Message already exists in DB
        * false - Message does not exists in DB
        *
        */
        bool CheckMessageExistByLocalMessageId(string localMessageId);

        /**
        * @fn CheckMessageExistByMMSCID
        * 
        * @brief
        * This method will check whether any message with a perticular
        * MMSC Id exist or not
        * This will be used to check whether we already stored it
        * in DB or not
        * 
        * @param[in]
        * string mmscID -> mmscID of the new message
        * 
        * @return
        * true  - Message already exists in DB
        * false - Message does not exists in DB
        *
        */
        bool CheckMessageExistByMMSCID(string mmscID);
        
        /**
        * @fn GetMessageById
        *
        * @brief
        * This function provides messages by message id from Message table
        *
        * @param[in]
        * int id
        *
        * @return
        * Message
        *
        */
        Message GetMessageById(int id);

        /**
        * @fn GetMessageByUID
        *
        * @brief
        * This function provides messages by UID
        *
        * @param[in]
        * int UID
        *
        * @return
        * Message
        *
        */
        Message GetMessageByUID(int uid);

        /**
        * @fn GetMessageByLocalMessageId
        *
        * @brief
        * This function provides messages by local message id from Message table
        *
        * @param[in]
        * string localMessageId
        *
        * @return
        * Message
        *
        */
        Message GetMessageByLocalMessageId(string localMessageId);

        /**
        * @fn GetMessageByClientMessageId
        *
        * @brief
        * This function provides messages by client id from Message table
        *
        * @param[in]
        * string clientMessageId
        *
        * @return
        * Message
        *
        */
        [Overload("GetMessageByClientMessageId1")]
        Message GetMessageByClientMessageId(string clientMessageId);

        /**
        * @fn GetMessageByClientMessageId
        *
        * @brief
        * This function provides messages by client id from Message table
        *
        * @param[in]
        * string clientMessageId
        * string ottGroupId
        *
        * @return
        * Message
        *
        */
        [Overload("GetMessageByClientMessageId2")]
        Message GetMessageByClientMessageId(string clientMessageId, string ottGroupId);

        /**
        * @fn GetAllMessagesContainingTheString
        * 
        * @brief
        * This method will return all messages containing the search string
        * 
        * @param[in]
        * string searchString
        * 
        * @return
        * IVector<SearchMessageView> messages
        *
        */
        IVector<SearchMessageView> GetAllMessagesContainingTheString(string searchString);

        /**
        * @fn GetMessagesByGroupIdTypeAndCreatedOn
        *
        * @brief
        * This method gets message by group id, type and createdOn
        *
        * @param[in]
        * OTTGroupId, createdOn, contentType, labelString
        *
        * @return
        * message
        *
        */
        IVector<Message> GetMessagesByGroupIdTypeAndCreatedOn(string oTTgroupId, DateTime createdOn, MessageContentType contentType, string labelString);

        /**
        * @fn GetMessageCount
        *
        * @brief
        * Returns Message Count
        *
        * @param[in]
        * int conversationId
        * 
        * @return
        * Message Count
        *
        */
        int GetMessageCount(int conversationId);


        /**
        * @fn GetTotalMessageCount
        *
        * @brief
        * Returns Message Count
        *
        * @return
        * Message Count
        *
        */
        int GetTotalMessageCount();

        /**
        * @fn GetAllMessagesByConversationId
        *
        * @brief
        * This function provides messages by conversation id from Message table
        *
        * @param[in]
        * int conversationId
        *
        * @return
        * IVector<Message>
        *
        */
        IVector<Message> GetAllMessagesByConversationId(int conversationId);

        /**
        * @fn GetAllAttachmentsForMessageId
        * 
        * @brief
        * This method retrieves all attachments related to a message
        * 
        * @param[in]
        * int messageId -> Message Id for which attachments needs to be retrived
        * 
        * @return
        * IVector<Attachment> attachmentList
        *
        */
        IVector<Attachment> GetAllAttachmentsForMessageId(int messageId);

        /**
        * @fn GetLatestWELNEFENMessage
        *
        * @brief
        * This function provides latest WELNEFEN message by
        * the association with conversation id from Message table
        *
        * @param[in]
        * int conversationID
        *
        * @return
        * Message
        *
        */
        Message GetLatestWELNEFENMessage(int conversationID);

        /**
        * @fn GetMessageIndexByConversationId
        *
        * @brief
        * This function  gets the reqested messages which we want to
        * load with the virtual scrolling.
        *
        * @param[in]
        * int conversationId, uint messageId
        *
        * @return
        * index of requested message
        *
        */
        int GetMessageIndexByConversationId(int conversationId, uint messageId);

        /**
        * @fn GetMessagesByConversationId
        *
        * @brief
        * This function  gets the reqested messages which we want to
        * load with the virtual scrolling.
        *
        * @param[in]
        * int conversationId, uint rowIndex, uint fetchCount
        *
        * @return
        * IVector<Message> messages
        *
        */
        IVector<Message> GetMessagesByConversationId(int conversationId, uint rowIndex, uint fetchCount);

        /**
        * @fn GetListOfMessageIds
        * 
        * @brief
        * This method get message Id from message table for given conversation
        * and from OTT if In server group is deleted, then message stored in OTT
        * set last message created datetime as Oldest Time Range Request value
        * 
        * @param[in]
        * 
        * int conversationId -> conversation Id for which message Id needs to be returned
        * bool includeOttCreatedMsgId -> bool value to add/not add OTT created message(s) in result
        * 
        * @return
        * Vector list (Int)
        *
        */
        IVector<int> GetListOfMessageIds(int conversationId, bool includeOttCreatedMsgId);

        /**
        * @fn GetSecondHighestMessage
        *
        * @brief
        * Get the second highest message created on in the
        * database associated with the current
        * conversation.
        *
        * @param[in]
        * int conversationId, int messageId
        *
        * @return
        * 2nd highest message in the DB of the
        * current conversation.
        *
        */
        Message GetSecondHighestMessage(int conversationId, int messageId);

        /**
        * @fn GetLatestMsgsGreaterthanDateTimeOffset
        *
        * @brief
        * Get the Latest messages greater than DateTime.
        * This is to update DeliveryStatus for Outgoing Messages
        *
        * @param[in]
        * int conversationId, DateTime lastMessageCreatedOn
        *
        * @return
        * Vector of messages(Sent Message)
        *
        */
        IVector<Message> GetLatestMsgsGreaterthanDateTimeOffset(int conversationId, DateTime lastMessageCreatedOn);

        /**
        * @fn GetLatestMsgIdsLesserThanTimeOffsetAndNotDeleted
        *
        * @brief
        * Get the Latest message ids lesser than DateTime and Not deleted.
        * This is to update DeliveryStatus for Outgoing Messages
        *
        * @param[in]
        * int conversationId, DateTime lastMessageCreatedOn
        *
        * @return
        * Vector of message ids
        *
        */
        IVector<int> GetLatestMsgIdsLesserThanTimeOffsetAndNotDeleted(int conversationId, DateTime lastMessageCreatedOn);

        /**
        * @fn GetHighestMessageUId
        *
        * @brief
        * Gets the highest message having uid for given conversation
        *
        * @param[in]
        * int conversationId
        *
        * @return
        * Message object
        *
        */
        Message GetHighestMessageUId(int conversationId);

        /**
        * @fn GetOTTMessageAfterLastSeen
        *
        * @brief
        * Get the messages from the database which is created after the user's
        * last seen date time. This is used on unread updates for the conversation
        *
        * @param[in]
        * group
        * lastSeenDateTime
        * incomingMsgs 
        *
        * @return
        * vector of messages
        * message id as string values
        *
        */
        IVector<string> GetOTTMessageAfterLastSeen(Group group, DateTime lastSeenDateTime, bool incomingMsgs);
        
        /**
        * @fn IsConversationHasBothOTTAndWELNEFENMessage
        *
        * @brief
        * This function is to check whether conversation has the messages from both OTT and WELNEFEN
        *
        * @param[in]
        * int covnersationId
        *
        * @return
        * true - or - false
        *
        */
        bool IsConversationHasBothOTTAndWELNEFENMessage(int covnersationId);

        /**
        * @fn GetListOfDeletedOTTMessageIdByConversationId
        *
        * @brief
        * Get message id deleted message by conversation id
        *
        * @param[in]
        * int conversationId
        *
        * @return
        * IVector<string> of messageId from OTT
        *
        */
        IVector<string> GetListOfDeletedOTTMessageIdByConversationId(int conversationId);
    }
}
