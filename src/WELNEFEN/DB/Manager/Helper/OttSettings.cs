/*
 * Exposes connection, size-limit and provisioning settings that are kept as key/value records in
 * the SQLite-backed configuration store. Each getter queries its key through OttConfigQuery on
 * every access, copies a usable value into a private static field and returns that field, so the
 * field acts as a last-read cache rather than the source of truth. Setters update the field and
 * then write a fresh record through OttConfigWriter. An empty stored value or a constraint error
 * resets the field to the type's default. A missing record leaves the previous field value in
 * place for the scalar settings. Two provisioning helpers only report whether the database exists.
 */
using System;
using System.Collections.Generic;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Common.Enums;
using System.Linq;

namespace WELNEFEN.DB.Manager.Helper
{
    /// <summary>
    /// Every member is static, so all callers share the same cached fields.
    /// </summary>
    internal static class OttSettings
    {
        /// <summary>
        /// Runs once before the first member access. Because SetDefaultLocalValues has an empty
        /// body, the fields start at their type defaults: null for strings and lists, 0 for
        /// numbers, false for the flag and DateTimeOffset.MinValue for the date.
        /// </summary>
        static OttSettings()
        {
            SetDefaultLocalValues();
        }

        /// <summary>
        /// Holds the last value read from or written to the OTT_API_HOST_URI record. It stays null
        /// until a getter finds a non-empty value, a reset occurs, or the setter runs.
        /// </summary>
        private static string ottAPIBrokerHostURI;

        public static string OTTAPIBrokerHostURI
        {
            // Reads the store on every call instead of trusting the field, so a value changed in
            // the store is picked up on the next read. A non-empty value is cached and returned,
            // and an empty string returns "". With no record, the getter returns whatever the
            // field already held, which is null if nothing was ever set.
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_API_HOST_URI");
                    // A null record is not treated as a reset here, so the previously cached value
                    // survives a missing key.
                    if (config != null)
                    {
                        // An empty stored string counts as cleared: the cache becomes "" rather
                        // than keeping an older non-empty value.
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            ottAPIBrokerHostURI = config.Value;
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    // Only SQLiteException is caught. A constraint failure clears the value, while
                    // any other SQLite result code is swallowed and the cached value is returned
                    // unchanged. Exceptions of other types propagate to the caller.
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                // The reset is applied after the try block, so the empty-value branch and the
                // constraint branch share one fallback assignment.
                if (reset)
                    ottAPIBrokerHostURI = "";

                return ottAPIBrokerHostURI;
            }
            set
            {
                // The field changes before the write, so the in-memory value is already updated
                // even if SaveOTTConfig throws.
                ottAPIBrokerHostURI = value;
                // A new record carrying only Key and Value is passed to the writer. The key string
                // must match the one the getter queries exactly, or reads will not see this write.
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_API_HOST_URI";
                config.Value = ottAPIBrokerHostURI;
                OttConfigWriter.SaveOTTConfig(config);
            }
        }


        private static string ottBrokerHostName;

        /// <summary>
        /// Same read, cache and fallback pattern as OTTAPIBrokerHostURI, keyed by
        /// OTT_BROKER_HOST_NAME.
        /// </summary>
        public static string OTTBrokerHostName
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_BROKER_HOST_NAME");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            ottBrokerHostName = config.Value;
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    ottBrokerHostName = "";

