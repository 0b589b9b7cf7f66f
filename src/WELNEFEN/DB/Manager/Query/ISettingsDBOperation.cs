using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods Settings Table related operation in DB
    * @details This class contains methods Settings Table related operation in DB
    */
    [Guid(3477013797u, 5970, 23979, 121, 168, 144, 190, 20, 121, 170, 188)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(SettingsDBOperation))]
    internal interface ISettingsDBOperationStatic
    {
        /**
        * @fn InsertSettings
        * 
        * @brief
        * This method inserts the given settings
        * 
        * @param[in]
        * Settings - Setting to be inserted
        * 
        * @return 
        * Integer
        * 
        */ 
        int InsertSettings(Settings settings);

        /**
        * @fn UpdateSettings
        * 
        * @brief
        * This method updates the given settings
        * 
        * @param[in]
        * Settings - Setting to be update
        * 
        * @return 
        * Integer
        * 
        */ 
        int UpdateSettings(Settings settings);

        /**
        * @fn SaveSettings
        * 
        * @brief
        * This method inserts or updates the given settings
        * 
        * @param[in]
        * Settings - Setting to be update
        * 
        * @return 
        * Integer
        * 
        */ 
        int SaveSettings(Settings settings);

        /**
        * @fn DeleteSettings
        * 
        * @brief
        * This method deletes the given settings
        * 
        * @param[in]
        * Settings - Setting to be deleted
        * 
        * @return 
        * Integer
        * 
        */ 
        int DeleteSettings(Settings settings);
    }
}
