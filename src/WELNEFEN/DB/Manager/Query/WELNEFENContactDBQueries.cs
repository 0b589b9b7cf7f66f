/*
 * Reads WELNEFENContact rows through a short-lived EntityManager, returning either whole records
 * or just their ContactStoreId values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public static class WELNEFENContactDBQueries
    {
        /// <summary>
        /// Returns null, not an empty list, when reading the table throws. The variable starts as
        /// null and the error is only logged.
        /// </summary>
        public static IList<WELNEFENContactRecord> GetAllWELNEFENContacts()
        {
            List<WELNEFENContactRecord> listContactsInfo = null;

            try
            {
                using (EntityManager<WELNEFENContactRecord> entity = new EntityManager<WELNEFENContactRecord>())
                {
                    listContactsInfo = entity.GetAll();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
            }
            return listContactsInfo;
        }

        public static IList<string> GetAllWELNEFENContactStoreIds()
        {
            List<string> allWELNEFENContactStoreIds = null;
            try
            {
                using (EntityManager<WELNEFENContactRecord> entity = new EntityManager<WELNEFENContactRecord>())
                {
                    var allWELNEFENContacts = entity.GetAll();
                    // Produces one id per contact, in the order GetAll returns them. Duplicate and
                    // null ids are kept because Select does not filter.
                    allWELNEFENContactStoreIds = allWELNEFENContacts.Select(x => x.ContactStoreId).ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.Error, true);
            }
            finally
            {
                // The finally block replaces a null result, left behind by an exception, with an
                // empty list, so this method never returns null.
                if (allWELNEFENContactStoreIds == null)
                {
                    allWELNEFENContactStoreIds = new List<string>();
                }
            }
            return allWELNEFENContactStoreIds;
        }
    }
}
