using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
         * @brief This class providing methods to get about MessageMapping Table data from DataBase
         * @details This class providing methods to get about MessageMapping Table data from DataBase
         */
    [Guid(3883725768u, 29122, 21467, 97, 16, 222, 100, 186, 131, 129, 36)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(MessageMappingQuery))]
    internal interface IMessageMappingDBQueryStatic
    {
        /**
         * @fn GetMessageIdByUID
         *
         * @brief
         * Tries to find the message by the incoming UID
         *
         * @param[in]
         * int UID
         *
         * @return
         * int MessageId
         *
         */
        int GetMessageIdByUID(int uid);

        /**
        * @fn GetMessageIdByWELNEFENMessageId
        *
        * @brief
        * Return Message Id for a WELNEFENMessage ID value
        *
        * @param[in]
        * string welnefenMessageId
        *
        * @return
        * int messageId
        *
        */
        int GetMessageIdByWELNEFENMessageId(string welnefenMessageId);

        /**
         * @fn GetMessageByUID
         *
         * @brief
         * Tries to find the complete message by the incoming UID
         *
         * @param[in]
         * int UID
         *
         * @return
         * IVector<MessageMatchingView> of Matching Views of the message
         *
         */
        IVector<MessageMatchingView> GetMessageByUID(int uId);
        /**
        * @fn MessageIdExists
        *
        * @brief
        * This method returns if the MessageId is available in Welnefen DB or not
        *
        * @param[in]
        * int MessageId -> Message ID
        *
        * @return
        * true - if message id exists in DB
        * false - if message id does not exists in DB
        *
        */
        bool MessageIdExists(int MessageId);

        /**
         * @fn MessageUIDExists
         *
         * @brief
         * This method is used to check whether the uid is already mapped or not
         *
         * @param[in]
         * int uid ->  UID from UMS
         *
         * @return
         * true - if uid is already mapped else false
         *
         */
        bool MessageUIDExists(int uid);

        /**
        * @fn IsMessagMatchedByMessageId
        *
        * @brief
        * This method returns if the message is matcehd or not
        *
        * @param[in]
        * int messageId -> Message ID
        *
        * @return
        * true - if message is matched and isMatched value will be 1
        * false - if message is not mapped and isMatched value will be 0
        *
        */
        bool IsMessagMatchedByMessageId(int messageId);

        /**
        * @fn GetMessageByWELNEFENMessageId
        *
        * @brief
        * Tries to find the message by the incoming welnefenMessageId
        *
        * @param[in]
        * string welnefenMessageId
        *
        * @return
        * IVector<MessageMatchingView> of Matching Views of the message
        *
        */
        IVector<MessageMatchingView> GetMessageByWELNEFENMessageId(string welnefenMessageId);

        /**
        * @fn GetMessageByIsMatchAndHash
        *
        * @brief
        * Get the messages which is not matched and has the same hash as parameter
        *
        * @param[in]
        * string hash
        *
        * @return
        * A vector of matching views
        *
        */
        IVector<MessageMatchingView> GetMessageByIsMatchAndHash(string hash);

        /**
        * @fn MessageHashExists
        *
        * @brief
        * This method retrieves the hash all messageHash, if match isNotMatched
        * 
        * @param[in]
        * string hash
        * 
        * @return
        * vector of message mappings matching the hash
        *
        */
        IVector<MessageMapping> MessageHashExists(string hash);

        /**
        * @fn GetMessageIdByLocalMessageId
        *
        * @brief
        * Return MessageId by LocalMessageId
        *
        * @param[in]
        * LocalMessageId
        *
        * @return
        * messageId
        *
        */
        int GetMessageIdByLocalMessageId(string localMessageId);

        /**
        * @fn GetMessageIdByHash
        *
        * @brief
        * Get Message Id by Hash value
        *
        * @param[in]
        * string hash
        * int uid
        * string localMessageId
        * string welnefenMessageId
        *
        * @return
        * interger id
        *
        */
        int GetMessageIdByHash(string hash, int uid, string localMessageId, string welnefenMessageId);

        /**
        * @fn GetMessageByWELNEFENMessageDumpKey
        *
        * @brief
        * Get Message by WELNEFENMessageDumpKey
        *
        * @param[in]
        * string welnefenMessageDumpKey
        *
        * @return
        * vector of matching views
        *
        */
        IVector<MessageMatchingView> GetMessageByWELNEFENMessageDumpKey(string welnefenMessageDumpKey);


        /**
        * @fn GetMessageByWifiStoreDumpKey
        *
        * @brief
        * Get Message by wifi store dump key
        *
        * @param[in]
        * string wifiStoreDumpKey
        *
        * @return
        * vector of matching views
        *
        */
        IVector<MessageMatchingView> GetMessageByWifiStoreDumpKey(string wifiStoreDumpKey);
    }
}
