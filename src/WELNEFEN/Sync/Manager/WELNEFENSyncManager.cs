namespace WELNEFEN.Sync.Manager
{
    using System;
    using System.Collections.Generic;
    using WELNEFEN.Global.Common;
    using WELNEFEN.Global.Common.Enums;
    using WELNEFEN.Global.Log;

    using Windows.Networking.Connectivity;

    /// <summary>
    /// WELNEFEN.Sync.Manager component
    /// </summary>
    public sealed class WELNEFENSyncManager : IVMASyncManager
    {
        /// <summary>
        /// Initializes the component instance
        /// </summary>
        public extern WELNEFENSyncManager(
            string serverURL,
            int serverPort,
            string mdn,
            string loginToken);

        /// <summary>
        /// Raised when changes to User Settings are made, as a result of call screening or as a result of application notifications
        /// </summary>
        public static extern event System.EventHandler<WELNEFENUserSettingsEventArgs> WELNEFENUserSettingsUpdatedEvent;

        /// <summary>
        /// Perform a synchronization with the IMAP server
        /// Inbox Processing:
        ///     Monitor Low memory situations to ensure app stability
        ///     Call function to process Inbox (Fetch new inbox messages, delete IMAP server messages, Ask WELNEFEN Server to return pending Messages on pending list and Ask WELNEFEN Server to remove messages on pending deleted list )
        ///     Conduct a second Pass of Inbox (Fetch new messages not yet downloaded in first pass)
        ///     Perform a General IMAP Sync
        ///     Delete Messages that are expired
        ///     Declare Key UI Objects for Thread Sync (Conversation List, Gallery MRU, MediaViewer MRU, Current Conversation Messages) 
        ///     Update IMAP ModSequence values to the local database
        ///     Complete IMAP Synchronization
        ///     Memory Logging
        ///     Raise Notifications
        ///     XINBOX Processing:
        ///         Process XINBOX
        ///         Memory Logging
        /// </summary>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int PerformSync();

        /// <summary>
        /// this function is used to process XUPDATE IMAP Messages posted to the XINBOX Folder
        ///     Process XUPDATE Messages in the XINBOX, read conversation IDs of updated messages, update DB and raise notifications
        /// </summary>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error 
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int ProcessXUPDATE();

        /// <summary>
        /// this function is used to send a new WELNEFEN Message to an existing conversation or
        /// sends a new WELNEFEN message to a new conversation
        /// </summary>
        /// <param name="eventId">the UID of the ProcessedMessages Database DB Event to be sent</param>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error 
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int SendMessage(int eventId);

        /// <summary>
        /// this function is used to delete the message with the Messages UID passed as an argument as long as the current
        /// conversation ID is the same as the Conversation IDs stored in the WELNEFENMessages object passed as a Parameter
        /// This function calls the IMAP Server and performs the delete on the server and then performs a fetch of the
        /// most current sync data and updates UI and local database where required
        /// </summary>
        /// <param name="messageUID">the Message UID to be deleted from the server</param>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error 
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int DeleteMessage(int messageUID);

        /// <summary>
        /// this function is used to delete the ither or a both conversation Participant's conversation
        /// The HighestMessageId of current local conversation is needed to which the Server is used to reference the conversation
        /// and perform remote delete
        /// </summary>
        /// <param name="conversationID">the Conversation ID to be deleted from the server</param>
        /// <param name="HighestMessageId">the Highest Message ID from the Current Conversation data set</param>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error 
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int DeleteConversation(
            string conversationID,
            int HighestMessageId);

        /// <summary>
        /// this function is used to mark a message as read/unread
        /// based on the messageItem.WELNEFENMessageBox property is either Move Inbox or XInbox
        /// the message is set as read and this information is updated to the IMAP server for cross device consistency
        /// </summary>
        /// <param name="HighestMessageId">the Message UID to be marked as Read/unread</param>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error 
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int MarkMessageRead(int HighestMessageId);

        /// <summary>
        /// this function calls the IMAP Server to mark a conversation as Read as well as mark all messages in the conversation as Read locally in the local database
        /// the message is set as read and this information is updated to the IMAP server for cross device consistency
        /// </summary>
        /// <param name="conversationID">the conversation to mark as read</param>
        /// <param name="HighestMessageId">the Highest Message ID from the Current Conversation data set</param>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error 
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int MarkConversationRead(
            string conversationID,
            int HighestMessageId);

        /// <summary>
        /// this function is used to send a new XTYPE message
        /// </summary>
        /// <param name="senderMDN">the MDN of the current user</param>
        /// <param name="conversationID">the Conversation ID to which this new Message is being sent</param>
        /// <param name="bTyping">declares whether the current user is typing or has stopped typing</param>
        /// <returns>
        ///     0 no error
        ///     > 0 for Authentication Error
        ///     -1 for DB error
        ///     -31 for IMAP Connect Error
        ///     -32 for IMAP user authentication error 
        ///     -33 for IMAP search error
        ///     -34 for IMAP list messages error
        ///     -35 for IMAP Account Logout Error
        ///     -36 for IMAP Append error
        ///     -37 No name specified
        /// </returns>
        public extern int XType(
            string senderMDN,
            string conversationID,
            bool bTyping);

        /// <summary>
        /// this function is used to log the memory utilization in KB for the current session or periodically to determine memory allocation for the app
        /// </summary>
        public extern void MemoryLog();

        #region IMAP IDLE Fetches

        /// <summary>
        /// this function is used to download message attachments into the App Local folders location
        /// </summary>
        /// <param name="eventID">the ID of the Event Entry from which the Attachment will be downloaded</param>
        /// <param name="uid">the IMAP Message UID from which the attachment is to be downloaded from</param>
        /// <returns>status whether attachments were fetched or not</returns>
        public extern bool FetchAttachments(int eventID, int uid);

        /// <summary>
        /// this function is used to fetch all new WELNEFEN messages generated through IMAP IDLE or upon App Launch
        /// </summary>
        /// <param name="eventID">the ID of the Event Entry from which the Attachment will be downloaded</param>
        /// <param name="uid">the IMAP Message UID from which the attachment is to be downloaded from</param>
        /// <returns>status of whether the message was fetched or not</returns>
        public extern bool FetchMessage(int eventID, int uid);

        #endregion


        #region XSEND Session Interruption

        /// <summary>
        /// this function is used to Start XSEND Session in which numerous operatins take place, 
        /// this operation is performed to lock access to IMAP Interactions
        /// </summary>
        public extern void StartPersistSendSession();

        /// <summary>
        /// this function is used to end the start of Send IMAP Interactions
        /// </summary>
        public extern void EndPersistSendSession();
        #endregion

        #region XUPDATE Session Interruption

        /// <summary>
        /// this function is used to Start XUPDATE Session in which numerous operatins take place, 
        /// this operation is performed to lock access to IMAP Interactions

        /// On XLOGIN message when on XCallWait page
        /// On XGONE received when current AU is watching this message
        /// </summary>
        public extern void StartPersistXUpdateSession();

        /// <summary>
        /// this function is used to end the start of XUPDATE IMAP Interactions
        /// </summary>
        public extern void EndPersistXUpdateSession();
        #endregion

        /// <summary>
        /// this function is used to unsubscribe from XType events, Typiing Events
        /// </summary>
        public extern void UnSubscribeFromXTypeEvents();


        #region SyncManager statics
        /// <summary>
        /// this function is used to determin wheter or not there is an Internet Connection
        /// </summary>
        public static extern bool IsConnectedToInternet();

        /// <summary>
        /// save the IMAP Mod Sequence values to the database during the Sign On Process,
        /// this new process is used as a result of IMAP IDLE and must be performed due
        /// to user actions on other devices
        /// </summary>
        /// <param name="serverURL">the IMAP Server Name</param>
        /// <param name="mdn">the User's MDN</param>
        /// <param name="loginToken">the User's Login Token</param>
        /// <param name="ServerPort">the IMAP Server Port</param>
        /// <returns>whether mod sequences were successfuly saved or not</returns>
        public static extern bool SaveModSequences(
            string serverURL,
            string mdn,
            string loginToken,
            int ServerPort);

        /// <summary>
        /// this function is used to manage WELNEFEN Mute / Unmute User Events and posts notifications to WELNEFEN User Settings Change Event Subscribers
        /// </summary>
        public static extern void HandleWELNEFENMuteUnMute();

        #endregion
    }
}
