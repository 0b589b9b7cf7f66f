using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELNEFEN.Global.Log;
using Windows.ApplicationModel.Contacts;

namespace WELNEFEN.Library.Store.ChatContactStore
{
    /// <summary>
    /// The device's contact store, read only: InitAsync opens it, FindContactsAsync finds contacts by name, number or e-mail.
    /// </summary>
    public sealed class WELNEFENContactStore
    {
        private static Logger Log = new Logger(LoggerSessionType.WELNEFEN);
        private ContactStore contactStore;

        public async Task InitAsync()
        {
            try
            {
                if (contactStore == null)
                {
                    // Opened once, read-only. A failure is logged and leaves it null, so the next
                    // call tries again.
                    contactStore = await ContactManager.RequestStoreAsync(ContactStoreAccessType.AllContactsReadOnly);
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }

        public async Task<IList<Contact>> FindContactsAsync(string name)
        {
            IList<Contact> contacts = new List<Contact>();
            try
            {
                if (contactStore == null)
                {
                    await InitAsync();
                }
                // Any failure, including a store that could not be opened, is logged and gives an
                // empty list.
                contacts = (await contactStore.FindContactsAsync(name)).ToList();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            return contacts;
        }
    }
}
