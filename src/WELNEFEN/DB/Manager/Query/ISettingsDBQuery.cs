using WELNEFEN.DB.Manager.Tables;
using System;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
         * @brief This class contains methods Settings Table related operation in DB
         * @details This class contains methods Settings Table related operation in DB
         */
    [Guid(2038183047u, 50301, 21530, 82, 25, 109, 92, 243, 46, 49, 74)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(SettingsDBQuery))]
    internal interface ISettingsDBQueryStatic
    {
        /**
        * @fn IsSettingsExisits
        * 
        * @brief
        * This methods returns true if the settings key exits
        * If it is not present in DB, then returns false
        * 
        * @param[in]
        * key - Settings Key to be checked
        * 
        * @return 
        * Boolean indicating true or false
        * 
        */ 
        bool IsSettingsExisits(string key);

        /**
        * @fn GetIsLoginTokenEncrypted
        * 
        * @brief
        * This method returns the IsLoginTokenEncrypted setting value
        * 
        * @param[in]
        * n/a
        * 
        * @return 
        * string indicating true or false
        * 
        */ 
       string GetIsLoginTokenEncrypted();

        /**
        * @fn GetFeaturesSupported
        * 
        * @brief
        * This method returns the features config supported
        * 
        * @param[in]
        * N/A
        * 
        * @return 
        * String - indicating the supported features
        * 
        */ 
        string GetFeaturesSupported();

        /**
        * @fn GetInstalledAppVersion
        * 
        * @brief
        * This methods returns the current installed app version
        * 
        * @param[in]
        * n/a
        * 
        * @return 
        * string - Gets the installed app version
        * 
        */ 
        string GetInstalledAppVersion();

        /**
        * @fn GetSettingValueByKey
        * 
        * @brief
        * This method returns the settings value for the given key
        * 
        * @param[in]
        * Key - To get the settings value
        * 
        * @return 
        * Value - Returns the settings value
        * 
        */ 
        string GetSettingValueByKey(string key);
    }
}
