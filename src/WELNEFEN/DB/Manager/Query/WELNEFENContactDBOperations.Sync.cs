using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public static partial class WELNEFENContactDBOperations
    {
        /// <summary>
        /// Updates the cached contact of the same contact store id, or inserts it; returns its row id
        /// </summary>
        private static int InsertOrUpdateWELNEFENContactSync(WELNEFENContactRecord contact)
        {
            using (EntityManager<WELNEFENContactRecord> entity = new EntityManager<WELNEFENContactRecord>())
            {
                // Matches on ContactStoreId rather than Id, so a record built from the contact
                // store without a row id still finds its cached row.
                WELNEFENContactRecord existing = entity.FirstOrDefault("SELECT * FROM [WELNEFENContact] WHERE [ContactStoreId] = ?", contact.ContactStoreId);
                if (existing != null)
                {
                    // Copying the existing row id makes Update overwrite that row instead of
                    // adding a second row for the same ContactStoreId.
                    contact.Id = existing.Id;
                    entity.Update(contact);
                }
                else
                {
                    entity.Insert(contact);
                }
                return contact.Id;
            }
        }
    }
}
