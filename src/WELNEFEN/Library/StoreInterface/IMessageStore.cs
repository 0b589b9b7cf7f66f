using System.Threading.Tasks;
using Windows.ApplicationModel.Chat;

namespace WELNEFEN.Library.StoreInterface
{
    /// <summary>
    /// The device's chat message store, as the app keeps its messages in step with it
    /// </summary>
    public interface IMessageStore
    {
        /// <summary>
        /// A message was created in the device's store: keep it in the app's store, matched with the server's copy
        /// </summary>
        Task<bool> ProcessMessageCreatedEvent(ChatMessage message);

        /// <summary>
        /// Fetches one message of the device's chat store by its local message id, as a task to
        /// await.
        /// </summary>
        Task<ChatMessage> GetMessageAsync(string localMessageId);
    }

    /// <summary>
    /// The app's own message store (the WELNEFEN store)
    /// </summary>
    public interface IVMAStore
    {
    }
}
