using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// WELNEFENContactsDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only WELNEFENContacts
    /// </summary>
    public static class WELNEFENContactsDBQuery
    {
        /// <summary>
        /// GetWELNEFENContactById method is used to fetch WELNEFENContact by Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>WELNEFENContact Object</returns>
        public static WELNEFENContact GetWELNEFENContactById(int id)
        {
            // Returns the first row whose ID matches, or null when there is none or when Query
            // returns null.
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Each lookup opens its own SqliteDataAccess and builds its SQL from the LINQ
            // expression.
            string WelnefenContactQuery = SqliteLinqQuery.WELNEFENContactsTable.Where(e => e.ID == id).ToString();
            IList<WELNEFENContact> WELNEFENContacts = SqliteDataAccess.Query<WELNEFENContact>(WelnefenContactQuery);
            WELNEFENContact welnefenContact = null;
            if (WELNEFENContacts != null && WELNEFENContacts.Count() > 0)
            {
                welnefenContact = WELNEFENContacts[0];
            }
            return welnefenContact;
        }
        /// <summary>
        /// Compares the MSISDN column with the argument. With several matches, the row returned is
        /// whichever comes first, since the query has no ORDER BY. Returns null when nothing
        /// matches.
        /// </summary>
        public static WELNEFENContact GetWELNEFENContactByMDN(string MDN)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            string WelnefenContactQuery = SqliteLinqQuery.WELNEFENContactsTable.Where(e => e.MSISDN == MDN).ToString();
            IList<WELNEFENContact> WELNEFENContacts = SqliteDataAccess.Query<WELNEFENContact>(WelnefenContactQuery);
            WELNEFENContact welnefenContact = null;
            if (WELNEFENContacts != null && WELNEFENContacts.Count() > 0)
            {
                welnefenContact = WELNEFENContacts[0];
            }
            return welnefenContact;
        }

        /// <summary>
        /// GetWELNEFENContactByContactStoreId method is used fetch WELNEFENContact by ContactStoreId
        /// </summary>
        /// <param name="ContactStoreId"></param>
        /// <returns>WELNEFENContact object</returns>
        public static WELNEFENContact GetWELNEFENContactByContactStoreId(string ContactStoreId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Same first-or-null rule as the lookups above, keyed on ContactStoreId. Duplicate
            // store ids yield only one row.
            string WelnefenContactQuery = SqliteLinqQuery.WELNEFENContactsTable.Where(i => i.ContactStoreId == ContactStoreId).ToString();
            IList<WELNEFENContact> welneFenContactsByContactStoreId = SqliteDataAccess.Query<WELNEFENContact>(WelnefenContactQuery);
            WELNEFENContact welnefenContactByContStoreId = null;
            if (welneFenContactsByContactStoreId != null && welneFenContactsByContactStoreId.Count() > 0)
            {
                welnefenContactByContStoreId = welneFenContactsByContactStoreId[0];
            }
            return welnefenContactByContStoreId;
        }

        /// <summary>
        /// GetAllWELNEFENContacts method is used to get all WELNEFENContact objects
        /// </summary>
        /// <returns>List of WELNEFENContact objects</returns>
        public static IList<WELNEFENContact> GetAllWELNEFENContacts()
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Newest Timestamp first. The result comes straight from Query, so it is not replaced
            // with an empty list here.
            string WelnefenContactQuery = SqliteLinqQuery.WELNEFENContactsTable.OrderByDescending(e => e.Timestamp).ToString();
            return SqliteDataAccess.Query<WELNEFENContact>(WelnefenContactQuery);
        }

        /// <summary>
        /// GetAllWELNEFENContactStoreIds method is used to get all contact store ids of WELNEFENContacts
        /// </summary>
        /// <returns>List of strings(WELNEFEN ContactStoreIds)</returns>
        public static IList<string> GetAllWELNEFENContactStoreIds()
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The projection selects only ContactStoreId, so each row carries the single value
            // read back as a string.
            string WelnefenContactQuery = SqliteLinqQuery.WELNEFENContactsTable
               .Select(p => new WELNEFENContactData { ContactStoreId = p.ContactStoreId }).ToString();
            return SqliteDataAccess.Query<string>(WelnefenContactQuery);
        }
    }
}
