using WELNEFEN.DB.Manager.Tables;
using System;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;


namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods OTTConfig related operations in DB
    * @details * @brief This class contains methods OTTConfig related operations in DB.
    * This Class performs operations like Inserting user related configs in DB.
    */
    [Guid(3907123821u, 28803, 22345, 102, 0, 129, 162, 25, 5, 159, 232)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(OTTConfigDBOperation))]
    internal interface IOTTConfigDBOperationStatic
    {
        /**  
        * @fn DeleteAllOTTConfig
        * 
        * @brief
        * By giving can delete all the ott configs in DB.
        * 
        * @return
        * int
        * 
        */  
        int DeleteAllOTTConfig();


        /**  
        * @fn InsertOTTConfig
        * 
        * @brief
        * By giving IVector<list> of OTTConfig object can insert or update the OTTConfig value for the given OTTConfig value.
        * 
        * @param[in]  
        * ottConfigs - IVector<OTTConfig> with list of values to be inserted or updated .
        * 
        * @return
        * int
        * 
        */          
        int InsertOTTConfig(IVector<OTTConfig> ottConfigs);

        /**  
        * @fn SaveOTTConfig
        * 
        * @brief
        * By giving OTTConfig object can insert or update the OTTConfig value for the given OTTConfig key.
        * 
        * @param[in]  
        * oTTConfig - OTTConfig to be inserted or updated.
        * 
        * @return
        * int
        * 
        */          
        int SaveOTTConfig(OTTConfig oTTConfig);
    }
}