                return ottBrokerHostName;
            }
            set
            {
                ottBrokerHostName = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_BROKER_HOST_NAME";
                config.Value = ottBrokerHostName;
                OttConfigWriter.SaveOTTConfig(config);
            }
        }


        private static string ottAddressBookURI;

        /// <summary>
        /// Same pattern again under OTT_ADDRESS_BOOK_URI, where an empty stored value reads back as
        /// "".
        /// </summary>
        public static string OTTAddressBookURI
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_ADDRESS_BOOK_URI");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            ottAddressBookURI = config.Value;
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    ottAddressBookURI = "";

                return ottAddressBookURI;
            }
            set
            {
                ottAddressBookURI = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_ADDRESS_BOOK_URI";
                config.Value = ottAddressBookURI;
                OttConfigWriter.SaveOTTConfig(config);
            }
        }


        /// <summary>
        /// Cached port. The value 0 serves as the initial value and as the fallback, so callers
        /// cannot tell an unset port from a stored 0.
        /// </summary>
        private static int ottBrokerHostPort;

        /// <summary>
        /// Numeric variant of the pattern: the stored text is parsed as a 32-bit integer, and 0 is
        /// the fallback for empty values and constraint errors.
        /// </summary>
        public static int OTTBrokerHostPort
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_BROKER_HOST_PORT");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            // A value that passed the empty check but holds only whitespace, such
                            // as "  ", yields 0. Other text goes to Convert.ToInt32, so "1883"
                            // gives 1883, while text that is not a valid Int32 raises an exception
                            // the SQLiteException handler does not catch.
                            if (string.IsNullOrWhiteSpace(config.Value))
                                ottBrokerHostPort = 0;
                            else
                                ottBrokerHostPort = Convert.ToInt32(config.Value);
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    ottBrokerHostPort = 0;

                return ottBrokerHostPort;
            }
            set
            {
                ottBrokerHostPort = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_BROKER_HOST_PORT";
                // Stored as the integer's default ToString text, which the getter's
                // Convert.ToInt32 reads back.
                config.Value = ottBrokerHostPort.ToString();
                OttConfigWriter.SaveOTTConfig(config);
            }
        }


        private static string mqttSSLProtocolType;

        /// <summary>
        /// String setting under MQTT_SSL_PROTOCOL_TYPE, returned as the stored text with no check
        /// against any list of protocols.
        /// </summary>
        public static string MqttSSLProtocolType
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("MQTT_SSL_PROTOCOL_TYPE");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            mqttSSLProtocolType = config.Value;
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    mqttSSLProtocolType = "";

                return mqttSSLProtocolType;
            }
            set
            {
                mqttSSLProtocolType = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "MQTT_SSL_PROTOCOL_TYPE";
                config.Value = mqttSSLProtocolType;
                OttConfigWriter.SaveOTTConfig(config);
            }
        }


        private static long ottDefaultImageMaxSize;

        /// <summary>
        /// 64-bit counterpart of the port pattern under OTT_DEFAULT_IMAGE_MAX_SIZE. Values beyond
        /// the Int32 range, such as "5000000000", still parse here.
        /// </summary>
        public static long OTTDefaultImageMaxSize
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_DEFAULT_IMAGE_MAX_SIZE");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            // Whitespace-only text gives 0, and any other text goes through
                            // Convert.ToInt64.
                            if (string.IsNullOrWhiteSpace(config.Value))
                                ottDefaultImageMaxSize = 0;
                            else
                                ottDefaultImageMaxSize = Convert.ToInt64(config.Value);
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    ottDefaultImageMaxSize = 0;

                return ottDefaultImageMaxSize;
            }
            set
            {
                ottDefaultImageMaxSize = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_DEFAULT_IMAGE_MAX_SIZE";
                config.Value = ottDefaultImageMaxSize.ToString();
                OttConfigWriter.SaveOTTConfig(config);
            }
        }

        private static bool ottIsBrokerChannelSecured;

        /// <summary>
        /// Boolean variant. A missing record keeps the cached flag, while empty text or a
        /// constraint error gives false.
        /// </summary>
        public static bool OTTIsBrokerChannelSecured
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_IS_BROKER_CHANNEL_SECURED");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            // Only text equal to TRUE or FALSE after upper-casing is converted, so
                            // "true", "False" and "TRUE" all parse. Values such as "1" or "yes"
                            // fall through to false instead of throwing from Convert.ToBoolean.
                            if (!string.IsNullOrWhiteSpace(config.Value) &&
                                (config.Value.ToUpper() == "TRUE" || config.Value.ToUpper() == "FALSE"))
                                ottIsBrokerChannelSecured = Convert.ToBoolean(config.Value);
                            else
                                ottIsBrokerChannelSecured = false;
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    ottIsBrokerChannelSecured = false;

                return ottIsBrokerChannelSecured;
            }
            set
            {
                ottIsBrokerChannelSecured = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_IS_BROKER_CHANNEL_SECURED";
                // Written upper-case as "TRUE" or "FALSE", which matches the getter's upper-cased
                // comparison on the next read.
                config.Value = ottIsBrokerChannelSecured.ToString().ToUpper();
                OttConfigWriter.SaveOTTConfig(config);
            }
        }



        private static IList<string> ottPinLongCodes;
        /// <summary>
        /// Read-only list setting. Unlike the scalar getters, a missing record also resets the
        /// result, so a missing record or missing list yields an empty list rather than a stale
        /// one.
        /// </summary>
        public static IList<string> OTTPinLongCodes
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_PIN_LONG_CODES");
                    if (config != null)
                    {
                        // The values come from the record's IgnoreProp_ListOfValues rather than
                        // its Value text, and a null list counts as a reset.
                        if (config.IgnoreProp_ListOfValues != null)
                        {
                            // ToList builds a new List on every read, so changes a caller makes to
                            // the returned list are not written back to the store and do not
                            // affect later reads.
                            ottPinLongCodes = config.IgnoreProp_ListOfValues.ToList();
                        }
                        else
                            reset = true;
                    }
                    else
                        reset = true;
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }

                // Each reset allocates a fresh empty list, so two reset reads never return the
                // same instance.
                if (reset)
                {
                    ottPinLongCodes = new List<string>();
                }

                return ottPinLongCodes;
            }
        }

        private static IList<string> ottSmsLongCodes;
        /// <summary>
        /// Same list behaviour as OTTPinLongCodes, read from OTT_SMS_LONG_CODES.
        /// </summary>
        public static IList<string> OTTSmsLongCodes
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_SMS_LONG_CODES");
                    if (config != null)
                    {
                        if (config.IgnoreProp_ListOfValues != null)
                        {
                            ottSmsLongCodes = config.IgnoreProp_ListOfValues.ToList();
                        }
                        else
                            reset = true;
                    }
                    else
                        reset = true;
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }

                if (reset)
                {
                    ottSmsLongCodes = new List<string>();
                }

                return ottSmsLongCodes;
            }
        }

        private static DateTimeOffset ottProvisionAfterDate;

        /// <summary>
        /// Date variant under OTT_Provision_Retry_Date. Empty text or a constraint error gives
        /// DateTimeOffset.MinValue, which is also the field's initial value, so a never-written key
        /// reads as MinValue.
        /// </summary>
        public static DateTimeOffset NextProvisionRetryDate
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_Provision_Retry_Date");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            // DateTime.Parse uses the current culture and yields a DateTime that
                            // is converted implicitly to a DateTimeOffset. Unparseable text throws
                            // past the SQLiteException handler.
                            if (string.IsNullOrWhiteSpace(config.Value))
                                ottProvisionAfterDate = DateTimeOffset.MinValue;
                            else
                                ottProvisionAfterDate = DateTime.Parse(config.Value);
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    ottProvisionAfterDate = DateTimeOffset.MinValue;

                return ottProvisionAfterDate;
            }
            set
            {
                ottProvisionAfterDate = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_Provision_Retry_Date";
                // Written with DateTimeOffset.ToString under the current culture, which is the
                // text the getter later hands to DateTime.Parse. Reads and writes therefore rely
                // on the same culture settings.
                config.Value = ottProvisionAfterDate.ToString();
                OttConfigWriter.SaveOTTConfig(config);
            }
        }

        private static int ottActiveDeviceHeader;

        /// <summary>
        /// Integer setting under OTT_Active_Device_Header, with the same parsing and 0 fallback as
        /// OTTBrokerHostPort.
        /// </summary>
        public static int OTTActiveDeviceHeader
        {
            get
            {
                bool reset = false;
                try
                {
                    OttConfigRecord config = OttConfigQuery.GetOTTConfigValueByKey("OTT_Active_Device_Header");
                    if (config != null)
                    {
                        if (string.IsNullOrEmpty(config.Value))
                        {
                            reset = true;
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(config.Value))
                                ottActiveDeviceHeader = 0;
                            else
                                ottActiveDeviceHeader = Convert.ToInt32(config.Value);
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    if (ex.Result == SQLite3.Result.Constraint)
                    {
                        reset = true;
                    }
                }
                if (reset)
                    ottActiveDeviceHeader = 0;

                return ottActiveDeviceHeader;
            }
            set
            {
                ottActiveDeviceHeader = value;
                OttConfigRecord config = new OttConfigRecord();
                config.Key = "OTT_Active_Device_Header";
                config.Value = ottActiveDeviceHeader.ToString();
                OttConfigWriter.SaveOTTConfig(config);
            }
        }


        #region Defaults
        /// <summary>
        /// Called from the static constructor. Its body is empty, so no setting is seeded locally
        /// and all values come from the store or the setters.
        /// </summary>
        private static void SetDefaultLocalValues()
        {
        }
        #endregion Defaults

        #region OTT Provisioning related
        /// <summary>
        /// Returns true when DatabaseManager.IsDatabaseExists reports a database. Otherwise it logs
        /// an error through DBLogger and returns false.
        /// </summary>
        public static bool SetAppDefaultValuesAfterProvision(string loginToken, string deviceMDNWithCountryCode, string deviceName, string appInstalledVer)
        {
            if (DatabaseManager.IsDatabaseExists())
            {
                return true;
            }
            // Logged at LoggerType.Error before returning false, so a missing database leaves a
            // trace even when the caller ignores the result.
            DBLogger.Log.LogMessage("Not able to SetAppDefaultValuesAfterProvision - DB dosen't EXISTS!!!", LoggerType.Error, false);
            return false;
        }
        /// <summary>
        /// Same existence check and logging as SetAppDefaultValuesAfterProvision, but it takes no
        /// login token.
        /// </summary>
        public static bool SetAppOTTDefaultValuesAfterProvision(string deviceMDNWithCountryCode, string deviceName, string appInstalledVer)
        {
            if (DatabaseManager.IsDatabaseExists())
            {
                return true;
            }
            DBLogger.Log.LogMessage("Not able to SetAppDefaultValuesAfterProvision - DB dosen't EXISTS!!!", LoggerType.Error, false);
            return false;
        }
        #endregion
    }
}
