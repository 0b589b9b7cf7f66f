/*
 * Stores per-user and per-device app settings as string key/value rows, reading them with
 * SettingsDbQueries.GetSettingValueByKey and writing them with SettingsDbOperations.SaveSettings,
 * and exposes each one as a typed static property. Most getters query the store on every access,
 * convert the text to bool, int, long, double or a date, and fall back to a per-property default
 * when the row is missing or empty or when the read fails with SQLite's constraint result. Any
 * other SQLite error is logged or ignored, and the getter returns the value last held in memory.
 * Each backing static field is that in-memory cache and fallback; the static constructor seeds it
 * once through SetDefaultLocalValues. Setters assign the field first and then save its text form
 * under the same key. The two provisioning helpers write a batch of initial values through these
 * setters, but only when the database exists.
 */
using System;
using System.Linq;
using Windows.ApplicationModel;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Helper
{
    /// <summary>
    /// Static Class for Managing User Settins like IncomingNotification, OutgoingNotification, SignaltureText, Account The MDN and Nickname.etc.
    /// </summary>
    static class UserSettingsImpl
    {

        #region user settings local variables

        /// <summary>
        /// Each field backs the property with the matching name. A getter copies the parsed stored
        /// value into it and returns it, and a setter assigns it before saving. When a row is
        /// missing, blank or unreadable, many getters return whatever the field holds at that
        /// moment, so these initial values matter until the first successful read or write. Fields
        /// that SetDefaultLocalValues does not touch keep the initializer shown here or the C#
        /// default: false, 0, null or DateTimeOffset.MinValue.
        /// </summary>
        static DateTimeOffset fullSyncBeginTime;
        static DateTimeOffset fullSyncEndTime;
        static long OTTfullSyncEndTime;
        static long OTTfullSyncBeginTime;
        static long OTTsyncAnchor;
        static bool OTTfullSyncDone;
        static bool showUserMessageForSendingMessageOverTelephony;
        static bool sendMessageOverTelephonyOnRoaming;
        static bool fullSyncDone = false;
        static bool isfullSyncStarted;
        static bool isOTTProvisioned;
        static int modeSequence = 0;
        static int secondaryModeSequence = 0;
        static string rootAttachmentPath = null;
        static bool syncOverWifiOnly = false;
        static bool isSignatureOn = false;
        static string signatureText = null;
        static bool isTypingNotificationOn;
        static bool isEnableChatOn;
        static bool isAutoReplyOn = false;
        static string mdn = null;
        static string loginToken = null;
        /// <summary>
        /// Has no initializer. SetDefaultLocalValues sets it from the device type, so IsPrimary
        /// falls back to true on a phone and false elsewhere whenever no ISPRIMARY row can be used.
        /// </summary>
        static bool isPrimary;
        static bool autoDownloadAttachments;
        static bool autoUploadAttachments;
        static string deviceType = null;
        static string deviceID = null;
        static string serverURL = null;
        static string serverPort = null;
        static string provisionURL = null;
        static string enableSSLKeyValue = null;
        static string pushNotificationURI = null;
        static string nickName = null;
        static int lastPinGeneratingCount = 0;
        static string lastPinGeneratingTime = null;
        static int currentTheme = 0;
        static int defaultTheme = 0;
        static int classicTheme = 0;
        /// <summary>
        /// Severity returns -1 until a non-blank SEVERITY row is read or the property is set. The
        /// getter keeps the current value when the row is blank, so -1 survives an empty row.
        /// </summary>
        static int severity = -1;
        static string ttl = null;
        static string autoreplyLastModifiedTime = null;
        static bool isToastNotificationOn = true;
        static string isDeviceDisconnected = null;
        static string browseOffline = null;
        static string isReceiveMsgSoundOn = null;
        static string isSendMsgSoundOn = null;
        static bool isAppActivated = false;
        static int newMessageCount = 0;
        static string addressBookLastUpdateDateTime = null;
        static string addressBookServerURL = null;
        static string profileAvatar = null;
        static string secondaryPhoneNumbers = null;
        static string emailAddress = null;
        static string recentEmojis = null;
        static string secondaryEmailAddress = null;
        static bool isBackupDone = false;
        static bool isUIDMappingDone = false;
        static bool isIncomingSoundNotificationOn = true;
        static bool isOutgoingSoundNotificationOn = true;
        static bool isMuteConversationConfigurationOn = false;
        /// <summary>
        /// Starts true, and IsProvisionRequired also resets to true on a missing, blank or
        /// constraint-failed read. With no ISPROVISIONREQUIRED row, provisioning is therefore
        /// reported as required.
        /// </summary>
        static bool isProvisionRequired = true;
        static bool isAccessVoilated = false;
        static string autoReplyModifiedTime = null;
        static DateTimeOffset autoReplySetTime;
        static int autoReplyDuration;
        static string webAddressBookURL;
        static string webAddressLastUpdateTime;
        static bool isRestoreRequired;
        static bool isRestorePeopleAppDone = false;
        static double splitterWidth = 0;
        static bool isMulticoloredOrGray = true;
        static string installedAppVersion;
        static bool isShowMoreInfoInMessageInfo = false;
        static bool isFolderEncrypted = false;
        static bool isLoginTokenEncrypted = false;
        /// <summary>
        /// No setter writes this field. ProvisionSubscriberId fills it lazily from the first
        /// enrollment record and then keeps it for the rest of the process.
        /// </summary>
        static string provisionSubscriberId;
        static string oTTSyncURL;
        /// <summary>
        /// Holds the decimal text of a 16-bit flag set. The FeatureSupported setter ORs new flags
        /// into the stored value instead of replacing it.
        /// </summary>
        static string featuresSupported;
        static string devicePrefix;
        static int clientMessageIdCounter;
        static int mdnProviderType = 0;
        static string mdnCountryCode;
        static string mediaAutoDownloadWifi;
        static string mediaAutoDownloadMobileData;
        static string mediaAutoDownloadMobileDataRoaming;
        static long renewAfterTime;
        static bool isOTTAutoreplyConfigured;
        static bool isServerConfigApplied;
        #endregion

        /// <summary>
        /// Static constructor for initiating all the default variables
        /// </summary>
        static UserSettingsImpl()
        {
            // A static constructor runs once, before the first access to any member of the class.
            // So every fallback field, including the device-dependent isPrimary, holds its default
            // before any getter can return it.
            SetDefaultLocalValues();
        }

        /// <summary>
        /// Gets or sets Send Message Over Telephony On Roaming setting
        /// </summary>
        public static bool SendMessageOverTelephonyOnRoaming
        {
            // Reads SENDMESSONROAMING on every call. A missing or empty row, a whitespace-only
            // row, or a read that fails with SQLite's constraint result all make the getter return
            // false. Any other SQLite result code is swallowed and the cached field is returned
            // unchanged, which is the last value read or set in this process. Exceptions other
            // than SQLiteException reach the caller, such as a FormatException from
            // Convert.ToBoolean.
            get
            {
                bool result = false;
                try
                {
                    // Whether a missing key comes back as null or as an empty string, both land in
                    // the IsNullOrEmpty branch below.
                    string value = SettingsDbQueries.GetSettingValueByKey("SENDMESSONROAMING");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // Every non-blank value reaches Convert.ToBoolean here. It accepts
                            // "True" or "False" in any letter case, so the setter's "True"/"False"
                            // and upper-case "TRUE"/"FALSE" both parse; text such as "yes" or "1"
                            // throws FormatException.
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                sendMessageOverTelephonyOnRoaming = Convert.ToBoolean(value);
                        }
                        else
                        {
                            sendMessageOverTelephonyOnRoaming = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    // Only the constraint result is turned into the fallback. For any other result
                    // code the exception is dropped, result stays false, and the field is returned
                    // as it was.
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                // result is true for a missing or empty row and for a constraint failure. Both
                // cases force the fallback of false, overwriting whatever the field cached
                // earlier.
                if (result)
                {
                    sendMessageOverTelephonyOnRoaming = false;
                }
                return sendMessageOverTelephonyOnRoaming;
            }
            // Assigns the cached field before saving, so the field holds the new value even if
            // SaveSettings throws. bool.ToString writes "True" or "False", which the getter's
            // Convert.ToBoolean reads back.
            set
            {
                sendMessageOverTelephonyOnRoaming = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SENDMESSONROAMING";
                appKeyValueList.Value = sendMessageOverTelephonyOnRoaming.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets Show User Message For Sending Message Over Telephony setting
        /// </summary>
        public static bool ShowUserMessageForSendingMessageOverTelephony
        {
            // Same read flow as SendMessageOverTelephonyOnRoaming, but the fallback is true. A
            // missing or empty SHOWSENDMESSOVERTELEPHONY row, or a constraint failure, returns
            // true; other SQLite errors return the cached field.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("SHOWSENDMESSOVERTELEPHONY");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else if (!string.IsNullOrWhiteSpace(value) || (value.ToUpper() == "TRUE" && value.ToUpper() == "FALSE"))
                    {
                        // Any value with at least one non-blank character gets here and goes to
                        // Convert.ToBoolean. A whitespace-only value matches neither operand of
                        // the test above, so it falls to the else branch and gives false.
                        showUserMessageForSendingMessageOverTelephony = Convert.ToBoolean(value);
                    }
                    else
                    {
                        showUserMessageForSendingMessageOverTelephony = false;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    // This fallback of true differs from the whitespace case just above, which
                    // gives false. So an empty row and a blank-but-present row read differently.
                    showUserMessageForSendingMessageOverTelephony = true;
                }
                return showUserMessageForSendingMessageOverTelephony;
            }
            // Stores "True" or "False". SetAppDefaultValuesAfterProvision and
            // SetAppOTTDefaultValuesAfterProvision both write true here.
            set
            {
                showUserMessageForSendingMessageOverTelephony = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SHOWSENDMESSOVERTELEPHONY";
                appKeyValueList.Value = showUserMessageForSendingMessageOverTelephony.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets Full sync begin time setting
        /// </summary>
        public static DateTimeOffset FullSyncBeginTime
        {
            // A blank or missing FullSyncBeginTime row, or a constraint failure, yields
            // DateTimeOffset.MinValue. Other SQLite errors return the cached field, which starts
            // at the C# default of MinValue.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("FullSyncBeginTime");
                    if (string.IsNullOrWhiteSpace(value))
                        fullSyncBeginTime = DateTimeOffset.MinValue;
                    else
                    {
                        // Convert.ToDateTime parses with the current culture and returns a
                        // DateTime. Assigning it to the DateTimeOffset field applies the local
                        // offset unless the parsed kind is UTC. Text that does not parse throws
                        // FormatException, which is not caught here.
                        fullSyncBeginTime = (Convert.ToDateTime(value));
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    fullSyncBeginTime = DateTimeOffset.MinValue;
                }
                return fullSyncBeginTime;
            }
            // DateTimeOffset.ToString formats with the current culture and appends the offset, for
            // example "+05:30". The getter parses that same text back, so writing and reading must
            // use cultures that agree on the date format.
            set
            {
                fullSyncBeginTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "FullSyncBeginTime";
                appKeyValueList.Value = fullSyncBeginTime.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets Full Sync End Time
        /// </summary>
        public static DateTimeOffset FullSyncEndTime
        {
            // Mirrors FullSyncBeginTime for the FullSyncEndTime key. Blank, missing or
            // constraint-failed reads give DateTimeOffset.MinValue, and other SQLite errors return
            // the cached field.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("FullSyncEndTime");
                    if (string.IsNullOrWhiteSpace(value))
                        fullSyncEndTime = DateTimeOffset.MinValue;
                    else
                    {
                        // Same culture-dependent parse as the begin time. A stored value that does
                        // not parse throws FormatException to the caller.
                        fullSyncEndTime = Convert.ToDateTime(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    fullSyncEndTime = DateTimeOffset.MinValue;
                }
                return fullSyncEndTime;
            }
            // Written in the same culture-formatted form as FullSyncBeginTime, so the two times
            // round-trip identically.
            set
            {
                fullSyncEndTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "FullSyncEndTime";
                appKeyValueList.Value = fullSyncEndTime.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets Full Sync Done.
        /// </summary>
        public static bool FullSyncDone
        {
            // A missing or empty IsFullSyncDone row, a whitespace-only row and a constraint
            // failure all give false. Other SQLite errors return the cached field, which
            // SetDefaultLocalValues sets to false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("IsFullSyncDone");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // Non-blank text goes to Convert.ToBoolean, which ignores letter case.
                            // The upper-case "TRUE"/"FALSE" written by this property's setter
                            // parses like "True"/"False".
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                fullSyncDone = Convert.ToBoolean(value);
                        }
                        else
                        {
                            fullSyncDone = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    fullSyncDone = false;
                }
                return fullSyncDone;
            }
            // Stores "TRUE" or "FALSE". This flag is upper-cased where many others are not, and
            // Convert.ToBoolean in the getter still accepts it.
            set
            {
                fullSyncDone = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "IsFullSyncDone";
                appKeyValueList.Value = fullSyncDone.ToString().ToUpper();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets Is Full Sync Started.
        /// </summary>
        public static bool IsFullSyncStarted
        {
            // Reads IsFullSyncStarted with the same flow and the same false fallback as
            // FullSyncDone. Its cached field has no entry in SetDefaultLocalValues, so it starts
            // at the C# default of false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("IsFullSyncStarted");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isfullSyncStarted = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isfullSyncStarted = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isfullSyncStarted = false;
                }
                return isfullSyncStarted;
            }
            // Stores the flag upper-cased, like FullSyncDone.
            set
            {
                isfullSyncStarted = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "IsFullSyncStarted";
                appKeyValueList.Value = isfullSyncStarted.ToString().ToUpper();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets OTT Full Sync Done.
        /// </summary>
        public static bool OTTFullSyncDone
        {
            // Reads OTTIsFullSyncDone. A missing, empty or whitespace-only row, or a constraint
            // failure, gives false; other SQLite errors return the cached field.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("OTTIsFullSyncDone");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                OTTfullSyncDone = Convert.ToBoolean(value);
                        }
                        else
                        {
                            OTTfullSyncDone = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    OTTfullSyncDone = false;
                }
                return OTTfullSyncDone;
            }
            // Stores "TRUE" or "FALSE" under OTTIsFullSyncDone, a key separate from FullSyncDone's
            // IsFullSyncDone.
            set
            {
                OTTfullSyncDone = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "OTTIsFullSyncDone";
                appKeyValueList.Value = OTTfullSyncDone.ToString().ToUpper();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets OTT Full sync begin time setting
        /// </summary>
        public static long OTTFullSyncBeginTime
        {
            // A missing or empty row, or a constraint failure, gives 0. The inner whitespace test
            // catches a row such as "  ", which passes IsNullOrEmpty, and also gives 0. Other text
            // goes to Convert.ToInt64, which throws FormatException for non-numeric text and
            // OverflowException for values beyond the long range, for example
            // "9223372036854775808". Neither exception is caught.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("OTTFullSyncBeginTime");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            OTTfullSyncBeginTime = 0;
                        else
                            OTTfullSyncBeginTime = Convert.ToInt64(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    OTTfullSyncBeginTime = 0;
                }
                return OTTfullSyncBeginTime;
            }
            // long.ToString writes plain decimal digits, such as "1712345678901", which
            // Convert.ToInt64 in the getter reads back unchanged.
            set
            {
                OTTfullSyncBeginTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "OTTFullSyncBeginTime";
                appKeyValueList.Value = OTTfullSyncBeginTime.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets OTT Full Sync End Time
        /// </summary>
        public static long OTTFullSyncEndTime
        {
            // Same long-valued flow as OTTFullSyncBeginTime for the OTTFullSyncEndTime key:
            // missing, blank or constraint-failed reads give 0.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("OTTFullSyncEndTime");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            OTTfullSyncEndTime = 0;
                        else
                            OTTfullSyncEndTime = Convert.ToInt64(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    OTTfullSyncEndTime = 0;
                }
                return OTTfullSyncEndTime;
            }
            // Saves the value as decimal text under OTTFullSyncEndTime.
            set
            {
                OTTfullSyncEndTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "OTTFullSyncEndTime";
                appKeyValueList.Value = OTTfullSyncEndTime.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets OTT sync anchor.
        /// </summary>
        public static long OTTSyncAnchor
        {
            // Reads OTTSyncAnchor as a long, with a fallback of 0 for missing, blank or
            // constraint-failed rows. Other SQLite errors return the last cached anchor.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("OTTSyncAnchor");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            OTTsyncAnchor = 0;
                        else
                            OTTsyncAnchor = Convert.ToInt64(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    OTTsyncAnchor = 0;
                }
                return OTTsyncAnchor;
            }
            // Each write replaces the cached anchor first and then saves it, so a later get in the
            // same process sees the new value even if the save threw.
            set
            {
                OTTsyncAnchor = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "OTTSyncAnchor";
                appKeyValueList.Value = OTTsyncAnchor.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets sequence assigned for Mode sync request.
        /// </summary>
        public static int ModeSequence
        {
            // The stored key is "ModSequence", not the property name, so code that reads the
            // settings table directly must use that spelling. Missing, blank or constraint-failed
            // rows give 0. Text above 2147483647 makes Convert.ToInt32 throw OverflowException,
            // which is not caught.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ModSequence");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            modeSequence = 0;
                        else
                            modeSequence = Convert.ToInt32(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    modeSequence = 0;
                }
                return modeSequence;
            }
            // Saves int.ToString of the value under ModSequence. For example, 42 is stored as
            // "42".
            set
            {
                modeSequence = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ModSequence";
                appKeyValueList.Value = modeSequence.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets sequence assigned for secondary Mode sync request.
        /// </summary>
        public static int SecondaryModeSequence
        {
            // Same int flow as ModeSequence, under the key "SecondaryModSequence", with a fallback
            // of 0.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("SecondaryModSequence");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            secondaryModeSequence = 0;
                        else
                            secondaryModeSequence = Convert.ToInt32(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    secondaryModeSequence = 0;
                }
                return secondaryModeSequence;
            }
            // Saves the secondary sequence as decimal text under SecondaryModSequence.
            set
            {
                secondaryModeSequence = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SecondaryModSequence";
                appKeyValueList.Value = secondaryModeSequence.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets RootAttachmentPath setting
        /// </summary>
        public static string RootAttachmentPath
        {
            // A missing or empty ROOTATTACHMENTPATH row sets result, but no block resets the
            // field. The getter therefore returns whatever the field already holds: null after
            // startup, or the last path set or read in this process. Non-empty text is returned
            // exactly as stored.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ROOTATTACHMENTPATH");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        rootAttachmentPath = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return rootAttachmentPath;
            }
            // Stores the value unchanged, including null, so the record passed to SaveSettings may
            // carry a null value.
            set
            {
                rootAttachmentPath = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ROOTATTACHMENTPATH";
                appKeyValueList.Value = rootAttachmentPath;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets SyncOverWifi setting
        /// </summary>
        public static bool IsSyncOverWifiOnly
        {
            // Reads SYNCOVERWIFIONLY. A missing, empty or whitespace-only row, or a constraint
            // failure, gives false; non-blank text goes through Convert.ToBoolean.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("SYNCOVERWIFIONLY");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                syncOverWifiOnly = Convert.ToBoolean(value);
                        }
                        else
                        {
                            syncOverWifiOnly = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    syncOverWifiOnly = false;
                }
                return syncOverWifiOnly;
            }
            // Stores the flag upper-cased as "TRUE" or "FALSE".
            set
            {
                syncOverWifiOnly = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SYNCOVERWIFIONLY";
                appKeyValueList.Value = syncOverWifiOnly.ToString().ToUpper();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets isSignatureOn setting
        /// </summary>
        public static bool IsSignatureOn
        {
            // A missing or empty ISSIGNATUREON row sets result, but nothing resets the field, so
            // the cached value is returned. That is false at startup, or the last value set or
            // read. A whitespace-only row still gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISSIGNATUREON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isSignatureOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isSignatureOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return isSignatureOn;
            }
            // Stores "True" or "False" under ISSIGNATUREON.
            set
            {
                isSignatureOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISSIGNATUREON";
                appKeyValueList.Value = isSignatureOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets is MultiColoredOrGray setting
        /// </summary>
        public static bool IsMulticoloredOrGray
        {
            // The key comes from AppSettingKeys.IsMultiColoredOrGray, and the setter uses the same
            // constant, so reads and writes stay aligned if it changes. A missing or empty row, or
            // a constraint failure, gives true; a whitespace-only row gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey(AppSettingKeys.IsMultiColoredOrGray);
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isMulticoloredOrGray = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isMulticoloredOrGray = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isMulticoloredOrGray = true;
                }
                return isMulticoloredOrGray;
            }
            // Stores "True" or "False" under the AppSettingKeys key. Both provisioning helpers set
            // true here.
            set
            {
                isMulticoloredOrGray = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = AppSettingKeys.IsMultiColoredOrGray;
                appKeyValueList.Value = isMulticoloredOrGray.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets SignatureText setting
        /// </summary>
        public static string SignatureText
        {
            // A missing or empty SIGNATURETEXT row, or a constraint failure, returns an empty
            // string rather than null. Other SQLite errors return the cached text, which starts as
            // null.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("SIGNATURETEXT");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        signatureText = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    signatureText = "";
                }
                return signatureText;
            }
            // A null value is saved as given. The getter then reads it back as an empty string,
            // because the row is empty or missing.
            set
            {
                signatureText = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SIGNATURETEXT";
                appKeyValueList.Value = signatureText;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets Is Enable Typing Notification On setting
        /// </summary>
        public static bool IsTypingNotificationOn
        {
            // Reads ISTYPINGNOTIFICATIONON. A missing or empty row, or a constraint failure, gives
            // true; a whitespace-only row gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISTYPINGNOTIFICATIONON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isTypingNotificationOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isTypingNotificationOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isTypingNotificationOn = true;
                }
                return isTypingNotificationOn;
            }
            // Stores "True" or "False". Both provisioning helpers write true.
            set
            {
                isTypingNotificationOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISTYPINGNOTIFICATIONON";
                appKeyValueList.Value = isTypingNotificationOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets Is Enable Chat On setting
        /// </summary>
        public static bool IsEnableChatOn
        {
            // Reads ISENABLECHATON. A missing or empty row, or a constraint failure, gives true; a
            // whitespace-only row gives false. SetDefaultLocalValues does not set this field, so
            // before any read it holds false, and that is what a non-constraint SQLite error
            // returns.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISENABLECHATON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isEnableChatOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isEnableChatOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isEnableChatOn = true;
                }
                return isEnableChatOn;
            }
            // Stores "True" or "False" under ISENABLECHATON.
            set
            {
                isEnableChatOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISENABLECHATON";
                appKeyValueList.Value = isEnableChatOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets isAutoReplyOn setting
        /// </summary>
        public static bool IsAutoReplyOn
        {
            // Reads ISAUTOREPLYON. A missing, empty or whitespace-only row, or a constraint
            // failure, gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISAUTOREPLYON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isAutoReplyOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isAutoReplyOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isAutoReplyOn = false;
                }
                return isAutoReplyOn;
            }
            // Stores "True" or "False" under ISAUTOREPLYON.
            set
            {
                isAutoReplyOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISAUTOREPLYON";
                appKeyValueList.Value = isAutoReplyOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the user's MDN setting
        /// </summary>
        public static string MDN
        {
            // A missing or empty MDN row, or a constraint failure, returns an empty string.
            // Non-empty text is returned exactly as stored.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("MDN");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        mdn = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    mdn = "";
                }
                return mdn;
            }
            // Stores the text unchanged. Both provisioning helpers pass the MDN with its country
            // code here.
            set
            {
                mdn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "MDN";
                appKeyValueList.Value = mdn;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }


        /// <summary>
        /// Gets or sets LoginToken setting
        /// </summary>
        public static string LoginToken
        {
            // Reads the stored ciphertext and, when it is non-empty, decrypts it before returning.
            // A missing or empty row is returned as read, without decryption. After an SQLite
            // Error result the message is logged to the console and the field's previous content
            // is used; other result codes are swallowed silently.
            get
            {
                try
                {
                    loginToken = SettingsDbQueries.GetSettingValueByKey("LOGINTOKEN");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ModSequence " + sqlException.Message, LoggerType.Console);
                }

                if (!string.IsNullOrEmpty(loginToken))
                {
                    // Blocks on .Result until DecryptDataAsync finishes. If that task faults, the
                    // caller sees an AggregateException rather than the original exception.
                    loginToken = CommonUtility.DecryptDataAsync(loginToken).Result;
                }
                return loginToken;
            }
            // Encrypts first and stores only the encrypted text. Afterwards the field holds the
            // ciphertext, not the plain token, until the next get replaces it with the decrypted
            // value.
            set
            {
                loginToken = CommonUtility.EncryptDataAsync(value).Result;

                var appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "LOGINTOKEN";
                appKeyValueList.Value = loginToken;
                SettingsDbOperations.SaveSettings(appKeyValueList);

                // Runs only after SaveSettings returns, so a save that throws leaves the
                // ISLOGINTOKENENCRYPTED row as it was. A successful set therefore writes two rows:
                // the token and the flag.
                IsLoginTokenEncrypted = true;
            }
        }

        /// <summary>
        /// Gets or sets IsPrimary setting
        /// </summary>
        public static bool IsPrimary
        {
            // A missing or empty ISPRIMARY row is not reset to a default, so the cached field is
            // returned. On a phone with no row this is true, because SetDefaultLocalValues seeded
            // it from the device type; elsewhere it is false. A whitespace-only row gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISPRIMARY");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isPrimary = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isPrimary = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return isPrimary;
            }
            // Stores "True" or "False". After a write the stored row, not the device type, decides
            // what later reads return.
            set
            {
                isPrimary = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISPRIMARY";
                appKeyValueList.Value = isPrimary.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets AutoDownloadAttachments setting
        /// </summary>
        public static bool AutoDownloadAttachments
        {
            // A missing or empty AutoDownloadAttachments row returns the cached field, which is
            // false at startup. A whitespace-only row gives false, and non-blank text is parsed as
            // a boolean.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("AutoDownloadAttachments");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                autoDownloadAttachments = Convert.ToBoolean(value);
                        }
                        else
                        {
                            autoDownloadAttachments = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return autoDownloadAttachments;
            }
            // Stores "True" or "False". Both provisioning helpers write false.
            set
            {
                autoDownloadAttachments = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "AutoDownloadAttachments";
                appKeyValueList.Value = autoDownloadAttachments.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets AutoUploadAttachments setting
        /// </summary>
        public static bool AutoUploadAttachments
        {
            // Same as AutoDownloadAttachments for the AutoUploadAttachments key: a missing row
            // returns the cached field, false at startup.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("AutoUploadAttachments");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                autoUploadAttachments = Convert.ToBoolean(value);
                        }
                        else
                        {
                            autoUploadAttachments = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return autoUploadAttachments;
            }
            // Stores "True" or "False". Both provisioning helpers write false.
            set
            {
                autoUploadAttachments = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "AutoUploadAttachments";
                appKeyValueList.Value = autoUploadAttachments.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the DeviceType setting
        /// </summary>
        public static string DeviceType
        {
            // Returns the raw DEVICETYPE text exactly as GetSettingValueByKey gives it, with no
            // defaulting. An SQLite Error result is logged to the console; other result codes are
            // swallowed. In both cases the previous cached value is returned.
            get
            {
                try
                {
                    deviceType = SettingsDbQueries.GetSettingValueByKey("DEVICETYPE");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ModSequence " + sqlException.Message, LoggerType.Console);
                }
                return deviceType;
            }
            // Stores the text unchanged under DEVICETYPE.
            set
            {
                deviceType = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "DEVICETYPE";
                appKeyValueList.Value = deviceType;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the DeviceID setting
        /// </summary>
        public static string DeviceID
        {
            // Raw string read of DEVICEID with no defaulting. On an SQLite failure the previous
            // cached value is returned.
            get
            {
                try
                {
                    deviceID = SettingsDbQueries.GetSettingValueByKey("DEVICEID");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ModSequence " + sqlException.Message, LoggerType.Console);
                }
                return deviceID;
            }
            // Both provisioning helpers store their deviceName argument here.
            set
            {
                deviceID = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "DEVICEID";
                appKeyValueList.Value = deviceID;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the ServerURL setting
        /// </summary>
        public static string ServerURL
        {
            // Raw string read of SERVERURL. The provisioning helpers store a fixed host string
            // here.
            get
            {
                try
                {
                    serverURL = SettingsDbQueries.GetSettingValueByKey("SERVERURL");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ModSequence " + sqlException.Message, LoggerType.Console);
                }
                return serverURL;
            }
            // Stores the URL text unchanged under SERVERURL.
            set
            {
                serverURL = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SERVERURL";
                appKeyValueList.Value = serverURL;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the ServerPort setting
        /// </summary>
        public static string ServerPort
        {
            // The port is kept as text, not a number. The provisioning helpers store "993", and
            // callers must convert it themselves.
            get
            {
                try
                {
                    serverPort = SettingsDbQueries.GetSettingValueByKey("SERVERPORT");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ServerPort " + sqlException.Message, LoggerType.Console);
                }
                return serverPort;
            }
            // Stores the port text unchanged under SERVERPORT.
            set
            {
                serverPort = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SERVERPORT";
                appKeyValueList.Value = serverPort;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the ProvisionURL setting
        /// </summary>
        public static string ProvisionURL
        {
            // Raw string read of PROVISIONURL. An SQLite Error result is logged, and the previous
            // value is returned on any SQLite failure.
            get
            {
                try
                {
                    provisionURL = SettingsDbQueries.GetSettingValueByKey("PROVISIONURL");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting PROVISIONURL " + sqlException.Message, LoggerType.Console);
                }
                return provisionURL;
            }
            // Stores the text unchanged under PROVISIONURL.
            set
            {
                provisionURL = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "PROVISIONURL";
                appKeyValueList.Value = provisionURL;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets EnableSSLKeyValue setting
        /// </summary>
        public static string EnableSSLKeyValue
        {
            // Reads the ENABLESSL key as raw text. No boolean conversion happens here, so callers
            // must interpret the stored string themselves.
            get
            {
                try
                {
                    enableSSLKeyValue = SettingsDbQueries.GetSettingValueByKey("ENABLESSL");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting EnableSSLKeyValue " + sqlException.Message, LoggerType.Console);
                }
                return enableSSLKeyValue;
            }
            // Stores the value unchanged under ENABLESSL.
            set
            {
                enableSSLKeyValue = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ENABLESSL";
                appKeyValueList.Value = enableSSLKeyValue;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets NickName setting
        /// </summary>
        public static string NickName
        {
            // Raw string read of NICKNAME. A missing row yields whatever the query returns, and an
            // SQLite failure returns the previous value.
            get
            {
                try
                {
                    nickName = SettingsDbQueries.GetSettingValueByKey("NICKNAME");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ModSequence " + sqlException.Message, LoggerType.Console);
                }
                return nickName;
            }
            // Stores the text unchanged under NICKNAME.
            set
            {
                nickName = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "NICKNAME";
                appKeyValueList.Value = nickName;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the PushNotificationURI setting
        /// </summary>
        public static string PushNotificationURI
        {
            // Raw string read of PUSHNOTIFICATIONURI, with no defaulting.
            get
            {
                try
                {
                    pushNotificationURI = SettingsDbQueries.GetSettingValueByKey("PUSHNOTIFICATIONURI");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting PushNotificationURI " + sqlException.Message, LoggerType.Console);
                }
                return pushNotificationURI;
            }
            // Stores the URI text unchanged under PUSHNOTIFICATIONURI.
            set
            {
                pushNotificationURI = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "PUSHNOTIFICATIONURI";
                appKeyValueList.Value = pushNotificationURI;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the LastPinGeneratingCount setting
        /// </summary>
        public static int LastPinGeneratingCount
        {
            // A non-empty LASTPINGENERATINGCOUNT row is parsed with Convert.ToInt32. An empty or
            // missing row keeps the cached count, which is 0 at startup. A whitespace-only row
            // reaches the parse and throws FormatException, which is not caught.
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("LASTPINGENERATINGCOUNT");
                    if (!string.IsNullOrEmpty(value))
                        lastPinGeneratingCount = Convert.ToInt32(value);
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting LastPinGeneratingCount " + sqlException.Message, LoggerType.Console);
                }
                return lastPinGeneratingCount;
            }
            // Stores the count as decimal text, for example 3 becomes "3".
            set
            {
                lastPinGeneratingCount = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "LASTPINGENERATINGCOUNT";
                appKeyValueList.Value = lastPinGeneratingCount.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the LastPinGeneratingTime setting
        /// </summary>
        public static string LastPinGeneratingTime
        {
            // Raw string read of LASTPINGENERATINGTIME. No date parsing happens here.
            get
            {
                try
                {
                    lastPinGeneratingTime = SettingsDbQueries.GetSettingValueByKey("LASTPINGENERATINGTIME");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting LastPinGeneratingTime " + sqlException.Message, LoggerType.Console);
                }
                return lastPinGeneratingTime;
            }
            // Stores the time text unchanged under LASTPINGENERATINGTIME.
            set
            {
                lastPinGeneratingTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "LASTPINGENERATINGTIME";
                appKeyValueList.Value = lastPinGeneratingTime;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the CurrentTheme setting
        /// </summary>
        public static int CurrentTheme
        {
            // A non-blank CURRENTTHEME row is parsed as an int. A blank or missing row keeps the
            // cached value. For example, after reading "3", a later empty row still returns 3 in
            // the same process.
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("CURRENTTHEME");
                    if (!string.IsNullOrWhiteSpace(value))
                        currentTheme = Convert.ToInt32(value);

                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting CurrentTheme " + sqlException.Message, LoggerType.Console);
                }
                return currentTheme;
            }
            // Stores the theme number as decimal text under CURRENTTHEME.
            set
            {
                currentTheme = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "CURRENTTHEME";
                appKeyValueList.Value = currentTheme.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the DefaultTheme setting
        /// </summary>
        public static int DefaultTheme
        {
            // Reads DEFAULTTHEME as an int, keeping the cached value when the row is blank. If the
            // result is still 0, it resolves the theme named "Default" from the theme table and
            // saves that Id back, so later reads take it straight from the settings row.
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("DEFAULTTHEME");
                    if (!string.IsNullOrWhiteSpace(value))
                        defaultTheme = Convert.ToInt32(value);
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting DefaultTheme " + sqlException.Message, LoggerType.Console);
                }
                // A zero here means no usable DEFAULTTHEME row has been seen. If no theme named
                // "Default" exists, nothing is saved and 0 is returned.
                if (defaultTheme == 0)
                {
                    if (ThemeDbQueries.IsThemeExists("Default"))
                    {
                        ThemeRecord default_Info = ThemeDbQueries.GetThemeByName("Default");
                        if (default_Info != null)
                            defaultTheme = default_Info.Id;
                        // This save runs even when GetThemeByName returns null. In that case it
                        // writes "0", and the lookup repeats on the next get.
                        SettingsRecord appKeyValueList1 = new SettingsRecord();
                        appKeyValueList1.Key = "DEFAULTTHEME";
                        appKeyValueList1.Value = defaultTheme.ToString();
                        SettingsDbOperations.SaveSettings(appKeyValueList1);
                    }
                }

                return defaultTheme;
            }
            // Stores the theme Id as decimal text. A later get skips the theme lookup unless the
            // stored value is 0.
            set
            {
                defaultTheme = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "DEFAULTTHEME";
                appKeyValueList.Value = defaultTheme.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the current ClassicTheme setting
        /// </summary>
        public static int ClassicTheme
        {
            // Same lazy resolution as DefaultTheme, using the CLASSICTHEME key and the theme named
            // "Classic".
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("CLASSICTHEME");
                    if (!string.IsNullOrWhiteSpace(value))
                        classicTheme = Convert.ToInt32(value);
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ClassicTheme " + sqlException.Message, LoggerType.Console);
                }
                // With a zero value and an existing "Classic" theme, its Id is looked up and
                // written to CLASSICTHEME.
                if (classicTheme == 0)
                {
                    if (ThemeDbQueries.IsThemeExists("Classic"))
                    {
                        ThemeRecord default_Info = ThemeDbQueries.GetThemeByName("Classic");
                        if (default_Info != null)
                            classicTheme = default_Info.Id;
                        SettingsRecord appKeyValueList1 = new SettingsRecord();
                        appKeyValueList1.Key = "CLASSICTHEME";
                        appKeyValueList1.Value = classicTheme.ToString();
                        SettingsDbOperations.SaveSettings(appKeyValueList1);
                    }
                }

                return classicTheme;
            }
            // Stores the theme Id as decimal text under CLASSICTHEME.
            set
            {
                classicTheme = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "CLASSICTHEME";
                appKeyValueList.Value = classicTheme.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the Severity setting
        /// </summary>
        public static int Severity
        {
            // A non-blank SEVERITY row is parsed as an int. A blank row keeps the cached value,
            // which starts at -1.
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("SEVERITY");
                    if (!string.IsNullOrWhiteSpace(value))
                        severity = Convert.ToInt32(value);

                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting Severity " + sqlException.Message, LoggerType.Console);
                }
                return severity;
            }
            // Stores the severity as decimal text under SEVERITY.
            set
            {
                severity = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SEVERITY";
                appKeyValueList.Value = severity.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the TTL setting
        /// </summary>
        public static string TTL
        {
            // Raw string read of TTL. No numeric or time conversion happens here.
            get
            {
                try
                {
                    ttl = SettingsDbQueries.GetSettingValueByKey("TTL");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting TTL " + sqlException.Message, LoggerType.Console);
                }
                return ttl;
            }
            // Stores the text unchanged under TTL.
            set
            {
                ttl = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "TTL";
                appKeyValueList.Value = ttl;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the AutoreplyLastModifiedTime setting
        /// </summary>
        public static string AutoreplyLastModifiedTime
        {
            // Raw read of AUTOREPLYLASTMODIFIEDTIME. This is distinct from AutoReplyModifiedTime,
            // which uses the AUTOREPLYMODIFIEDTIME key and returns an empty string instead of
            // null.
            get
            {
                try
                {
                    autoreplyLastModifiedTime = SettingsDbQueries.GetSettingValueByKey("AUTOREPLYLASTMODIFIEDTIME");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting AutoreplyLastModifiedTime " + sqlException.Message, LoggerType.Console);
                }
                return autoreplyLastModifiedTime;
            }
            // Stores the text unchanged under AUTOREPLYLASTMODIFIEDTIME.
            set
            {
                autoreplyLastModifiedTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "AUTOREPLYLASTMODIFIEDTIME";
                appKeyValueList.Value = autoreplyLastModifiedTime;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets isToastNotificationOn setting
        /// </summary>
        public static bool IsToastNotificationOn
        {
            // The stored key is ISNOTIFICATIONON. A missing or empty row, or a constraint failure,
            // gives true; a whitespace-only row gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISNOTIFICATIONON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isToastNotificationOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isToastNotificationOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isToastNotificationOn = true;
                }
                return isToastNotificationOn;
            }
            // Stores "True" or "False". Both provisioning helpers write true.
            set
            {
                isToastNotificationOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISNOTIFICATIONON";
                appKeyValueList.Value = isToastNotificationOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the IsDeviceDisconnected setting
        /// </summary>
        public static string IsDeviceDisconnected
        {
            // Although the name reads as a flag, the value is returned as raw text from
            // ISDEVICEDISCONNECTED, so callers compare strings.
            get
            {
                try
                {
                    isDeviceDisconnected = SettingsDbQueries.GetSettingValueByKey("ISDEVICEDISCONNECTED");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting IsDeviceDisconnected - " + sqlException.Message, LoggerType.Console);
                }
                return isDeviceDisconnected;
            }
            // Stores the text unchanged. Null is passed through to SaveSettings.
            set
            {
                isDeviceDisconnected = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISDEVICEDISCONNECTED";
                appKeyValueList.Value = isDeviceDisconnected;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the BrowseOffline setting
        /// </summary>
        public static string BrowseOffline
        {
            // Raw text read of BROWSEOFFLINE, with no boolean conversion.
            get
            {
                try
                {
                    browseOffline = SettingsDbQueries.GetSettingValueByKey("BROWSEOFFLINE");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting BrowseOffline - " + sqlException.Message, LoggerType.Console);
                }
                return browseOffline;
            }
            // Stores the text unchanged under BROWSEOFFLINE.
            set
            {
                browseOffline = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "BROWSEOFFLINE";
                appKeyValueList.Value = browseOffline;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the IsReceiveMsgSoundOn setting
        /// </summary>
        public static string IsReceiveMsgSoundOn
        {
            // Raw text read of ISRECEIVEMSGSOUNDON. This is separate from the boolean
            // IsIncomingSoundNotificationOn and its ISINCOMINGSOUNDNOTIFICATIONON key.
            get
            {
                try
                {
                    isReceiveMsgSoundOn = SettingsDbQueries.GetSettingValueByKey("ISRECEIVEMSGSOUNDON");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting IsReceiveMsgSoundOn - " + sqlException.Message, LoggerType.Console);
                }
                return isReceiveMsgSoundOn;
            }
            // Stores the text unchanged under ISRECEIVEMSGSOUNDON.
            set
            {
                isReceiveMsgSoundOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISRECEIVEMSGSOUNDON";
                appKeyValueList.Value = isReceiveMsgSoundOn;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the IsSendMsgSoundOn setting
        /// </summary>
        public static string IsSendMsgSoundOn
        {
            // Raw text read of ISSENDMSGSOUNDON. This is separate from the boolean
            // IsOutgoingSoundNotificationOn.
            get
            {
                try
                {
                    isSendMsgSoundOn = SettingsDbQueries.GetSettingValueByKey("ISSENDMSGSOUNDON");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting IsSendMsgSoundOn - " + sqlException.Message, LoggerType.Console);
                }
                return isSendMsgSoundOn;
            }
            // Stores the text unchanged under ISSENDMSGSOUNDON.
            set
            {
                isSendMsgSoundOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISSENDMSGSOUNDON";
                appKeyValueList.Value = isSendMsgSoundOn;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets IsAppActivated setting
        /// </summary>
        public static bool IsAppActivated
        {
            // A missing or empty ISAPPACTIVATED row returns the cached field, which is false at
            // startup, rather than a fixed default. A whitespace-only row gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISAPPACTIVATED");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isAppActivated = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isAppActivated = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return isAppActivated;
            }
            // Stores "True" or "False" under ISAPPACTIVATED.
            set
            {
                isAppActivated = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISAPPACTIVATED";
                appKeyValueList.Value = isAppActivated.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the NewMessageCount setting
        /// </summary>
        public static int NewMessageCount
        {
            // A blank or missing NEWMESSAGECOUNT row gives 0. Other text is parsed with
            // Convert.ToInt32, and a FormatException or OverflowException is not caught.
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("NEWMESSAGECOUNT");
                    if (string.IsNullOrWhiteSpace(value))
                        newMessageCount = 0;
                    else
                        newMessageCount = Convert.ToInt32(value);
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting NewMessageCount - " + sqlException.Message, LoggerType.Console);
                }
                return newMessageCount;
            }
            // Stores the count as decimal text. A get after a set of 7 returns 7 as long as the
            // row parses.
            set
            {
                newMessageCount = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "NEWMESSAGECOUNT";
                appKeyValueList.Value = newMessageCount.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the AddressBookLastUpdateDateTime setting
        /// </summary>
        public static string AddressBookLastUpdateDateTime
        {
            // Raw string read of ADDRESSBOOKLASTUPDATEDATETIME, with no date parsing.
            get
            {
                try
                {
                    addressBookLastUpdateDateTime = SettingsDbQueries.GetSettingValueByKey("ADDRESSBOOKLASTUPDATEDATETIME");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting AddressBookLastUpdateDateTime " + sqlException.Message, LoggerType.Console);
                }
                return addressBookLastUpdateDateTime;
            }
            // Stores the text unchanged under ADDRESSBOOKLASTUPDATEDATETIME.
            set
            {
                addressBookLastUpdateDateTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ADDRESSBOOKLASTUPDATEDATETIME";
                appKeyValueList.Value = addressBookLastUpdateDateTime;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the AddressBookServerURL setting
        /// </summary>
        public static string AddressBookServerURL
        {
            // The getter returns a fixed string literal and does not read the ADDRESSBOOKSERVERURL
            // row that the setter writes. Values saved through the setter are therefore not what
            // this getter returns.
            get
            {
                try
                {
                    addressBookServerURL = "ab.example";
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting AddressBookServerURL " + sqlException.Message, LoggerType.Console);
                }
                return addressBookServerURL;
            }
            // Saves under ADDRESSBOOKSERVERURL and updates the field, but the next get overwrites
            // the field with the fixed literal.
            set
            {
                addressBookServerURL = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ADDRESSBOOKSERVERURL";
                appKeyValueList.Value = addressBookServerURL;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the ProfileAvatar setting
        /// </summary>
        public static string ProfileAvatar
        {
            // Raw string read of PROFILEAVATAR. Its format is whatever the setter's caller stored.
            get
            {
                try
                {
                    profileAvatar = SettingsDbQueries.GetSettingValueByKey("PROFILEAVATAR");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ProfileAvatar " + sqlException.Message, LoggerType.Console);
                }
                return profileAvatar;
            }
            // Stores the text unchanged under PROFILEAVATAR.
            set
            {
                profileAvatar = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "PROFILEAVATAR";
                appKeyValueList.Value = profileAvatar;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the SecondaryPhoneNumbers setting
        /// </summary>
        public static string SecondaryPhoneNumbers
        {
            // Raw string read of SECONDARYPHONENUMBERS. Any list format is left to callers.
            get
            {
                try
                {
                    secondaryPhoneNumbers = SettingsDbQueries.GetSettingValueByKey("SECONDARYPHONENUMBERS");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting SecondaryPhoneNumbers " + sqlException.Message, LoggerType.Console);
                }
                return secondaryPhoneNumbers;
            }
            // Stores the text unchanged under SECONDARYPHONENUMBERS.
            set
            {
                secondaryPhoneNumbers = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SECONDARYPHONENUMBERS";
                appKeyValueList.Value = secondaryPhoneNumbers;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the EmailAddress setting
        /// </summary>
        public static string EmailAddress
        {
            // Raw string read of EMAILADDRESS.
            get
            {
                try
                {
                    emailAddress = SettingsDbQueries.GetSettingValueByKey("EMAILADDRESS");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting EmailAddress " + sqlException.Message, LoggerType.Console);
                }
                return emailAddress;
            }
            // Stores the text unchanged under EMAILADDRESS.
            set
            {
                emailAddress = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "EMAILADDRESS";
                appKeyValueList.Value = emailAddress;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the SecondaryEmailAddress setting
        /// </summary>
        public static string SecondaryEmailAddress
        {
            // The stored key is plural, SECONDARYEMAILADDRESSES, although the property name is
            // singular.
            get
            {
                try
                {
                    secondaryEmailAddress = SettingsDbQueries.GetSettingValueByKey("SECONDARYEMAILADDRESSES");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting SecondaryEmailAddress " + sqlException.Message, LoggerType.Console);
                }
                return secondaryEmailAddress;
            }
            // Stores the text unchanged under SECONDARYEMAILADDRESSES.
            set
            {
                secondaryEmailAddress = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SECONDARYEMAILADDRESSES";
                appKeyValueList.Value = secondaryEmailAddress;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets isBackupDone setting
        /// </summary>
        public static bool IsBackupDone
        {
            // Reads ISBACKUPDONE. A missing, empty or whitespace-only row, or a constraint
            // failure, gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISBACKUPDONE");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isBackupDone = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isBackupDone = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isBackupDone = false;
                }
                return isBackupDone;
            }
            // Stores "True" or "False" under ISBACKUPDONE.
            set
            {
                isBackupDone = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISBACKUPDONE";
                appKeyValueList.Value = isBackupDone.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets isUIDMappingDone setting
        /// </summary>
        public static bool IsUIDMappingDone
        {
            // Reads ISUIDMAPPINGDONE. A missing, empty or whitespace-only row, or a constraint
            // failure, gives false. Its field is not in SetDefaultLocalValues and relies on its
            // false initializer.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISUIDMAPPINGDONE");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isUIDMappingDone = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isUIDMappingDone = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isUIDMappingDone = false;
                }
                return isUIDMappingDone;
            }
            // Stores "True" or "False" under ISUIDMAPPINGDONE.
            set
            {
                isUIDMappingDone = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISUIDMAPPINGDONE";
                appKeyValueList.Value = isUIDMappingDone.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets isIncomingSoundNotificationOn setting
        /// </summary>
        public static bool IsIncomingSoundNotificationOn
        {
            // Reads ISINCOMINGSOUNDNOTIFICATIONON. A missing or empty row, or a constraint
            // failure, gives true; a whitespace-only row gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISINCOMINGSOUNDNOTIFICATIONON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isIncomingSoundNotificationOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isIncomingSoundNotificationOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isIncomingSoundNotificationOn = true;
                }
                return isIncomingSoundNotificationOn;
            }
            // Stores "True" or "False". Both provisioning helpers write true.
            set
            {
                isIncomingSoundNotificationOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISINCOMINGSOUNDNOTIFICATIONON";
                appKeyValueList.Value = isIncomingSoundNotificationOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets isOutgoingSoundNotificationOn setting
        /// </summary>
        public static bool IsOutgoingSoundNotificationOn
        {
            // Reads ISOUTGOINGSOUNDNOTIFICATIONON with the same true fallback as the
            // incoming-sound setting.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISOUTGOINGSOUNDNOTIFICATIONON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isOutgoingSoundNotificationOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isOutgoingSoundNotificationOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isOutgoingSoundNotificationOn = true;
                }
                return isOutgoingSoundNotificationOn;
            }
            // Stores "True" or "False". Both provisioning helpers write true.
            set
            {
                isOutgoingSoundNotificationOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISOUTGOINGSOUNDNOTIFICATIONON";
                appKeyValueList.Value = isOutgoingSoundNotificationOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets isMuteConversationConfigurationOn setting
        /// </summary>
        public static bool IsMuteConversationConfigurationOn
        {
            // Reads ISMUTECONVERSATIONCONFIGURATIONON. A missing or empty row, or a constraint
            // failure, gives true, even though the field starts at false. A whitespace-only row
            // gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISMUTECONVERSATIONCONFIGURATIONON");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isMuteConversationConfigurationOn = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isMuteConversationConfigurationOn = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isMuteConversationConfigurationOn = true;
                }
                return isMuteConversationConfigurationOn;
            }
            // Stores "True" or "False". Only SetAppOTTDefaultValuesAfterProvision writes it,
            // setting true.
            set
            {
                isMuteConversationConfigurationOn = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISMUTECONVERSATIONCONFIGURATIONON";
                appKeyValueList.Value = isMuteConversationConfigurationOn.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets IsProvisionRequired setting
        /// </summary>
        public static bool IsProvisionRequired
        {
            // Reads ISPROVISIONREQUIRED. A missing or empty row and a constraint failure give
            // true. Other SQLite errors return the cached field, which also starts true.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISPROVISIONREQUIRED");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isProvisionRequired = Convert.ToBoolean(value);
                        }
                        else
                        {
                            // A whitespace-only row gives true here, whereas most other flags give
                            // false for the same input.
                            isProvisionRequired = true;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isProvisionRequired = true;
                }
                return isProvisionRequired;
            }
            // Stores "True" or "False". SetAppDefaultValuesAfterProvision writes false, and
            // SetAppOTTDefaultValuesAfterProvision writes true.
            set
            {
                isProvisionRequired = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISPROVISIONREQUIRED";
                appKeyValueList.Value = isProvisionRequired.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets IsAccessVoilated setting
        /// </summary>
        public static bool IsAccessVoilated
        {
            // Reads ISACCESSVOILATED. A missing, empty or whitespace-only row, or a constraint
            // failure, gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISACCESSVOILATED");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isAccessVoilated = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isAccessVoilated = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isAccessVoilated = false;
                }
                return isAccessVoilated;
            }
            // Stores "True" or "False". Both provisioning helpers reset it to false.
            set
            {
                isAccessVoilated = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISACCESSVOILATED";
                appKeyValueList.Value = isAccessVoilated.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }

        }
        /// <summary>
        /// Gets or sets the AutoreplyModifiedTime setting
        /// </summary>
        public static string AutoReplyModifiedTime
        {
            // Raw read of AUTOREPLYMODIFIEDTIME. Null or empty text is normalised to an empty
            // string after the read, so callers never receive null from this getter.
            get
            {
                try
                {
                    autoReplyModifiedTime = SettingsDbQueries.GetSettingValueByKey("AUTOREPLYMODIFIEDTIME");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while geting AutoReplyModifiedTime " + sqlException.Message, LoggerType.Console);
                }
                // This normalisation also runs after a swallowed SQLite error, so a field that was
                // still null at that point comes back as an empty string.
                if (string.IsNullOrEmpty(autoReplyModifiedTime))
                {
                    autoReplyModifiedTime = "";
                }
                return autoReplyModifiedTime;
            }
            // Stores the value unchanged, including null, which the getter later returns as an
            // empty string.
            set
            {
                autoReplyModifiedTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "AUTOREPLYMODIFIEDTIME";
                appKeyValueList.Value = autoReplyModifiedTime;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the AutoReplySetTime setting
        /// </summary>
        public static DateTimeOffset AutoReplySetTime
        {
            // A missing or empty AUTOREPLYSETTIME row gives DateTimeOffset.MinValue. Other text is
            // parsed as a date, and SQLite errors return the cached value.
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("AUTOREPLYSETTIME");
                    // DateTime.Parse uses the current culture. Text carrying an offset, as the
                    // setter writes it, comes back converted to local time, and the implicit
                    // conversion then attaches the local offset. Whitespace-only or unparseable
                    // text throws FormatException, which is not caught.
                    autoReplySetTime = string.IsNullOrEmpty(value) ? DateTimeOffset.MinValue : DateTime.Parse(value);
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while geting AutoReplySetTime " + sqlException.Message, LoggerType.Console);
                }
                return autoReplySetTime;
            }
            // Stores DateTimeOffset.ToString in the current culture, including the offset, under
            // AUTOREPLYSETTIME.
            set
            {
                autoReplySetTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "AUTOREPLYSETTIME";
                appKeyValueList.Value = autoReplySetTime.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the AutoReplyDuration setting
        /// </summary>
        public static int AutoReplyDuration
        {
            // Converts the stored text directly. If the query yields null, Convert.ToInt32 returns
            // 0; an empty, non-numeric or out-of-range string throws FormatException or
            // OverflowException, which is not caught.
            get
            {
                try
                {
                    autoReplyDuration = Convert.ToInt32(SettingsDbQueries.GetSettingValueByKey("AUTOREPLYDURATION"));
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while geting AutoReplyDuration " + sqlException.Message, LoggerType.Console);
                }
                return autoReplyDuration;
            }
            // Stores the duration as decimal text under AUTOREPLYDURATION.
            set
            {
                autoReplyDuration = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "AUTOREPLYDURATION";
                appKeyValueList.Value = autoReplyDuration.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets the RecentEmojis setting
        /// </summary>
        public static string RecentEmojis
        {
            // Has no try/catch, so an SQLiteException from the query reaches the caller instead of
            // falling back to the cached value.
            get
            {
                recentEmojis = SettingsDbQueries.GetSettingValueByKey("RECENTEMOJIS");
                return recentEmojis;
            }
            // Stores the text unchanged under RECENTEMOJIS.
            set
            {
                recentEmojis = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "RECENTEMOJIS";
                appKeyValueList.Value = recentEmojis;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the last updated time of the webAddressbook setting
        /// </summary>
        public static string WebAddressLastUpdateTime
        {
            // Raw string read of WebAddressLastUpdateTime. The key is mixed-case, unlike most keys
            // here.
            get
            {
                try
                {
                    webAddressLastUpdateTime = SettingsDbQueries.GetSettingValueByKey("WebAddressLastUpdateTime");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting WebAddressLastUpdateTime", LoggerType.Console);
                }
                return webAddressLastUpdateTime;
            }
            // Calls ToString on the incoming string, so a null value throws NullReferenceException
            // after the field has already been set to null.
            set
            {
                webAddressLastUpdateTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "WebAddressLastUpdateTime";
                appKeyValueList.Value = webAddressLastUpdateTime.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets the webAddressbook url setting
        /// </summary>
        public static string WebAddressBookURL
        {
            // Raw string read of WebAddressBookURL. Both provisioning helpers store a fixed host
            // string.
            get
            {
                try
                {
                    webAddressBookURL = SettingsDbQueries.GetSettingValueByKey("WebAddressBookURL");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting WebAddressBookURL", LoggerType.Console);
                }
                return webAddressBookURL;
            }
            // Stores the text unchanged under WebAddressBookURL.
            set
            {
                webAddressBookURL = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "WebAddressBookURL";
                appKeyValueList.Value = webAddressBookURL;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets IsRestoreRequired setting
        /// </summary>
        public static bool IsRestoreRequired
        {
            // A missing or empty IsRestoreRequired row returns the cached field, which is false at
            // startup. A whitespace-only row gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("IsRestoreRequired");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isRestoreRequired = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isRestoreRequired = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return isRestoreRequired;
            }
            // Stores "True" or "False" under IsRestoreRequired.
            set
            {
                isRestoreRequired = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "IsRestoreRequired";
                appKeyValueList.Value = isRestoreRequired.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Reads ISRESTOREPEOPLEAPPDONE. A missing, empty or whitespace-only row, or a constraint
        /// failure, gives false; non-blank text is parsed with Convert.ToBoolean.
        /// </summary>
        public static bool IsRestorePeopleAppDone
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISRESTOREPEOPLEAPPDONE");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isRestorePeopleAppDone = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isRestorePeopleAppDone = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isRestorePeopleAppDone = false;
                }
                return isRestorePeopleAppDone;
            }
            // Stores "True" or "False" under ISRESTOREPEOPLEAPPDONE.
            set
            {
                isRestorePeopleAppDone = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISRESTOREPEOPLEAPPDONE";
                appKeyValueList.Value = isRestorePeopleAppDone.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Gets or sets SplitterWidth setting
        /// </summary>
        public static double SplitterWidth
        {
            // A blank or missing SplitterWidth row, or a constraint failure, gives 0. Other SQLite
            // errors return the cached width.
            get
            {
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("SplitterWidth");
                    if (string.IsNullOrWhiteSpace(value))
                        splitterWidth = 0;
                    else
                        splitterWidth = Convert.ToDouble(value);
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        splitterWidth = 0;
                }
                return splitterWidth;
            }
            // Stores the width with the current culture's decimal separator under SplitterWidth.
            set
            {
                splitterWidth = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SplitterWidth";
                appKeyValueList.Value = splitterWidth.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets InstalledAppVersion setting
        /// </summary>
        public static string InstalledAppVersion
        {
            // Raw string read of INSTALLEDAPPVERSION. Both provisioning helpers store their
            // appInstalledVer argument here.
            get
            {
                try
                {
                    installedAppVersion = SettingsDbQueries.GetSettingValueByKey("INSTALLEDAPPVERSION");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting InstalledAppVersion " + sqlException.Message, LoggerType.Console);
                }
                return installedAppVersion;
            }
            // Stores the version text unchanged under INSTALLEDAPPVERSION.
            set
            {
                installedAppVersion = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "INSTALLEDAPPVERSION";
                appKeyValueList.Value = installedAppVersion;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets IsShowMoreInfoInMessageInfo setting
        /// </summary>
        public static bool IsShowMoreInfoInMessageInfo
        {
            // The key is SHOWMOREINFOINMESSAGEINFO. A missing, empty or whitespace-only row, or a
            // constraint failure, gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("SHOWMOREINFOINMESSAGEINFO");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isShowMoreInfoInMessageInfo = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isShowMoreInfoInMessageInfo = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isShowMoreInfoInMessageInfo = false;
                }
                return isShowMoreInfoInMessageInfo;
            }
            // Stores "True" or "False" under SHOWMOREINFOINMESSAGEINFO.
            set
            {
                isShowMoreInfoInMessageInfo = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "SHOWMOREINFOINMESSAGEINFO";
                appKeyValueList.Value = isShowMoreInfoInMessageInfo.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets IsFolderEncrypted setting
        /// </summary>
        public static bool IsFolderEncrypted
        {
            // Reads ISFOLDERENCRYPTED. A missing, empty or whitespace-only row, or a constraint
            // failure, gives false.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISFOLDERENCRYPTED");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isFolderEncrypted = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isFolderEncrypted = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isFolderEncrypted = false;
                }
                return isFolderEncrypted;
            }
            // Stores "True" or "False" under ISFOLDERENCRYPTED.
            set
            {
                isFolderEncrypted = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISFOLDERENCRYPTED";
                appKeyValueList.Value = isFolderEncrypted.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }
        /// <summary>
        /// Gets or sets IsLoginTokenEncrypted setting
        /// </summary>
        public static bool IsLoginTokenEncrypted
        {
            // Reads ISLOGINTOKENENCRYPTED. A missing, empty or whitespace-only row, or a
            // constraint failure, gives false. The LoginToken setter writes true here after saving
            // the encrypted token.
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ISLOGINTOKENENCRYPTED");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isLoginTokenEncrypted = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isLoginTokenEncrypted = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isLoginTokenEncrypted = false;
                }
                return isLoginTokenEncrypted;
            }
            // Stores "True" or "False" under ISLOGINTOKENENCRYPTED.
            set
            {
                isLoginTokenEncrypted = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ISLOGINTOKENENCRYPTED";
                appKeyValueList.Value = isLoginTokenEncrypted.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Reads IsOTTProvisioned. A missing, empty or whitespace-only row gives false, and
        /// non-blank text is parsed as a boolean. A constraint failure returns true, as traced at
        /// the catch below.
        /// </summary>
        public static bool IsOTTProvisioned
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("IsOTTProvisioned");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isOTTProvisioned = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isOTTProvisioned = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    // This catch assigns the field directly and leaves result false, so the reset
                    // below is skipped and the getter returns true for a constraint failure.
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        isOTTProvisioned = true;
                }
                if (result)
                {
                    isOTTProvisioned = false;
                }
                return isOTTProvisioned;
            }
            // Stores the flag upper-cased as "TRUE" or "FALSE" under IsOTTProvisioned.
            set
            {
                isOTTProvisioned = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "IsOTTProvisioned";
                appKeyValueList.Value = isOTTProvisioned.ToString().ToUpper();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Read-only and not backed by a settings key. It returns the OTT profile id of the first
        /// enrollment record and caches it for the rest of the process.
        /// </summary>
        public static string ProvisionSubscriberId
        {
            get
            {
                try
                {
                    // Once a non-empty id is cached, the enrollment table is not queried again. If
                    // the table has no usable record, the field stays null or empty and the next
                    // call queries again.
                    if (string.IsNullOrEmpty(provisionSubscriberId))
                    {
                        // FirstOrDefault gives null for an empty result list, and the null check
                        // below then leaves the field as it was.
                        EnrollmentInfoRecord enrollInfo = EnrollmentInfoDbQueries.GetEnrollmentInfo().FirstOrDefault();
                        if (enrollInfo != null)
                        {
                            provisionSubscriberId = enrollInfo.OTTProfileId;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ProvisionSubscriberId " + sqlException.Message, LoggerType.Console);
                }
                return provisionSubscriberId;
            }
        }

        /// <summary>
        /// Raw string read of OTTSYNCURL, with no defaulting. On an SQLite failure the previous
        /// value is returned.
        /// </summary>
        public static string OTTSyncURL
        {
            get
            {
                try
                {
                    oTTSyncURL = SettingsDbQueries.GetSettingValueByKey("OTTSYNCURL");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while getting ModSequence " + sqlException.Message, LoggerType.Console);
                }
                return oTTSyncURL;
            }
            // Stores the URL text unchanged under OTTSYNCURL.
            set
            {
                oTTSyncURL = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "OTTSYNCURL";
                appKeyValueList.Value = oTTSyncURL;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Raw string read of the mixed-case DevicePrefix key.
        /// </summary>
        public static string DevicePrefix
        {
            get
            {
                try
                {
                    devicePrefix = SettingsDbQueries.GetSettingValueByKey("DevicePrefix");
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Error)
                        LogHandler.LogInfo("SQLiteException is thrown while DevicePrefix" + sqlException.Message, LoggerType.Console);
                }
                return devicePrefix;
            }
            // Stores the prefix text unchanged under DevicePrefix.
            set
            {
                devicePrefix = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "DevicePrefix";
                appKeyValueList.Value = devicePrefix;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Reads ClientMessageIdCounter as an int. A missing, empty or whitespace-only row, or a
        /// constraint failure, gives 0. Callers that advance the counter read it and then write the
        /// new value through the setter.
        /// </summary>
        public static int ClientMessageIdCounter
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("ClientMessageIdCounter");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            clientMessageIdCounter = 0;
                        else
                            clientMessageIdCounter = Convert.ToInt32(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    clientMessageIdCounter = 0;
                }
                return clientMessageIdCounter;
            }
            // Stores the counter as decimal text. For example, setting 5 after reading 4 leaves
            // "5" in the row.
            set
            {
                clientMessageIdCounter = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "ClientMessageIdCounter";
                appKeyValueList.Value = clientMessageIdCounter.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Reads FEATURESSUPPORTED as raw text. A missing or empty row returns the cached field
        /// without a fixed default, and that field is null at startup.
        /// </summary>
        public static string FeatureSupported
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("FEATURESSUPPORTED");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        featuresSupported = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                return featuresSupported;
            }
            set
            {
                // Calls the getter first, so the stored flags come from the database, then ORs
                // them with the new value. For example, stored "5" and value "2" give 5|2 = 7,
                // saved as "7"; setting "2" again leaves 7. Convert.ToUInt16 returns 0 for null,
                // so the first write stores the value alone. Text outside 0–65535 throws
                // OverflowException. Bits can be added through this setter but never cleared.
                featuresSupported = (Convert.ToUInt16(FeatureSupported) | Convert.ToUInt16(value)).ToString();

                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "FEATURESSUPPORTED";
                appKeyValueList.Value = featuresSupported;
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Reads MDN_PROVIDER_TYPE into the mdnProviderType field. A missing, empty or
        /// whitespace-only row, or a constraint failure, gives 0.
        /// </summary>
        public static int ProviderType
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("MDN_PROVIDER_TYPE");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            mdnProviderType = 0;
                        else
                            mdnProviderType = Convert.ToInt32(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    mdnProviderType = 0;
                }
                return mdnProviderType;
            }
            // Stores the provider type as decimal text under MDN_PROVIDER_TYPE.
            set
            {
                mdnProviderType = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "MDN_PROVIDER_TYPE";
                appKeyValueList.Value = mdnProviderType.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }


        /// <summary>
        /// Reads MDN_COUNTRY_CODE. A missing or empty row, or a constraint failure, returns
        /// string.Empty; other SQLite errors return the cached code.
        /// </summary>
        public static string MDNCountryCode
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("MDN_COUNTRY_CODE");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        mdnCountryCode = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    mdnCountryCode = string.Empty;
                }
                return mdnCountryCode;
            }
            // Calls ToString on the incoming string before saving, so a null value throws
            // NullReferenceException after the field is already set.
            set
            {
                mdnCountryCode = value;

                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "MDN_COUNTRY_CODE";
                appKeyValueList.Value = mdnCountryCode.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }


        /// <summary>
        /// Reads MediaAutoDownloadWifi as raw text, a comma-separated list when written by
        /// SetDefaultOTTMediaDownloadSettings. A missing or empty row, or a constraint failure,
        /// returns string.Empty.
        /// </summary>
        public static string OttMediaAutoDownloadWifi
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("MediaAutoDownloadWifi");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        mediaAutoDownloadWifi = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    mediaAutoDownloadWifi = string.Empty;
                }
                return mediaAutoDownloadWifi;
            }
            // A null value throws NullReferenceException at the ToString call below, after the
            // field has been assigned.
            set
            {
                mediaAutoDownloadWifi = value;

                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "MediaAutoDownloadWifi";
                appKeyValueList.Value = mediaAutoDownloadWifi.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Same flow as OttMediaAutoDownloadWifi for MediaAutoDownloadMobileData, returning
        /// string.Empty when the row is missing or empty.
        /// </summary>
        public static string OttMediaAutoDownloadMobileData
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("MediaAutoDownloadMobileData");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        mediaAutoDownloadMobileData = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    mediaAutoDownloadMobileData = string.Empty;
                }
                return mediaAutoDownloadMobileData;
            }
            // As with the Wi-Fi setting, null input throws at ToString after the field is
            // assigned.
            set
            {
                mediaAutoDownloadMobileData = value;

                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "MediaAutoDownloadMobileData";
                appKeyValueList.Value = mediaAutoDownloadMobileData.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Same flow for MediaAutoDownloadMobileDataRoaming. The default written by
        /// SetDefaultOTTMediaDownloadSettings is an empty string, which this getter returns as
        /// string.Empty.
        /// </summary>
        public static string OttMediaAutoDownloadMobileDataRoaming
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("MediaAutoDownloadMobileDataRoaming");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        mediaAutoDownloadMobileDataRoaming = value;
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    mediaAutoDownloadMobileDataRoaming = string.Empty;
                }
                return mediaAutoDownloadMobileDataRoaming;
            }
            // Stores the list text under MediaAutoDownloadMobileDataRoaming. Null input throws at
            // ToString after the field is assigned.
            set
            {
                mediaAutoDownloadMobileDataRoaming = value;

                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "MediaAutoDownloadMobileDataRoaming";
                appKeyValueList.Value = mediaAutoDownloadMobileDataRoaming.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Reads IsServerConfigApplied. A missing, empty or whitespace-only row, or a constraint
        /// failure, gives false.
        /// </summary>
        public static bool IsServerConfigApplied
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("IsServerConfigApplied");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isServerConfigApplied = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isServerConfigApplied = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isServerConfigApplied = false;
                }
                return isServerConfigApplied;
            }
            // Stores the flag upper-cased as "TRUE" or "FALSE" under IsServerConfigApplied.
            set
            {
                isServerConfigApplied = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "IsServerConfigApplied";
                appKeyValueList.Value = isServerConfigApplied.ToString().ToUpper();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// The stored key is "PasswordRenewAfter" and the value is a long. A missing, empty or
        /// whitespace-only row, or a constraint failure, gives 0, and out-of-range text throws
        /// OverflowException.
        /// </summary>
        public static long PasswordRenewAfterTime
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("PasswordRenewAfter");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(value))
                            renewAfterTime = 0;
                        else
                            renewAfterTime = Convert.ToInt64(value);
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    renewAfterTime = 0;
                }
                return renewAfterTime;
            }
            // Stores the value as decimal text under PasswordRenewAfter into the renewAfterTime
            // field.
            set
            {
                renewAfterTime = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "PasswordRenewAfter";
                appKeyValueList.Value = renewAfterTime.ToString();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }

        /// <summary>
        /// Reads IsOTTAutoreplyConfigured. A missing, empty or whitespace-only row, or a constraint
        /// failure, gives false.
        /// </summary>
        public static bool IsOTTAutoreplyConfigured
        {
            get
            {
                bool result = false;
                try
                {
                    string value = SettingsDbQueries.GetSettingValueByKey("IsOTTAutoreplyConfigured");
                    if (string.IsNullOrEmpty(value))
                    {
                        result = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            if (value.ToUpper() != "TRUE" || value.ToUpper() != "FALSE")
                                isOTTAutoreplyConfigured = Convert.ToBoolean(value);
                        }
                        else
                        {
                            isOTTAutoreplyConfigured = false;
                        }
                    }
                }
                catch (SQLiteException sqlException)
                {
                    if (sqlException.Result == SQLite3.Result.Constraint)
                        result = true;
                }
                if (result)
                {
                    isOTTAutoreplyConfigured = false;
                }
                return isOTTAutoreplyConfigured;
            }
            // Stores the flag upper-cased as "TRUE" or "FALSE" under IsOTTAutoreplyConfigured.
            set
            {
                isOTTAutoreplyConfigured = value;
                SettingsRecord appKeyValueList = new SettingsRecord();
                appKeyValueList.Key = "IsOTTAutoreplyConfigured";
                appKeyValueList.Value = isOTTAutoreplyConfigured.ToString().ToUpper();
                SettingsDbOperations.SaveSettings(appKeyValueList);
            }
        }




        /// <summary>
        /// Sets the default values for the local variables
        /// </summary>
        private static void SetDefaultLocalValues()
        {
            // Resets only the in-memory fallbacks and writes nothing to the database. Fields not
            // listed here keep their declared initializers or C# defaults, for example the OTT
            // sync values, the full-sync times, isEnableChatOn and
            // isMuteConversationConfigurationOn.
            fullSyncDone = false;
            modeSequence = 0;
            secondaryModeSequence = 0;
            rootAttachmentPath = null;
            syncOverWifiOnly = false;
            isSignatureOn = false;
            signatureText = null;
            isAutoReplyOn = false;
            mdn = null;
            loginToken = null;
            // Seeds isPrimary from GlobalHelper.GetDeviceType. This is the value IsPrimary returns
            // when no ISPRIMARY row is usable.
            if (GlobalHelper.GetDeviceType() == WELNEFEN.Global.Common.Enums.DeviceType.Phone)
            {
                isPrimary = true;
            }
            else
            {
                isPrimary = false;
            }
            deviceType = null;
            deviceID = null;
            serverURL = null;
            webAddressBookURL = null;
            serverPort = null;
            provisionURL = null;
            enableSSLKeyValue = null;
            nickName = null;
            lastPinGeneratingCount = 0;
            lastPinGeneratingTime = null;
            currentTheme = 0;
            defaultTheme = 0;
            classicTheme = 0;
            // Matches the field initializer, so Severity falls back to -1 until a SEVERITY row or
            // a set changes it.
            severity = -1;
            ttl = null;
            autoreplyLastModifiedTime = null;
            isDeviceDisconnected = null;
            browseOffline = null;
            isReceiveMsgSoundOn = null;
            isSendMsgSoundOn = null;
            isAppActivated = false;
            newMessageCount = 0;
            addressBookLastUpdateDateTime = null;
            addressBookServerURL = null;
            profileAvatar = null;
            secondaryPhoneNumbers = null;
            emailAddress = null;
            recentEmojis = null;
            secondaryEmailAddress = null;
            isBackupDone = false;
            isAccessVoilated = false;
            autoReplyModifiedTime = null;
            isToastNotificationOn = true;
            isProvisionRequired = true;
            isTypingNotificationOn = true;
            isIncomingSoundNotificationOn = true;
            isOutgoingSoundNotificationOn = true;
            splitterWidth = 0;
            isMulticoloredOrGray = true;
            isShowMoreInfoInMessageInfo = false;
            isFolderEncrypted = false;
            isLoginTokenEncrypted = false;
        }

        /// <summary>
        /// Sets the user default values for the application
        /// </summary>
        public static bool SetAppDefaultValuesAfterProvision(string loginToken, string deviceMDNWithCountryCode, string deviceName, string appInstalledVer)
        {
            // Returns false and writes nothing when the database does not exist. Otherwise each
            // assignment goes through a property setter, which updates its field and saves one
            // row, in the order written. If a save throws partway, the rows saved before it stay
            // written and the method does not return.
            if (DatabaseManager.IsDatabaseExists())
            {
                // Marks provisioning as no longer required, so IsProvisionRequired reads false
                // from now on.
                UserSettingsImpl.IsProvisionRequired = false;
                UserSettingsImpl.IsAccessVoilated = false;
                // The LoginToken setter encrypts the token before saving and then sets
                // IsLoginTokenEncrypted to true, so this one assignment writes two rows.
                UserSettingsImpl.LoginToken = loginToken;
                UserSettingsImpl.MDN = deviceMDNWithCountryCode;
                UserSettingsImpl.DeviceID = deviceName;

                UserSettingsImpl.ServerURL = "messages.example";
                // Convert.ToString(993) stores the port as the decimal text "993", since
                // ServerPort is a string setting.
                UserSettingsImpl.ServerPort = System.Convert.ToString(993);
                UserSettingsImpl.WebAddressBookURL = "ab.example";

                //Set Initial notification settings to ON
                UserSettingsImpl.IsIncomingSoundNotificationOn = true;
                UserSettingsImpl.IsOutgoingSoundNotificationOn = true;
                UserSettingsImpl.IsTypingNotificationOn = true;
                UserSettingsImpl.IsToastNotificationOn = true;
                UserSettingsImpl.ShowUserMessageForSendingMessageOverTelephony = true;
                UserSettingsImpl.IsMulticoloredOrGray = true;
                UserSettingsImpl.AutoDownloadAttachments = false;
                UserSettingsImpl.AutoUploadAttachments = false;
                UserSettingsImpl.InstalledAppVersion = appInstalledVer;
                // Writes the three OTT media auto-download lists last, through their setters.
                SetDefaultOTTMediaDownloadSettings();
                return true;
            }

            // Logged through DBLogger when the database is missing; the method then returns false
            // to the caller.
            WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Not able to SetAppDefaultValuesAfterProvision - DB dosen't EXISTS!!!", LoggerType.Console, false, "", "", 0);
            return false;
        }
        /// <summary>
        /// Sets the user default values for the application
        /// </summary>
        public static bool SetAppOTTDefaultValuesAfterProvision(string deviceMDNWithCountryCode, string deviceName, string appInstalledVer)
        {
            // Same batch as SetAppDefaultValuesAfterProvision, with three differences:
            // provisioning stays marked as required, no login token is stored, and conversation
            // muting is switched on. It returns false without writing when the database does not
            // exist.
            if (DatabaseManager.IsDatabaseExists())
            {
                // Sets IsProvisionRequired to true where the non-OTT helper sets false. A later
                // IsProvisionRequired read returns true.
                IsProvisionRequired = true;
                UserSettingsImpl.IsAccessVoilated = false;
                UserSettingsImpl.MDN = deviceMDNWithCountryCode;
                UserSettingsImpl.DeviceID = deviceName;

                UserSettingsImpl.ServerURL = "messages.example";
                UserSettingsImpl.ServerPort = System.Convert.ToString(993);
                UserSettingsImpl.WebAddressBookURL = "ab.example";

                //Set Initial notification settings to ON
                UserSettingsImpl.IsIncomingSoundNotificationOn = true;
                UserSettingsImpl.IsOutgoingSoundNotificationOn = true;
                // Only this OTT helper sets IsMuteConversationConfigurationOn, and it sets it to
                // true.
                UserSettingsImpl.IsMuteConversationConfigurationOn = true;
                UserSettingsImpl.IsTypingNotificationOn = true;
                UserSettingsImpl.IsToastNotificationOn = true;
                UserSettingsImpl.ShowUserMessageForSendingMessageOverTelephony = true;
                UserSettingsImpl.IsMulticoloredOrGray = true;
                UserSettingsImpl.AutoDownloadAttachments = false;
                UserSettingsImpl.AutoUploadAttachments = false;
                UserSettingsImpl.InstalledAppVersion = appInstalledVer;
                SetDefaultOTTMediaDownloadSettings();
                return true;
            }

            // Uses the same log text as the non-OTT helper, so the log alone does not show which
            // helper failed.
            WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Not able to SetAppDefaultValuesAfterProvision - DB dosen't EXISTS!!!", LoggerType.Console, false, "", "", 0);
            return false;
        }


        /// <summary>
        /// Saves comma-separated media categories for each network type: all four on Wi-Fi, images
        /// and audio on mobile data, and none while roaming. Each assignment goes through a setter
        /// and writes one row. The roaming list is saved as an empty string, which its getter reads
        /// back as string.Empty.
        /// </summary>
        public static void SetDefaultOTTMediaDownloadSettings()
        {
            OttMediaAutoDownloadWifi = "Images,Audios,Videos,Others";
            OttMediaAutoDownloadMobileData = "Images,Audios";
            OttMediaAutoDownloadMobileDataRoaming = "";
        }
    }
}
