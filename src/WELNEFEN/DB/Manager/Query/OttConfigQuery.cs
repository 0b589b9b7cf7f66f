using System;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// This class provide all DB operation related to the table named "[OTTConfig]"
    /// </summary>
    public sealed partial class OttConfigQuery
    {
        /// <summary>
        /// This public method get the config entry, with its list of values if it has no single value, by key.
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>return the config entry, or null if it was not found.</returns>
        public static OttConfigRecord GetOTTConfigValueByKey(string key)
        {
            OttConfigRecord ottConfig = new OttConfigRecord();
            IList<string> multipleValues = new List<string>();

            // A blank or whitespace key returns null before any database access.
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            try
            {
                // The whole lookup, including the extend-table read, runs inside the retry, so
                // each attempt repeats both queries.
                ottConfig = RetryMethodOperation.RetryMethod(() =>
                {
                    OttConfigRecord config = GetForOTTConfigValueByKey(key);

                    //if key is null, then return simply;
                    if (config == null)
                    {
                        return null;
                    }

                    //Check Valid [Value] Even if value is a null then neglect and go for ListOfValues 
                    if (!string.IsNullOrEmpty(config.Value ))
                    {
                        // A non-empty Value wins, so the extend table is not read and ListOfValues
                        // stays unset.
                        return config;
                    }

                    multipleValues = OTTConfigExtendDBQueryClass.GetOTTConfigExtendValueByKey(key);

                    //if there is no other value
                    if (multipleValues == null)
                    {
                        // ListOfValues stays unset when the extend query gives no list.
                        return config;
                    }

                    config.IgnoreProp_ListOfValues = multipleValues;
                    return config;

                }, 50);


            }
            catch (SQLiteException)
            {
                // Database errors are swallowed, so callers get null just as for a missing key.
                ottConfig = null;
                //Nothing to do
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager: " + ex.ToString(), LoggerType.Error, true);
                //nothing to throw
            }

            return ottConfig;
        }
    }
}
