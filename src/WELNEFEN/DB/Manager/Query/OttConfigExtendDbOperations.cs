/*
 * Writes and clears rows of the OTTConfigExtend table, which are keyed by their Key column.
 * Inserting can use a caller's EntityManager or open a short-lived one. Both deletes run only on
 * the manager the caller passes in, so a null manager throws inside their try. Every method logs
 * and rethrows errors, so a true return means the statement ran.
 */
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using System;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>  
    /// Purpose: To insert,Update,Delete OTTConfigExtends     
    /// </summary>
    public sealed class OttConfigExtendDbOperations
    {

        internal static bool InsertOTTConfigExtend(OttConfigExtendRecord values, EntityManager<OttConfigExtendRecord> existingEntity)
        {
            bool result = false;
            try
            {
                // A null manager opens one with ConnectionBehavior.Default and disposes it after
                // the insert. A manager passed in stays open for the caller.
                if (existingEntity == null)
                {
                    using (EntityManager<OttConfigExtendRecord> entity = new EntityManager<OttConfigExtendRecord>(ConnectionBehavior.Default))
                    {
                        entity.Insert(values);
                        result = true;
                    }
                }
                else
                {
                    existingEntity.Insert(values);
                    result = true;
                }

            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                throw;
            }
            return result;
        }

        internal static bool DeleteOTTConfigExtendByKey(String key, EntityManager<OttConfigExtendRecord> existingEntity)
        {
            bool result = false;
            try
            {

                // Key is bracket-quoted because KEY is an SQL keyword. True means the delete ran,
                // even when no row had this key.
                string query = "DELETE FROM [OTTConfigExtend] WHERE [Key]=? ;";
                existingEntity.ExecuteNonQuery(query, key);
                result = true;

            }

            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                throw;

            }
            return result;
        }


        internal static bool DeleteOTTConfigExtend(EntityManager<OttConfigExtendRecord> existingEntity)
        {
            bool result = false;
            try
            {

                // Removes every row in the table. The empty parameter array matches a query that
                // has no placeholders.
                string query = "DELETE FROM [OTTConfigExtend];";
                existingEntity.ExecuteNonQuery(query, Array.Empty<object>());
                result = true;

            }

            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                throw;

            }
            return result;
        }

    }
}
