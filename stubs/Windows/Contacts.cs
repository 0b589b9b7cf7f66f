// Stand-in for the Windows Runtime (the UWP host): Windows.ApplicationModel.Contacts, the device's
// contact store, holding the contacts that the start or a test adds with ContactManager.AddContact.
// FindContactsAsync(text) finds contacts whose name contains the text, whose e-mail address is the
// text, or whose phone number ends with the text's digits (or the other way round, 7 digits at least).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.ApplicationModel.Contacts
{
    public enum ContactStoreAccessType { AppContactsReadWrite = 0, AllContactsReadOnly = 1, AllContactsReadWrite = 2 }

    public sealed class ContactPhone
    {
        public string Number { get; set; } = "";
    }

    public sealed class ContactEmail
    {
        public string Address { get; set; } = "";
    }

    public sealed class Contact
    {
        public string Id { get; internal set; } = "";

        public string FirstName { get; set; } = "";

        public string LastName { get; set; } = "";

        public string DisplayNameOverride { get; set; } = "";

        public string DisplayName
        {
            get { return !string.IsNullOrEmpty(DisplayNameOverride) ? DisplayNameOverride : (FirstName + " " + LastName).Trim(); }
        }

        public IList<ContactPhone> Phones { get; } = new List<ContactPhone>();

        public IList<ContactEmail> Emails { get; } = new List<ContactEmail>();
    }

    public static class ContactManager
    {
        private static readonly List<Contact> _contacts = new List<Contact>();
        private static readonly ContactStore _store = new ContactStore();

        /// <summary>The host's part: puts a contact on the device.</summary>
        public static void AddContact(Contact contact)
        {
            lock (_contacts)
            {
                contact.Id = (_contacts.Count + 1).ToString();
                _contacts.Add(contact);
            }
        }

        /// <summary>The host's part: removes every contact from the device.</summary>
        public static void ClearContacts()
        {
            lock (_contacts)
            {
                _contacts.Clear();
            }
        }

        public static IAsyncOperation<ContactStore> RequestStoreAsync(ContactStoreAccessType accessType)
        {
            return Task.FromResult(_store).AsAsyncOperation();
        }

        internal static List<Contact> Snapshot()
        {
            lock (_contacts)
            {
                return _contacts.ToList();
            }
        }
    }

    public sealed class ContactStore
    {
        internal ContactStore()
        {
        }

        public IAsyncOperation<IReadOnlyList<Contact>> FindContactsAsync(string searchText)
        {
            string text = (searchText ?? "").Trim();
            string digits = new string(text.Where(char.IsDigit).ToArray());
            List<Contact> found = ContactManager.Snapshot().Where(c =>
                (text.Length > 0 && c.DisplayName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                || c.Emails.Any(e => string.Equals(e.Address, text, StringComparison.OrdinalIgnoreCase))
                || c.Phones.Any(p => SameNumber(p.Number, digits))).ToList();
            return Task.FromResult((IReadOnlyList<Contact>)found).AsAsyncOperation();
        }

        private static bool SameNumber(string number, string digits)
        {
            string own = new string((number ?? "").Where(char.IsDigit).ToArray());
            return own.Length >= 7 && digits.Length >= 7 && (own.EndsWith(digits) || digits.EndsWith(own));
        }
    }
}
