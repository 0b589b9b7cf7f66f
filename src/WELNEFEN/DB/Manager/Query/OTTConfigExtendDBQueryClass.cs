using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    internal static class OTTConfigExtendDBQueryClass
    {
        /// <summary>
        /// The list of values kept for a config key, or null when it has none.
        /// </summary>
        internal static IList<string> GetOTTConfigExtendValueByKey(string key)
        {
            // The read-only connection is enough here because this method only runs a SELECT.
            using (EntityManager<OttConfigExtendRecord> db = new EntityManager<OttConfigExtendRecord>(ConnectionBehavior.ReadOnly))
            {
                List<string> values = db.ExecuteCommand("SELECT * FROM [OTTConfigExtend] WHERE [Key] = ?", key).Select(extend => extend.Value).ToList();
                // An empty result becomes null rather than an empty list, so callers test for null
                // to find a key with no values.
                return values.Count > 0 ? values : null;
            }
        }
    }
}
