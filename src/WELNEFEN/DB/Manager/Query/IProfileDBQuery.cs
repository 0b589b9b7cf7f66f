using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods Profile Table related operation in DB
    * @details This class contains methods Profile Table related operation in DB
    */
    [Guid(451319848u, 43993, 24313, 94, 184, 101, 196, 224, 116, 247, 100)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(ProfileDBQuery))]
    internal interface IProfileDBQueryStatic
    {
        /**
        * @fn GetAllProfiles
        * 
        * @brief
        * Get all profiles from Mdn
        * 
        * @return
        * IVector<Profile> object
        * 
        */ 
        IVector<Profile> GetAllProfiles();
        
        /**
        * @fn GetProfileByOTTProfileId
        * 
        * @brief
        * By giving OTTProfileId can get profile
        * 
        * @param[in] 
        * OTTProfileId  - Profile ID
        * 
        * @return
        * profile object
        * 
        */          
        Profile GetProfileByOTTProfileId(string oTTProfileId);
        
        /**
        * @fn GetProfileByMdnOrEmail
        * 
        * @brief
        * By giving Profile Mdn/Email can get profile
        * 
        * @param[in] 
        * mdnOrEmail  - Profile Mdn/Email
        * 
        * @return
        * profile object
        * 
        */ 
        Profile GetProfileByMdnOrEmail(string mdnOrEmail);

        /**
        * @fn GetProfileBySearchString
        * 
        * @brief
        * This function provides profile by search string
        * This review should by Mdn,Email or by Name
        * 
        * @param[in] 
        * searchString - search keyword
        * 
        * @return
        * profiles matching the searchString
        * 
        */           
        IVector<Profile> GetProfileBySearchString(string searchString);

        /**
        * @fn GetAllProfilesByOTTGroupId
        * 
        * @brief
        * Get profile by ott group id
        * Get mdnlist by ottgroupId from Groupmapping table 
        * Get profile for the mdn
        * 
        * @param[in] 
        * oTTGroupId
        * 
        * @return
        * all profile list
        * 
        */         
        IVector<Profile> GetAllProfilesByOTTGroupId(string oTTGroupId);
    }
}
