using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed partial class OttConfigQuery
    {
        /// <summary>
        /// Returns the first row whose Key matches, or null when none does, using a read-only
        /// connection.
        /// </summary>
        internal static OttConfigRecord GetForOTTConfigValueByKey(string key)
        {
            using (EntityManager<OttConfigRecord> db = new EntityManager<OttConfigRecord>(ConnectionBehavior.ReadOnly))
            {
                return db.ExecuteCommand("SELECT * FROM [OTTConfig] WHERE [Key] = ?", key).FirstOrDefault();
            }
        }

        /// <summary>
        /// True when at least one row has this key; SaveOTTConfig uses it to choose between update
        /// and insert.
        /// </summary>
        internal static bool IsOTTConfigKeyExisits(string key)
        {
            using (EntityManager<OttConfigRecord> db = new EntityManager<OttConfigRecord>(ConnectionBehavior.ReadOnly))
            {
                return db.ExecuteScalar<int>("SELECT COUNT(*) FROM [OTTConfig] WHERE [Key] = ?", key) > 0;
            }
        }
    }
}
