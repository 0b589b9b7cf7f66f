/*
 * Declares the synchronization operations that WELNEFENSyncManager implements, so callers can
 * depend on this contract; every method except MemoryLog returns an int.
 */
namespace WELNEFEN.Sync.Manager
{
    /// <summary>
    /// the synchronization operations offered by the WELNEFEN.Sync.Manager component
    /// </summary>
    public interface IVMASyncManager
    {
        /// <summary>
        /// WELNEFENSyncManager's documentation lists 0 as success, positive values as
        /// authentication errors and negative values as database or IMAP errors for these int
        /// results.
        /// </summary>
        int PerformSync();

        int ProcessXUPDATE();

        int SendMessage(int eventId);

        int DeleteMessage(int messageUID);

        int DeleteConversation(string conversationID, int HighestMessageId);

        int MarkMessageRead(int HighestMessageId);

        int MarkConversationRead(string conversationID, int HighestMessageId);

        int XType(string senderMDN, string conversationID, bool bTyping);

        void MemoryLog();
    }
}
