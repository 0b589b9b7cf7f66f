using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains Query  methods related to OTTConfig Table
    * @details This class contains Query  methods related to OTTConfig Table
    */
    [Guid(1003340295u, 22472, 24448, 65, 152, 242, 193, 223, 68, 163, 20)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(OTTConfigDBQuery))]
    internal interface IOTTConfigDBQueryStatic
    {
        /**
        * @fn GetOTTConfigValueByKey
        * 
        * @brief
        * This methods returns OTTConfig for the provided key value. 
        * 
        * @param[in]
        * key - OTT configuration key to be checked
        * 
        * @return 
        * OTTConfig containing key and values for the given OTTConfig key
        * 
        */       
        OTTConfig GetOTTConfigValueByKey(string key);

        /**
        * @fn IsOTTConfigKeyExisits
        * 
        * @brief
        * This method checks if the given OTT KEY is available in DB
        * 
        * @param[in]
        * key - OTT configuration key to be checked
        * 
        * @return 
        * True or false
        * 
        */ 
        bool IsOTTConfigKeyExisits(string key);
    }
}
