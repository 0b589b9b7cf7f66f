using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed partial class SettingsDbQueries
    {
        internal static string GetSettingValueFromDB(string key)
        {
            using (EntityManager<SettingsRecord> db = new EntityManager<SettingsRecord>(ConnectionBehavior.ReadOnly))
            {
                SettingsRecord setting = db.ExecuteCommand("SELECT * FROM [Settings] WHERE [Key] = ?", key).FirstOrDefault();
                // A missing key and a stored empty value both come back as string.Empty.
                return setting == null ? string.Empty : setting.Value;
            }
        }

        internal static bool IsSettingsExisits(string key)
        {
            using (EntityManager<SettingsRecord> db = new EntityManager<SettingsRecord>(ConnectionBehavior.ReadOnly))
            {
                // True when at least one row has this key.
                return db.ExecuteScalar<int>("SELECT COUNT(*) FROM [Settings] WHERE [Key] = ?", key) > 0;
            }
        }

        public static string GetFeaturesSupported()
        {
            // Reads the setting stored under the FeaturesSupported key.
            return GetSettingValueByKey(DataBaseManagerConstants.FeaturesSupported);
        }
    }
}
